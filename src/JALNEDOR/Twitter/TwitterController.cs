/*
 * Links a Twitter account over OAuth 1.0a (request token, then access token) and tweets an image:
 * the media upload first, then the status update carrying its media id. The access token answer
 * is kept in PlayerPrefs per user, so the link survives restarts until CleanCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR.Twitter
{
    /// <summary>
    /// Each controller is bound to one user's PlayerPrefs key, and its requests run as coroutines
    /// on JsonThread, so ok, ng and done fire on a later frame, never inside Initialize or
    /// TweetImage.
    /// </summary>
    public class TwitterController
    {
        private const string ConsumerKey = "jalnedor-consumer-key";
        private const string ConsumerSecret = "jalnedor-consumer-secret";
        private const string OAuthUrl = "https://api.twitter.com/oauth/";

        /// <summary>
        /// JsonUtility reads media_id_string from the upload answer, and that id is passed on as
        /// the status update's media_ids field.
        /// </summary>
        [Serializable]
        private class Media
        {
            public string media_id_string;
        }

        /// <summary>
        /// Holds the key of the stored access-token answer; the generate id in the key keeps each
        /// user's Twitter link apart.
        /// </summary>
        private readonly string _tokenKey;

        public TwitterController(string generateId)
        {
            _tokenKey = "JALNEDOR.Twitter." + generateId;
        }

        /// <summary>
        /// This is true once InitializeThread has stored an access token, and it stays true until
        /// CleanCache deletes it.
        /// </summary>
        public bool IsInitialize { get { return PlayerPrefs.HasKey(_tokenKey); } }

        public void Initialize(Action<TwitterController> ok, Action<TwitterController> ng)
        {
            JsonThread.Instance.StartCoroutine(InitializeThread(ok, ng));
        }

        public void TweetImage(string text, byte[] png, Action<bool, WWW> done)
        {
            JsonThread.Instance.StartCoroutine(TweetImageThread(text, png, done));
        }

        public void CleanCache()
        {
            PlayerPrefs.DeleteKey(_tokenKey);
            PlayerPrefs.Save();
        }

        private IEnumerator InitializeThread(Action<TwitterController> ok, Action<TwitterController> ng)
        {
            // Step one signs with no token, so the signing key ends in a bare "&"; "oob" asks for
            // the out-of-band callback.
            WWW www = Post(OAuthUrl + "request_token", new Dictionary<string, string> { { "oauth_callback", "oob" } }, null, null);
            do { yield return null; } while (!www.isDone);
            if (string.IsNullOrEmpty(www.error))
            {
                var requestToken = Parse(www.text);
                // Step two sends the request token as a field and signs with its secret; both
                // values come from the step-one answer.
                www = Post(OAuthUrl + "access_token", new Dictionary<string, string> { { "oauth_token", requestToken["oauth_token"] } }, null, requestToken);
                do { yield return null; } while (!www.isDone);
                if (string.IsNullOrEmpty(www.error))
                {
                    // The whole form-encoded answer is kept, and TweetImageThread later parses
                    // oauth_token and oauth_token_secret out of it.
                    PlayerPrefs.SetString(_tokenKey, www.text);
                    PlayerPrefs.Save();
                    ok(this);
                    yield break;
                }
            }
            // This is reached on an error in either step, and nothing is stored then.
            ng(this);
        }

        private IEnumerator TweetImageThread(string text, byte[] png, Action<bool, WWW> done)
        {
            // As a precondition, IsInitialize must be true, so that the stored answer holds the
            // token and its secret.
            var token = Parse(PlayerPrefs.GetString(_tokenKey));
            // The upload's signed fields are empty; the PNG goes only into the multipart body, so
            // it never enters the signature.
            WWW www = Post(Url(Api.MediaUpload), new Dictionary<string, string>(), png, token);
            do { yield return null; } while (!www.isDone);
            if (string.IsNullOrEmpty(www.error))
            {
                var status = new Dictionary<string, string> { { "status", text }, { "media_ids", JsonUtility.FromJson<Media>(www.text).media_id_string } };
                www = Post(Url(Api.StatusUpdate), status, null, token);
                do { yield return null; } while (!www.isDone);
            }
            // done gets the last request made, either the failed upload or the status update, and
            // that request's error alone decides the flag.
            done(string.IsNullOrEmpty(www.error), www);
        }

        private static string Url(Api api)
        {
            // Any Api value other than MediaUpload maps to the status update endpoint.
            return api == Api.MediaUpload ? "https://upload.twitter.com/1.1/media/upload.json" : "https://api.twitter.com/1.1/statuses/update.json";
        }

        // Sends the fields (with the PNG as "media", multipart) with a signed Authorization header.
        private static WWW Post(string url, Dictionary<string, string> fields, byte[] png, Dictionary<string, string> token)
        {
            WWWForm form = new WWWForm();
            foreach (var field in fields) form.AddField(field.Key, field.Value);
            if (png != null) form.AddBinaryData("media", png, "image.png", "image/png");
            // Starting from form.headers means the body's Content-Type, with its multipart
            // boundary when the PNG is added, is sent along with Authorization.
            var headers = form.headers;
            headers["Authorization"] = Authorization(HttpRequestType.Post, url, fields, token);
            return new WWW(url, form.data, headers);
        }

        // OAuth 1.0a HMAC-SHA1: the oauth and body parameters, sorted and encoded, are signed with
        // the consumer secret and the token secret.
        private static string Authorization(HttpRequestType type, string url, Dictionary<string, string> fields, Dictionary<string, string> token)
        {
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_consumer_key", ConsumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                { "oauth_version", "1.0" },
            };
            if (token != null) oauth["oauth_token"] = token["oauth_token"];
            // Each key and value is encoded before the ordinal sort; for example, status "a b"
            // becomes status=a%20b. All pairs are then joined by "&" and encoded once more into
            // the base.
            var parameters = oauth.Concat(fields).Select(p => Escape(p.Key) + "=" + Escape(p.Value)).OrderBy(p => p, StringComparer.Ordinal);
            string signatureBase = type.ToString().ToUpperInvariant() + "&" + Escape(url) + "&" + Escape(string.Join("&", parameters));
            // Without a token, as in the request-token step, the key is the encoded consumer
            // secret followed by "&" alone.
            string key = Escape(ConsumerSecret) + "&" + (token != null ? Escape(token["oauth_token_secret"]) : string.Empty);
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                // The signature is added to oauth only after hashing, so it is not part of its own
                // base; the sorted dictionary keeps the header's pairs in key order.
                oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
            }
            return "OAuth " + string.Join(", ", oauth.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
        }

        private static string Escape(string s)
        {
            return Uri.EscapeDataString(s);
        }

        private static Dictionary<string, string> Parse(string text)
        {
            // This splits a form-encoded answer; for example, "oauth_token=a&oauth_token_secret=b"
            // gives two entries whose values are a and b, unescaped.
            return text.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
        }
    }
}
