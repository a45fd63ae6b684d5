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
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string requestUrl = "";

        public string method { get; set; } = "GET";
        public string url
        {
            get => requestUrl;
            // Unity assumes http:// when the address names no scheme.
            set => requestUrl = value != null && value.Length > 0 && !value.Contains("://") ? "http://" + value : value ?? "";
        }
        // Seconds before the request is given up (0: no limit).
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        // Lets go of the handlers and their buffers; the request is not used after this.
        public void Dispose() { uploadHandler = null; downloadHandler = null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            var context = SynchronizationContext.Current;
            void Complete(Result r, long code, string err, byte[] body)
            {
                void Apply()
                {
                    responseCode = code; error = err; result = r;
                    if (body != null && downloadHandler != null) downloadHandler.text = Encoding.UTF8.GetString(body);
                    operation.isDone = true;
                }
                if (context != null) context.Post(_ => Apply(), null);
                else Apply();
            }
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception)
            {
                Complete(Result.ConnectionError, 0, "Malformed URL", null);
                return operation;
            }
            var cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            Task.Run(async () =>
            {
                try
                {
                    using (message)
                    using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, cancel.Token).ConfigureAwait(false))
                    {
                        long code = (long)response.StatusCode;
                        byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        if (code >= 400) Complete(Result.ProtocolError, code, $"HTTP/{response.Version.Major}.{response.Version.Minor} {code} {response.ReasonPhrase}".TrimEnd(), body);
                        else Complete(Result.Success, code, null, body);
                    }
                }
                catch (OperationCanceledException) { Complete(Result.ConnectionError, 0, "Request timeout", null); }
                catch (HttpRequestException ex)
                {
                    var socket = ex.InnerException as SocketException ?? ex.InnerException?.InnerException as SocketException;
                    bool unresolved = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain);
                    Complete(Result.ConnectionError, 0, unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host", null);
                }
                catch (Exception ex) { Complete(Result.ConnectionError, 0, ex.Message, null); }
                finally { cancel.Dispose(); }
            });
            return operation;
        }

        HttpRequestMessage BuildMessage()
        {
            var target = new Uri(requestUrl, UriKind.Absolute);
            if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps) throw new UriFormatException();
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            if (uploadHandler != null || requestHeaders.ContainsKey("Content-Type"))
            {
                message.Content = new ByteArrayContent(uploadHandler?.data ?? Array.Empty<byte>());
                message.Content.Headers.TryAddWithoutValidation("Content-Type", requestHeaders.TryGetValue("Content-Type", out string type) ? type : "application/octet-stream");
            }
            foreach (var h in requestHeaders)
                if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && !message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return message;
        }
    }

    /// <summary>
    /// It has no webRequest property, unlike Unity's, which leads back to the request that made it.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    /// <summary>
    /// Only text is kept, decoded as UTF-8, unlike Unity's handler, which also exposes the raw
    /// bytes through data.
    /// </summary>
    public abstract class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    /// <summary>
    /// It has no contentType, unlike Unity's UploadHandlerRaw. The Content-Type sent comes only
    /// from a request header, or else application/octet-stream.
    /// </summary>
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
