// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers (the Unity engine is not on
// this machine): a real HTTP request through HttpClient. The send runs on the thread pool; the reply
// is handed to the player loop, where the operation a coroutine yields becomes done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        string requestMethod = kHttpVerbGET, requestUrl = "";
        bool sent, aborted;
        CancellationTokenSource cancel;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { this.uri = uri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) { this.uri = uri; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var upload = new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(postData)) { contentType = contentType };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public string method
        {
            get => requestMethod;
            set { NotSent(); if (string.IsNullOrEmpty(value)) throw new ArgumentException("Cannot set a UnityWebRequest's method to an empty or null string"); requestMethod = value.ToUpperInvariant(); }
        }
        public string url
        {
            get => requestUrl;
            set
            {
                NotSent();
                string u = value ?? "";
                // Unity assumes http:// when the address names no scheme.
                if (u.Length > 0 && !u.Contains("://")) u = "http://" + u;
                requestUrl = u;
            }
        }
        public Uri uri { get => Uri.TryCreate(requestUrl, UriKind.Absolute, out var u) ? u : null; set => url = value?.AbsoluteUri; }
        /// <summary>Seconds before the request is given up (0: no limit).</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool useHttpContinue { get; set; } = true;
        public int redirectLimit { get; set; } = 32;

        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public bool isModifiable => !sent;
        public float downloadProgress => isDone ? 1f : sent ? 0f : -1f;
        public float uploadProgress => isDone ? 1f : sent ? 0f : -1f;
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        void NotSent() { if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its request parameters can no longer be altered"); }

        public void SetRequestHeader(string name, string value)
        {
            NotSent();
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            requestHeaders[name] = value;
        }
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin request");
            sent = true;
            operation = new UnityWebRequestAsyncOperation(this);
            var context = SynchronizationContext.Current;
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception)
            {
                Complete(context, new Reply { result = Result.ConnectionError, error = "Malformed URL" });
                return operation;
            }
            var token = cancel.Token;
            Task.Run(() => Send(message, token)).ContinueWith(t => Complete(context, t.Result), TaskScheduler.Default);
            return operation;
        }

        public void Abort()
        {
            if (!sent || isDone) return;
            aborted = true;
            try { cancel?.Cancel(); } catch (ObjectDisposedException) { }
        }

        HttpRequestMessage BuildMessage()
        {
            var target = uri;
            if (target == null || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps)) throw new UriFormatException();
            var message = new HttpRequestMessage(new HttpMethod(requestMethod), target);
            byte[] body = uploadHandler?.data;
            bool hasContentHeader = false;
            foreach (var h in requestHeaders) if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) hasContentHeader = true;
            if (uploadHandler != null || hasContentHeader)
            {
                message.Content = new ByteArrayContent(body ?? Array.Empty<byte>());
                string type = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType ?? "application/octet-stream";
                message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                uploadedBytes = (ulong)(body?.Length ?? 0);
            }
            foreach (var h in requestHeaders)
            {
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        sealed class Reply
        {
            public Result result; public long code; public string error; public byte[] body; public string charset;
            public Dictionary<string, string> headers;
        }

        async Task<Reply> Send(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
                {
                    var reply = new Reply { code = (long)response.StatusCode, headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };
                    foreach (var h in response.Headers) reply.headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) reply.headers[h.Key] = string.Join(", ", h.Value);
                    reply.body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    reply.charset = response.Content.Headers.ContentType?.CharSet;
                    if (reply.code >= 400)
                    {
                        reply.result = Result.ProtocolError;
                        reply.error = $"HTTP/{response.Version.Major}.{response.Version.Minor} {reply.code} {response.ReasonPhrase}".TrimEnd();
                    }
                    else reply.result = Result.Success;
                    return reply;
                }
            }
            catch (OperationCanceledException)
            {
                return new Reply { result = Result.ConnectionError, error = aborted ? "Request aborted" : "Request timeout" };
            }
            catch (HttpRequestException ex)
            {
                var socket = ex.InnerException as SocketException ?? ex.InnerException?.InnerException as SocketException;
                string text = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain)
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
                return new Reply { result = Result.ConnectionError, error = text };
            }
            catch (Exception ex)
            {
                return new Reply { result = Result.ConnectionError, error = ex.Message };
            }
        }

        void Complete(SynchronizationContext context, Reply reply)
        {
            void Apply()
            {
                responseCode = reply.code;
                responseHeaders = reply.headers;
                error = reply.error;
                result = reply.result;
                if (reply.body != null)
                {
                    downloadedBytes = (ulong)reply.body.Length;
                    downloadHandler?.Receive(reply.body, reply.charset);
                }
                isDone = true;
                cancel?.Dispose();
                cancel = null;
                operation.isDone = true;
            }
            if (context != null) context.Post(_ => Apply(), null);
            else Apply();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        string charset;
        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => received ?? Array.Empty<byte>();
        protected virtual string GetText()
        {
            var bytes = GetData();
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset)) { try { encoding = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { } }
            return encoding.GetString(bytes);
        }
        internal void Receive(byte[] body, string charset) { received = body; this.charset = charset; isDone = true; }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
