// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest over one shared HttpClient, raw upload and buffered download.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>The request runs on the thread pool; the frame loop waits for it, so it is done by the next frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            FrameLoop.Track(Send(operation));
            return operation;
        }

        async Task Send(UnityWebRequestAsyncOperation operation)
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var answer = await client.SendAsync(message).ConfigureAwait(false))
                    {
                        var body = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        // A 4xx or 5xx status only sets responseCode here, and error stays null;
                        // Unity also fills error for such a response. In both, isNetworkError
                        // stays false for it.
                        responseCode = (long)answer.StatusCode;
                        if (downloadHandler != null) downloadHandler.data = body;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            operation.Complete();
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it releases the request's native
        /// resources and its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
