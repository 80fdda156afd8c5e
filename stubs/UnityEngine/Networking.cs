// Stand-in for Unity's UnityWebRequest: real HTTP through HttpClient; the operation completes in the frame after it was sent (the frame waits for the reply).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data => _data;
        public string text => _data == null ? null : Encoding.UTF8.GetString(_data);
        public bool isDone { get; internal set; }

        /// <summary>
        /// This does nothing here, while Unity frees the handler's native buffer.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] _data;

        public byte[] data => _data;
        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            _data = data;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly List<UnityWebRequest> _pending = new List<UnityWebRequest>();

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Task<(long code, byte[] body, string error, bool connectionError)> _task;
        private UnityWebRequestAsyncOperation _operation;
        private int _sentFrame;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                // A second call returns the same operation here, while Unity throws
                // InvalidOperationException when a request is sent twice.
                return _operation;
            }
            _operation = new UnityWebRequestAsyncOperation { webRequest = this };
            _sentFrame = Time.frameCount;
            HttpRequestMessage message;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e)
            {
                _task = Task.FromResult((0L, (byte[])null, e.Message, true));
                _pending.Add(this);
                return _operation;
            }
            // A timeout of 0 means no limit in Unity, but here it becomes 10 seconds. The shared
            // client's own 10-second Timeout also cuts off any longer setting, so timeout = 30
            // still fails after about 10 seconds.
            TimeSpan limit = timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(10);
            _task = Task.Run(() => Send(message, limit));
            lock (EngineHost._webRequests)
            {
                EngineHost._webRequests.Add(_task);
            }
            _pending.Add(this);
            return _operation;
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            string contentType = uploadHandler?.contentType;
            if (_headers.TryGetValue("Content-Type", out string headerType))
            {
                contentType = headerType;
            }
            if (uploadHandler?.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (!string.IsNullOrEmpty(contentType))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
            }
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (!string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private static async Task<(long, byte[], string, bool)> Send(HttpRequestMessage message, TimeSpan limit)
        {
            try
            {
                using (System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource(limit))
                using (HttpResponseMessage response = await _client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string error = response.IsSuccessStatusCode ? null : $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    return ((long)response.StatusCode, body, error, false);
                }
            }
            catch (TaskCanceledException)
            {
                return (0L, null, "Request timeout", true);
            }
            catch (Exception e)
            {
                return (0L, null, e.InnerException?.Message ?? e.Message, true);
            }
        }

        // Called by the player loop: requests sent in an earlier frame are finished (waiting for the reply if needed).
        internal static void CompletePending()
        {
            foreach (UnityWebRequest request in _pending.ToArray())
            {
                if (request._sentFrame >= Time.frameCount)
                {
                    continue;
                }
                try
                {
                    request._task.Wait(TimeSpan.FromSeconds(12));
                }
                catch
                {
                }
                if (!request._task.IsCompleted)
                {
                    continue;
                }
                _pending.Remove(request);
                lock (EngineHost._webRequests)
                {
                    EngineHost._webRequests.Remove(request._task);
                }
                request.Finish(request._task.Result);
            }
        }

        internal static void ResetState()
        {
            _pending.Clear();
        }

        private void Finish((long code, byte[] body, string error, bool connectionError) reply)
        {
            responseCode = reply.code;
            error = reply.error;
            if (downloadHandler != null)
            {
                downloadHandler._data = reply.body ?? Array.Empty<byte>();
                downloadHandler.isDone = true;
            }
            result = reply.connectionError ? Result.ConnectionError : reply.error != null ? Result.ProtocolError : Result.Success;
            _operation.Complete();
        }

        public void Dispose()
        {
            // This does not stop the HTTP task here, while Unity aborts a request that is still in
            // flight.
            _pending.Remove(this);
            if (disposeDownloadHandlerOnDispose)
            {
                downloadHandler?.Dispose();
            }
            if (disposeUploadHandlerOnDispose)
            {
                uploadHandler?.Dispose();
            }
        }
    }
}
