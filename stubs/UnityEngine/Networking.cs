// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over real HTTP (one shared HttpClient), upload/download handlers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Task m_Task;
        volatile bool m_IsDone;
        volatile bool m_Aborted;
        CancellationTokenSource m_Cancel;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, default, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, hash, crc), null);

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone => m_IsDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => !isNetworkError && responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be reused");
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            m_Task = Run(m_Cancel.Token);
            EngineHost.TrackRequest(m_Task);
            return new UnityWebRequestAsyncOperation(this);
        }

        HttpRequestMessage BuildMessage()
        {
            var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
            var body = uploadHandler?.data;
            if (body != null)
            {
                msg.Content = new ByteArrayContent(body);
                m_Headers.TryGetValue("Content-Type", out var type);
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", type ?? uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in m_Headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return msg;
        }

        async Task Run(CancellationToken token)
        {
            try
            {
                using (var msg = BuildMessage())
                using (var response = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    var code = (long)response.StatusCode;
                    var failure = downloadHandler?.Receive(body, code < 400);
                    responseCode = code;
                    if (failure != null) { isNetworkError = true; error = failure; }
                    else if (code >= 400) error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                Fail(m_Aborted ? "Request aborted" : "Request timeout");
            }
            catch (HttpRequestException e)
            {
                Fail(e.HttpRequestError == HttpRequestError.NameResolutionError
                    ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
            finally
            {
                m_Cancel.Dispose();
                m_IsDone = true;
            }
        }

        void Fail(string message)
        {
            responseCode = 0;
            isNetworkError = true;
            error = message;
        }

        public void Abort()
        {
            if (m_Task == null || m_IsDone) return;
            m_Aborted = true;
            try { m_Cancel.Cancel(); } catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Dispose only aborts a pending request; Unity's also frees the request and, by default,
        /// disposes its upload and download handlers.
        /// </summary>
        public void Dispose() => Abort();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        protected DownloadHandler() { }
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        /// <summary>Called off the main thread with the whole body; returns an error message if the data cannot be used.</summary>
        internal virtual string Receive(byte[] body, bool success)
        {
            data = body;
            return null;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_Url;
        AssetBundleData m_Parsed;
        AssetBundle m_Bundle;

        /// <summary>
        /// The hash and crc are ignored, so nothing is cached and no checksum is checked; Unity
        /// uses the hash for its bundle cache and fails the request when a nonzero crc does not
        /// match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_Url = url; }

        internal override string Receive(byte[] body, bool success)
        {
            // The raw body is stored, so data and text work on this handler; Unity's asset bundle
            // handler refuses raw data access.
            base.Receive(body, success);
            if (!success) return null;
            m_Parsed = AssetBundleData.Parse(body, out var problem);
            if (m_Parsed != null && m_Parsed.name.Length == 0) m_Parsed.name = System.IO.Path.GetFileName(new Uri(m_Url).AbsolutePath);
            return m_Parsed == null ? "Failed to read the AssetBundle '" + m_Url + "': " + problem : null;
        }

        /// <summary>The bundle's objects are made on first use, on the main thread.</summary>
        public AssetBundle assetBundle => m_Bundle ??= m_Parsed == null ? null : new AssetBundle(m_Parsed);

        public static AssetBundle GetContent(UnityWebRequest www) =>
            www.downloadHandler is DownloadHandlerAssetBundle handler
                ? handler.assetBundle
                : throw new NullReferenceException("The UnityWebRequest has no DownloadHandlerAssetBundle");
    }
}
