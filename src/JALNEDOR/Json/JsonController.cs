/*
 * Posts key/value pairs (key, value, key, value...) as a form to a server API and hands the JSON
 * answer, parsed into T, to success on a later frame. An HTTP error or an answer that does not
 * parse calls failure instead. The constructor alone starts the request.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace JALNEDOR.Json
{
    public class JsonController<T> where T : JsonBase
    {
        [Serializable]
        private class ServerTime
        {
            public string server_datetime;
        }

        public JsonController(string url, Action<T> success, Action failure, params object[] keyValues)
        {
            WWWForm form = new WWWForm();
            for (int i = 0; i < keyValues.Length; i += 2)
            {
                form.AddField(keyValues[i].ToString(), keyValues[i + 1] + string.Empty);
            }
            JsonThread.Instance.StartCoroutine(PostThread(new WWW(url, form), success, failure));
        }

        private static IEnumerator PostThread(WWW www, Action<T> success, Action failure)
        {
            do
            {
                yield return null;
            }
            while (!www.isDone);

            T t = null;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    // Answer types without a parameterless constructor (FeedBackJson) are created bare.
                    t = typeof(T).GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance<T>() : (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
                    JsonUtility.FromJsonOverwrite(www.text, t);
                    t.ServerDatetime = DateTime.Parse(JsonUtility.FromJson<ServerTime>(www.text).server_datetime);
                }
                catch (Exception e)
                {
                    Debug.LogError("JsonController Url : " + www.url + "\n" + e.Message);
                    t = null;
                }
            }
            else
            {
                Debug.LogError("JsonController Url : " + www.url + "\n" + www.error);
            }

            if (t == null)
            {
                if (failure != null) failure();
            }
            else if (success != null)
            {
                success(t);
            }
        }
    }
}
