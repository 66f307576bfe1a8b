// Stand-in for UnityEngine.Networking.UnityWebRequest, its download/upload handlers, and UnityEngine.WWWForm (Unity
// engine): real HTTP through System.Net.Http.HttpClient. The call runs on a background task; the request reports
// isDone once the whole answer is stored, and the operation a coroutine yields on completes in the next frame loop
// step after that. No asset bundle format exists here, so a downloaded bundle is never loaded. Written for this project.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        public byte[] data { get { return received ?? new byte[0]; } }
        public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }
        public bool isDone { get; internal set; }
        internal void Receive(byte[] bytes) { received = bytes; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
        public AssetBundle assetBundle { get { return null; } }
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly ConcurrentQueue<UnityWebRequestAsyncOperation> answered = new ConcurrentQueue<UnityWebRequestAsyncOperation>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        volatile bool done;
        bool aborted;

        static UnityWebRequest()
        {
            EngineLoop.onFrame += () =>
            {
                while (answered.TryDequeue(out var op)) op.Finish();
            };
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) : this(url) { this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }
        public bool isDone { get { return done; } }
        public bool isNetworkError { get; private set; }
        public bool isError { get { return isNetworkError; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

        // As Unity does, the string is URL-escaped and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            var body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" });
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] });
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, version, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) { return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, hash, crc), null); }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetRequestHeader(string name) { return requestHeaders.TryGetValue(name, out var v) ? v : null; }
        public string GetResponseHeader(string name) { return responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return responseHeaders; }

        public AsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage message;
            try { message = Message(); }
            catch (Exception e)
            {
                Fail(e.Message);
                return operation;
            }
            var token = cancel.Token;
            Task.Run(() => Run(message, token));
            return operation;
        }

        HttpRequestMessage Message()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            var body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in requestHeaders)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || message.Content == null) continue;
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        async Task Run(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, token))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync(token);
                    responseHeaders = response.Headers.Concat(response.Content.Headers)
                        .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)), StringComparer.OrdinalIgnoreCase);
                    uploadedBytes = (ulong)(uploadHandler != null && uploadHandler.data != null ? uploadHandler.data.Length : 0);
                    downloadedBytes = (ulong)bytes.Length;
                    responseCode = (long)response.StatusCode;
                    if (downloadHandler != null) downloadHandler.Receive(bytes);
                    if (responseCode >= 400) error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = aborted ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            Complete();
        }

        void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            Complete();
        }

        void Complete()
        {
            if (downloadHandler != null) downloadHandler.isDone = true;
            done = true;
            answered.Enqueue(operation);
        }

        public void Abort()
        {
            if (cancel == null || done) return;
            aborted = true;
            cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }
    }
}
