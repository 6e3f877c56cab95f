/*
 * The player's account on the game server. GenerateId, the key of every API call, is kept in
 * PlayerPrefs. Register creates an account for this device and stores its GenerateId before
 * success runs; Login reads the account of the stored GenerateId.
 */
using System;
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class User
    {
        private const string GenerateIdKey = "JALNEDOR.User.GenerateId";

        public string GenerateId
        {
            get
            {
                return PlayerPrefs.GetString(GenerateIdKey, string.Empty);
            }
            set
            {
                if (value == null)
                {
                    PlayerPrefs.DeleteKey(GenerateIdKey);
                }
                else
                {
                    PlayerPrefs.SetString(GenerateIdKey, value);
                }
                PlayerPrefs.Save();
            }
        }

        public void Register(Action<UserJson> success, Action failure)
        {
            new JsonController<UserJson>(Url.User("Register"), json =>
            {
                GenerateId = json.user.generateId;
                if (success != null) success(json);
            }, failure, "uuid", SystemInfo.deviceUniqueIdentifier);
        }

        public void Login(Action<UserJson> success, Action failure)
        {
            new JsonController<UserJson>(Url.User("Login"), success, failure, "generate_id", GenerateId);
        }
    }
}
