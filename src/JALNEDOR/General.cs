/*
 * Fetches the server's general settings list (update prompt, rate dialog texts, exit dialog link,
 * Twitter addresses).
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class General
    {
        public void GetGeneralList(Action<GeneralJson> success, Action failure)
        {
            new JsonController<GeneralJson>(Url.General("GetGeneralList"), success, failure, "generate_id", new User().GenerateId);
        }
    }
}
