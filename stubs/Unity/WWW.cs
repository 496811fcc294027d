// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (GET, or POST of a form). With the setting
// Engine.baseurl (FITNESS101_BASE), a request for https://HOST/PATH?Q goes to BASE/HOST/PATH?Q.
// A frame does not start while a request is in flight.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly List<WWW> inflight = new List<WWW>();
        readonly Task task;

        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            string target = url;
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            if (!string.IsNullOrEmpty(Engine.baseurl) && url.StartsWith("http", StringComparison.Ordinal) && scheme > 0)
                target = Engine.baseurl.TrimEnd('/') + "/" + url.Substring(scheme + 3);
            task = fetch(target, form);
            lock (inflight) inflight.Add(this);
        }

        async Task fetch(string target, WWWForm form)
        {
            try
            {
                using (var answer = await (form == null ? client.GetAsync(target) : client.PostAsync(target, new FormUrlEncodedContent(form.fields))).ConfigureAwait(false))
                {
                    bytes = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception ex) { error = ex.Message; }
        }

        internal static void waitall()
        {
            WWW[] all;
            lock (inflight) { all = inflight.ToArray(); inflight.Clear(); }
            foreach (var w in all) w.task.Wait();
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Progress is only ever 0 or 1 here, while Unity's WWW also reports values in between
        /// during a download.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(0, 0) { name = url };
                t.LoadImage(bytes);
                return t;
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        /// <summary>
        /// This stub's Dispose does nothing, so a request still in flight keeps running; Unity's
        /// WWW aborts such a request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
