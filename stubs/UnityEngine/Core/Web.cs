// Stand-in for the Unity engine: WWW and WWWForm over HttpClient. Every request goes to the server
// stand-in (EngineHost.ServerUrl) whatever host it names, keeping path and query, and completes in a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string name, string value)> fields = new List<(string, string)>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = Content().Headers.ContentType.ToString() };
        public byte[] data => Content().ReadAsByteArrayAsync().Result;
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var m = new MultipartFormDataContent(boundary);
            foreach (var f in fields) m.Add(new StringContent(f.value), f.name);
            foreach (var f in files) { var b = new ByteArrayContent(f.data); b.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mime); m.Add(b, f.name, f.file); }
            return m;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebRequests.Pending pending;
        public string url { get; }
        public WWW(string url) : this(url, (HttpContent)null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content(), null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData ?? new byte[0]), headers) { }
        WWW(string url, HttpContent content, Dictionary<string, string> headers)
        {
            this.url = url;
            pending = WebRequests.Send(content == null ? HttpMethod.Get : HttpMethod.Post, url, content, headers);
        }
        /// <summary>
        /// The version is ignored and nothing is cached: this only starts a new request, where
        /// Unity keeps downloaded asset bundles in a cache keyed by that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public bool isDone => pending.Done;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Only 0 before completion and 1 after, where Unity reports the fraction downloaded so
        /// far.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? pending.Error : null;
        public byte[] bytes => isDone ? pending.Body ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public AssetBundle assetBundle => isDone && pending.Error == null ? bundle ??= AssetBundle.LoadFromMemory(bytes) : null;
        AssetBundle bundle;
        /// <summary>
        /// Does nothing here, where Unity's Dispose aborts a request still running and frees its
        /// data.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    internal static class WebRequests
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Pending> pending = new List<Pending>();

        internal sealed class Pending
        {
            internal Task<HttpResponseMessage> Task;
            internal bool Done;
            internal string Error;
            internal long Code;
            internal byte[] Body;
        }

        /// <summary>The same path and query on the server stand-in.</summary>
        internal static Uri Redirect(string url)
        {
            var target = new Uri(EngineHost.ServerUrl);
            var u = Uri.TryCreate(url, UriKind.Absolute, out var abs) ? abs : new Uri(target, url);
            return new UriBuilder(target.Scheme, target.Host, target.Port, u.AbsolutePath) { Query = u.Query.TrimStart('?') }.Uri;
        }

        internal static Pending Send(HttpMethod method, string url, HttpContent content, IDictionary<string, string> headers)
        {
            var p = new Pending();
            try
            {
                var msg = new HttpRequestMessage(method, Redirect(url)) { Content = content };
                if (headers != null)
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null) { content.Headers.Remove(h.Key); content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                p.Task = client.SendAsync(msg);
            }
            catch (Exception e) { p.Task = System.Threading.Tasks.Task.FromException<HttpResponseMessage>(e); }
            pending.Add(p);
            return p;
        }

        /// <summary>Called at the start of each frame: the requests sent before it finish now.</summary>
        internal static void CompletePending()
        {
            foreach (var p in pending.ToArray())
            {
                pending.Remove(p);
                try
                {
                    var r = p.Task.GetAwaiter().GetResult();
                    p.Code = (long)r.StatusCode;
                    p.Body = r.Content.ReadAsByteArrayAsync().Result;
                    if (!r.IsSuccessStatusCode) p.Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { p.Error = "Cannot connect to destination host: " + (e.InnerException ?? e).Message; }
                p.Done = true;
            }
        }
    }
}
