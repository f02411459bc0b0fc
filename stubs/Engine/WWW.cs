// Stand-in for the game engine (UnityEngine): WWW and WWWForm, as real blocking HTTP requests (GET, or a form POST).
// The environment variable WWW_HOST ("host:port") sends every request there, keeping path and query; when it is
// unset, a request to a host that is not loopback fails at once.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        byte[] bytes = Array.Empty<byte>();
        public string error { get; private set; }
        /// <summary>
        /// The constructor blocks until the response arrives, so isDone is always true, unlike
        /// Unity's WWW, which downloads in the background.
        /// </summary>
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            try { Fetch(url, form); }
            catch (Exception e) { error = e is HttpRequestException ? "Cannot connect to destination host" : e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : e.Message; }
        }

        void Fetch(string url, WWWForm form)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                error = "malformed URL";
                return;
            }
            var target = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(target))
                uri = new Uri("http://" + target + uri.PathAndQuery);
            else if (!uri.IsLoopback)
            {
                error = "Cannot resolve destination host";
                return;
            }
            var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
            using var response = client.Send(request);
            using var stream = response.Content.ReadAsStream();
            var ms = new System.IO.MemoryStream();
            stream.CopyTo(ms);
            bytes = ms.ToArray();
            if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        /// <summary>
        /// Does nothing, while Unity's Dispose aborts a running download and frees it.
        /// </summary>
        public void Dispose() { }
    }
}
