/*
 * Account takeover: a password registered on the public serial lets another device take over the
 * account. The constructor checks this device's record on the server; Uid, the record's key, is
 * kept on the device. Every call answers success (record returned), failure (HTTP error), error
 * (the server's result is not 0) or none (no record).
 */
using System;
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class Takeover
    {
        private const string UidKey = "JALNEDOR.Takeover.Uid";

        public string Uid
        {
            get
            {
                return PlayerPrefs.GetString(UidKey, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(UidKey, value);
                PlayerPrefs.Save();
            }
        }

        public Takeover(Action<TakeoverJson> success, Action failure, Action<TakeoverJson> error, Action<TakeoverJson> none)
        {
            Post("GetTakeover", success, failure, error, none, "generate_id", new User().GenerateId, "uid", Uid);
        }

        public void UpdatePassword(string oldPassword, string password, Action<TakeoverJson> success, Action failure)
        {
            Post("UpdatePassword", success, failure, null, null, "uid", Uid, "old_password", oldPassword, "password", password);
        }

        // The caller passes its generate id twice; the first is posted.
        public void InsertData(string generateId, string publicId, string password, string userGenerateId, Action<TakeoverJson> success, Action failure, Action<TakeoverJson> error)
        {
            Post("InsertData", success, failure, error, null, "generate_id", generateId, "public_id", publicId, "password", password);
        }

        /// <summary>
        /// This device becomes the serial's account: it adopts the old ids and saves with restore,
        /// so the server's save comes back and MainManager.Restore reloads it.
        /// </summary>
        public void TransferData(string generateId, string publicId, string password, Action<TakeoverJson> success, Action failure)
        {
            Post("TransferData", json =>
            {
                MainManager.User.GenerateId = json.user.generateId;
                MainManager.SetUserData(json);
                success(json);
            }, failure, null, null, "generate_id", generateId, "public_id", publicId, "password", password);
        }

        private void Post(string api, Action<TakeoverJson> success, Action failure, Action<TakeoverJson> error, Action<TakeoverJson> none, params object[] keyValues)
        {
            new JsonController<TakeoverJson>(Url.Takeover(api), json =>
            {
                // JsonUtility leaves an empty record for "takeover": null.
                if (json.takeover != null && string.IsNullOrEmpty(json.takeover.uid)) json.takeover = null;
                if (json.result != 0)
                {
                    if (error != null) error(json);
                }
                else if (json.takeover == null)
                {
                    if (none != null) none(json);
                }
                else
                {
                    Uid = json.takeover.uid;
                    if (success != null) success(json);
                }
            }, failure, keyValues);
        }
    }
}
