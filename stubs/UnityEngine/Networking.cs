// Stands in for the engine's web requests: UnityWebRequest, DownloadHandler(s), UploadHandler(s) (namespace
// UnityEngine.Experimental.Networking, as the game names it), WWW and WWWForm — over real HTTP (System.Net.Http);
// "file://" URLs read local files. The body streams into the download handler on a worker thread; as the engine's, a
// request is seen done (isDone, a yield on it) only in the frame loop, from the next frame's start, never inside the call that sent it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Experimental.Networking;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal readonly MemoryStream m_Buffer = new MemoryStream();
        internal volatile bool m_Done;
        internal long m_Expected;
        public bool isDone => m_Done;
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() { lock (m_Buffer) return m_Buffer.ToArray(); }
        protected virtual string GetText() { var d = GetData(); if (d == null) return null; int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(d, skip, d.Length - skip); }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { lock (m_Buffer) m_Buffer.Write(data, 0, dataLength); return true; }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void CompleteContent() { }
        protected virtual float GetProgress() { lock (m_Buffer) return m_Expected > 0 ? Math.Min(1f, (float)m_Buffer.Length / m_Expected) : 0f; }
        internal float Progress => m_Done ? 1f : GetProgress();
        internal bool Receive(byte[] d, int n) => ReceiveData(d, n);
        internal void ContentLength(long n) { m_Expected = n; ReceiveContentLength((int)Math.Min(int.MaxValue, n)); }
        internal void Complete() { CompleteContent(); m_Done = true; }
        internal int GetDataLength() { lock (m_Buffer) return (int)m_Buffer.Length; }
        public virtual void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }
    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] m_Pre;
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { m_Pre = preallocatedBuffer; }
        internal int ChunkSize => m_Pre != null && m_Pre.Length > 0 ? m_Pre.Length : 16384;
        protected override bool ReceiveData(byte[] data, int dataLength) => true;
        protected override byte[] GetData() => null;
        protected override string GetText() => null;
    }
    /// <summary>Keeps the bytes; the bundle is a blank AssetBundle (AssetBundle.LoadFromMemory).</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;
        /// <summary>
        /// The url and crc arguments are ignored, so no CRC check is ever made here; in Unity a
        /// nonzero crc is compared with the downloaded bundle and a mismatch fails the request.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
        public AssetBundle assetBundle { get { if (m_Bundle == null && isDone) m_Bundle = AssetBundle.LoadFromMemory(GetData()); return m_Bundle; } }
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Tex;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored, so the texture is always built the same way; in Unity
        /// passing false leaves the texture's pixels unreadable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { if (m_Tex == null && isDone) { m_Tex = new Texture2D(2, 2); m_Tex.LoadImage(GetData()); } return m_Tex; } }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip m_Clip;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        /// <summary>
        /// Always an empty clip of zero samples with an empty name, whatever bytes arrived and
        /// whatever audioType was given; Unity decodes the downloaded audio into the clip.
        /// </summary>
        public AudioClip audioClip => m_Clip ?? (m_Clip = AudioClip.Create("", 0, 1, 44100, false));
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        public const int kNoTimeout = 0;
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        Task m_Task;
        CancellationTokenSource m_Cancel;
        volatile bool m_Done;
        volatile string m_Error;
        long m_DownloadedBytes, m_UploadedBytes;
        AsyncOperation m_Op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method ?? kHttpVerbGET; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        void InternalSetUrl(string u) { url = u; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        /// <summary>
        /// redirectLimit, useHttpContinue and chunkedTransfer are only stored and never reach
        /// Http.Run, whose client follows redirects under its own default cap; in Unity
        /// redirectLimit caps the redirects followed and 0 turns them off.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public bool useHttpContinue { get; set; } = true;
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public bool isDone => m_Done;
        /// <summary>A system error only (DNS, socket, abort, timeout); an HTTP error status shows in responseCode, as in the engine of the game's era.</summary>
        public bool isError => m_Error != null;
        public bool isNetworkError => m_Error != null;
        public bool isHttpError => responseCode >= 400;
        public string error => m_Error;
        public bool isModifiable => m_Task == null;
        public float downloadProgress => m_Done ? 1f : m_Task == null ? -1f : (downloadHandler?.Progress ?? 0f);
        public float uploadProgress => m_Done || m_UploadedBytes > 0 ? 1f : m_Task == null ? -1f : 0f;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_DownloadedBytes);
        public ulong uploadedBytes => (ulong)Interlocked.Read(ref m_UploadedBytes);

        public void SetRequestHeader(string name, string value) { if (m_Task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers"); m_RequestHeaders[name] = value; }
        public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) { var h = m_ResponseHeaders; return h != null && h.TryGetValue(name, out var v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders != null ? new Dictionary<string, string>(m_ResponseHeaders) : null;

        public AsyncOperation Send()
        {
            if (m_Op != null) return m_Op;
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(timeout * 1000);
            var up = uploadHandler?.data;
            var headers = new Dictionary<string, string>(m_RequestHeaders);
            if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            var dh = downloadHandler;
            m_Task = Task.Run(() => Http.Run(url, method, headers, up, dh, m_Cancel.Token,
                (code, hdrs) => { responseCode = code; m_ResponseHeaders = hdrs; },
                n => Interlocked.Add(ref m_DownloadedBytes, n),
                n => Interlocked.Exchange(ref m_UploadedBytes, n),
                err => m_Error = err, false))
                .ContinueWith(t => { if (t.Exception != null && m_Error == null) m_Error = t.Exception.InnerException?.Message ?? "error"; EngineLoop.PostToMainThread(() => m_Done = true); });
            m_Op = new UnityWebRequestAsyncOperation(this, () => m_Done);
            return m_Op;
        }
        public UnityWebRequestAsyncOperation SendWebRequest() => (UnityWebRequestAsyncOperation)Send();
        public void Abort() { if (m_Cancel != null && !m_Done) { m_Error = "Request aborted"; m_Cancel.Cancel(); } }
        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerTexture(), null);
        /// <summary>
        /// nonReadable is dropped here; in Unity passing true yields a texture whose pixels cannot
        /// be read back from script.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, 0), null);
        /// <summary>
        /// These overloads drop crc, version and hash, so nothing is cached or verified; in Unity a
        /// version or hash lets the bundle load from the local cache when present, and a nonzero
        /// crc is checked.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(EscapeURL(postData ?? "").Replace("%3d", "=").Replace("%26", "&"))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded"; return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var kv in formData.headers) r.SetRequestHeader(kv.Key, kv.Value);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm(); foreach (var kv in formFields) f.AddField(kv.Key, kv.Value); return Post(uri, f);
        }
        public static string EscapeURL(string s) => WWW.EscapeURL(s);
        public static string UnEscapeURL(string s) => WWW.UnEscapeURL(s);
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest r, Func<bool> done) : base(done, () => r.downloadProgress < 0 ? 0 : r.downloadProgress) { webRequest = r; }
        public UnityWebRequest webRequest { get; }
    }
}

