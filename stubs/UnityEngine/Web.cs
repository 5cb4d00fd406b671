// Stand-in for the game engine's web requests (UnityEngine.Networking.UnityWebRequest and WWW):
// real HTTP over one shared HttpClient, sent in the background and polled by the coroutine that
// waits on it. When CLIENT_WEB_BASE is set (e.g. http://127.0.0.1:8080), every http(s) URL's
// scheme, host and port are replaced by it, keeping the path and query.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;

        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;

        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }

        public string contentType { get; set; }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        internal UnityWebRequest request;

        public bool isDone => request.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Http = new HttpClient();
        Task<(long code, byte[] body, string error)> sending;
        bool done;
        readonly string url;

        public string method = "GET";
        public UploadHandlerRaw uploadHandler;
        /// <summary>
        /// Every request gets a download handler here, even one made with the plain constructor; in
        /// Unity that constructor attaches none, and only helpers such as UnityWebRequest.Get add
        /// one.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandler();

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError => done && error != null && responseCode == 0;

        public bool isHttpError => responseCode >= 400;

        // Read on the caller's thread: the reply is taken over once the background send ends.
        public bool isDone
        {
            get
            {
                if (!done && sending != null && sending.IsCompleted)
                {
                    (responseCode, downloadHandler.data, error) = sending.Result;
                    done = true;
                }
                return done;
            }
        }

        /// <summary>
        /// Each call starts another send, and nothing stops a second one; Unity throws for a
        /// request that was already sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string target = Rebase(url);
            string verb = method;
            UploadHandlerRaw upload = uploadHandler;
            sending = Task.Run(async () =>
            {
                try
                {
                    using var request = new HttpRequestMessage(new HttpMethod(verb), target);
                    if (upload != null)
                    {
                        request.Content = new ByteArrayContent(upload.data);
                        if (upload.contentType != null)
                        {
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(upload.contentType);
                        }
                    }
                    using HttpResponseMessage response = await Http.SendAsync(request);
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    int code = (int)response.StatusCode;
                    return ((long)code, body, code >= 400 ? $"HTTP/1.1 {code} {response.ReasonPhrase}" : null);
                }
                catch (Exception e)
                {
                    return (0L, (byte[])null, e.GetBaseException().Message);
                }
            });
            return new UnityWebRequestAsyncOperation { request = this };
        }

        // Nothing native is held here: the reply is already taken over.
        public void Dispose()
        {
        }

        static string Rebase(string url)
        {
            string webBase = Environment.GetEnvironmentVariable("CLIENT_WEB_BASE");
            if (string.IsNullOrEmpty(webBase) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !uri.Scheme.StartsWith("http"))
            {
                return url;
            }
            return webBase.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}

namespace UnityEngine
{
    // Yielded, it waits until the download is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;

        public byte[] bytes => request.downloadHandler.data;

        public string error => request.error;

        public void Dispose() => request.Dispose();

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
