/*
 * Reports where the app was installed from (the installer store) for a user.
 */
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class Referrer
    {
        public void SendReferrerTypeUser(string generateId)
        {
            new JsonController<JsonBase>(Url.User("InsertReferrer"), null, null, "generate_id", generateId, "referrer", Application.installerName);
        }
    }
}