namespace UnityEngine
{
    internal static class Http
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>Runs one request and streams the body into the handler (null handler: body discarded).</summary>
        internal static async Task Run(string url, string method, Dictionary<string, string> headers, byte[] body, DownloadHandler handler,
            CancellationToken ct, Action<long, Dictionary<string, string>> onResponse, Action<long> onBytes, Action<long> onUploaded, Action<string> onError, bool statusIsError = true)
        {
            if (string.IsNullOrEmpty(url)) { onError("URL is empty"); handler?.Complete(); return; }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || (!url.Contains("://") && File.Exists(url)))
            {
                var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (!File.Exists(path)) { onResponse(0, new Dictionary<string, string>()); onError("Couldn't open file " + path); handler?.Complete(); return; }
                var bytes = File.ReadAllBytes(path);
                onResponse(200, new Dictionary<string, string> { { "Content-Length", bytes.Length.ToString() } });
                handler?.ContentLength(bytes.Length);
                Feed(handler, bytes, bytes.Length, onBytes);
                handler?.Complete();
                return;
            }
            using (var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url))
            {
                string contentType = null;
                foreach (var kv in headers)
                {
                    if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = kv.Value; continue; }
                    if (kv.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                HttpResponseMessage resp;
                try { resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false); }
                catch (OperationCanceledException) { onError(ct.IsCancellationRequested ? "Request timeout" : "Request aborted"); handler?.Complete(); return; }
                catch (Exception e) { onError(e.InnerException?.Message ?? e.Message); handler?.Complete(); return; }
                using (resp)
                {
                    onUploaded(body?.Length ?? 0);
                    var hdrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in resp.Headers) hdrs[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) hdrs[h.Key] = string.Join(", ", h.Value);
                    hdrs["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    onResponse((long)resp.StatusCode, hdrs);
                    var len = resp.Content.Headers.ContentLength;
                    if (len.HasValue) handler?.ContentLength(len.Value);
                    try
                    {
                        using (var s = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        {
                            var buf = new byte[handler is DownloadHandlerScript ds ? ds.ChunkSize : 16384];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, ct).ConfigureAwait(false)) > 0)
                                if (!Feed(handler, buf, n, onBytes)) { onError("Download handler stopped the transfer"); break; }
                        }
                    }
                    catch (OperationCanceledException) { onError("Request aborted"); }
                    catch (Exception e) { onError(e.Message); }
                    if (statusIsError && (int)resp.StatusCode >= 400) onError((int)resp.StatusCode + " " + resp.ReasonPhrase);
                    handler?.Complete();
                }
            }
        }
        static bool Feed(DownloadHandler h, byte[] buf, int n, Action<long> onBytes)
        {
            onBytes(n);
            if (h == null) return true;
            var copy = new byte[n]; Buffer.BlockCopy(buf, 0, copy, 0, n);
            return h.Receive(copy, n);
        }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool m_Multipart;
        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => m_Fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { m_Multipart = true; m_Fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream")); }
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_Multipart)
                {
                    var parts = new List<string>();
                    foreach (var f in m_Fields) parts.Add(WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)));
                    var b = Encoding.UTF8.GetBytes(string.Join("&", parts)); return b;
                }
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in m_Fields)
                {
                    W("--" + m_Boundary + "\r\n");
                    if (f.file == null) W("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else W("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length); W("\r\n");
                }
                W("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>Fetches a URL (or a file:// path) over real HTTP; yields until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly DownloadHandler m_Handler = new DownloadHandlerBuffer();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        volatile string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        long m_Code;
        Texture2D m_Texture; AssetBundle m_Bundle; AudioClip m_Clip;

        public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var h = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            if (postData != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = "application/x-www-form-urlencoded";
            Task.Run(() => Http.Run(url, postData != null ? "POST" : "GET", h, postData, m_Handler, m_Cancel.Token,
                (code, hdrs) => { m_Code = code; m_ResponseHeaders = hdrs; }, n => { }, n => { }, err => m_Error = m_Error ?? err))
                .ContinueWith(t => { if (t.Exception != null && m_Error == null) m_Error = t.Exception.InnerException?.Message; EngineLoop.PostToMainThread(() => m_Done = true); });
        }
        [Obsolete] public WWW(string url, byte[] postData, System.Collections.Hashtable headers) : this(url, postData, ToDict(headers)) { }
        static Dictionary<string, string> ToDict(System.Collections.Hashtable h) { var d = new Dictionary<string, string>(); if (h != null) foreach (System.Collections.DictionaryEntry e in h) d[e.Key.ToString()] = e.Value?.ToString(); return d; }

        public static WWW LoadFromCacheOrDownload(string url, int version) => LoadFromCacheOrDownload(url, version, 0);
        /// <summary>
        /// This only records the URL as cached and then always downloads again; Unity returns the
        /// cached copy when one with that version or hash exists.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { Caching.MarkCached(url, version.ToString()); return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { Caching.MarkCached(url, hash.ToString()); return new WWW(url); }

        public override bool keepWaiting => !m_Done;
        public string url { get; }
        public bool isDone => m_Done;
        public string error => m_Done ? m_Error : null;
        public float progress => m_Done ? 1f : m_Handler.Progress;
        public float uploadProgress => m_Done ? 1f : 0f;
        public int bytesDownloaded => m_Handler.GetDataLength();
        public Dictionary<string, string> responseHeaders => m_Done ? m_ResponseHeaders : new Dictionary<string, string>();
        public byte[] bytes => m_Done ? m_Handler.data : new byte[0];
        public string text => m_Done ? m_Handler.text : "";
        [Obsolete] public string data => text;
        public int size => bytes.Length;
        public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(2, 2); if (m_Done) m_Texture.LoadImage(bytes); } return m_Texture; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) { tex?.LoadImage(bytes); }
        public AssetBundle assetBundle => m_Bundle ?? (m_Done && m_Error == null ? m_Bundle = AssetBundle.LoadFromMemory(bytes) : null);
        /// <summary>
        /// Always an empty clip of zero samples, named after the URL's file name without its
        /// extension, whatever bytes arrived; every GetAudioClip overload returns this same clip
        /// and ignores its flags, while Unity decodes the downloaded audio.
        /// </summary>
        public AudioClip audioClip => m_Clip ?? (m_Clip = AudioClip.Create(System.IO.Path.GetFileNameWithoutExtension(url ?? ""), 0, 1, 44100, false));
        public AudioClip GetAudioClip() => audioClip;
        public AudioClip GetAudioClip(bool threeD) => audioClip;
        public AudioClip GetAudioClip(bool threeD, bool stream) => audioClip;
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => audioClip;
        public AudioClip GetAudioClipCompressed() => audioClip;
        public AudioClip GetAudioClipCompressed(bool threeD) => audioClip;
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (var b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) => UnEscapeURL(s, Encoding.UTF8);
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+') bytes.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length && byte.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out var b)) { bytes.Add(b); i += 2; }
                else bytes.AddRange(e.GetBytes(s[i].ToString()));
            }
            return e.GetString(bytes.ToArray());
        }
    }
}
