// Part of the stand-in for Unity's networking, written from the game's callers: WWW fetches its url over real HTTP
// (System.Net.Http) on a background task, or reads the file of a file:// url; isDone turns true when the answer is
// in, with error set on failure. LoadFromCacheOrDownload keeps what it fetched in the cache (see Caching).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        readonly string m_cacheUrl;
        readonly int m_cacheVersion;
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        AssetBundle m_assetBundle;
        bool m_disposed;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Start(() => Fetch(url, postData, headers));
        }

        WWW(string url, int version)
        {
            this.url = url;
            m_cacheUrl = url;
            m_cacheVersion = version;
            Start(() => FetchCached(url, version));
        }

        public string url { get; private set; }

        public bool isDone { get { return m_done; } protected set { m_done = value; } }

        public float progress { get { return m_done ? 1f : 0f; } }

        public float uploadProgress { get { return m_done ? 1f : 0f; } }

        public int bytesDownloaded { get { return m_done && m_bytes != null ? m_bytes.Length : 0; } }

        public string error { get { return m_done ? m_error : null; } }

        public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }

        public int size { get { return bytes.Length; } }

        public string text { get { return m_done && m_bytes != null ? Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF') : ""; } }

        public Dictionary<string, string> responseHeaders { get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); } }

        // Art is a blank placeholder: a downloaded image is a blank texture.
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null || m_disposed) return null;
                if (m_assetBundle == null) m_assetBundle = AssetBundle.Open(m_bytes, m_cacheUrl != null ? m_cacheUrl + "#" + m_cacheVersion : url);
                return m_assetBundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version); }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

        public static string UnEscapeURL(string s, Encoding e) { return WebUtility.UrlDecode(s); }

        public void Dispose()
        {
            m_disposed = true;
            if (!m_done) m_cancel.Cancel();
        }

        void Start(Func<Task> work)
        {
            Task.Run(async () =>
            {
                try
                {
                    await work();
                }
                catch (OperationCanceledException)
                {
                    m_error = "Aborted";
                }
                catch (Exception e)
                {
                    m_error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                m_done = true;
            });
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                m_bytes = await Task.Run(() => File.ReadAllBytes(FilePath(url)), m_cancel.Token);
                return;
            }
            Uri uri = new Uri(url);
            using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
            {
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    Dictionary<string, string> found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    found["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) found[h.Key] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) found[h.Key] = string.Join(", ", h.Value);
                    m_responseHeaders = found;
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        }

        // file:///a/b, file:////a/b and file:///C:/a name the same file as /a/b or C:/a.
        static string FilePath(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }

        async Task FetchCached(string url, int version)
        {
            byte[] cached = Caching.Read(url, version);
            if (cached != null)
            {
                m_bytes = cached;
                return;
            }
            await Fetch(url, null, null);
            if (m_error == null) Caching.Write(url, version, m_bytes);
        }
    }

    public sealed class WWWForm
    {
        readonly List<string> m_names = new List<string>();
        readonly List<byte[]> m_values = new List<byte[]>();
        readonly List<string> m_fileNames = new List<string>();
        readonly List<string> m_types = new List<string>();
        readonly string m_boundary = "----UnityStandin" + Guid.NewGuid().ToString("N");
        bool m_multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            Add(fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_multipart = true;
            Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        void Add(string name, byte[] value, string fileName, string type)
        {
            m_names.Add(name);
            m_values.Add(value);
            m_fileNames.Add(fileName);
            m_types.Add(type);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                Action<string> write = text => { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); };
                for (int i = 0; i < m_names.Count; i++)
                {
                    if (!m_multipart)
                    {
                        if (i > 0) write("&");
                        write(WWW.EscapeURL(m_names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_values[i])));
                        continue;
                    }
                    write("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + m_names[i] + "\"");
                    if (m_fileNames[i] != null) write("; filename=\"" + m_fileNames[i] + "\"");
                    write("\r\nContent-Type: " + m_types[i] + "\r\n\r\n");
                    s.Write(m_values[i], 0, m_values[i].Length);
                    write("\r\n");
                }
                if (m_multipart) write("--" + m_boundary + "--\r\n");
                return s.ToArray();
            }
        }
    }

    public class UnityException : SystemException
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
