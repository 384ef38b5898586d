// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest, WWWForm, download handlers over real HTTP (HttpClient, off the main thread).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        /// <summary>
        /// Always decoded as UTF-8 here; Unity takes the text encoding from the charset in the
        /// response's Content-Type and falls back to UTF-8.
        /// </summary>
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        // Decoded on the main thread on first read.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(data); }
                return m_Texture;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest m_Request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { m_Request = request; }
        public override bool isDone => m_Request.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly string m_Url, m_Method;
        readonly HttpContent m_Content;
        Task m_Task;
        volatile bool m_Done;

        public DownloadHandler downloadHandler { get; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone => m_Done;

        internal UnityWebRequest(string url, string method, DownloadHandler handler, HttpContent content = null)
        { m_Url = url; m_Method = method; downloadHandler = handler; m_Content = content; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
            => new UnityWebRequest(uri, "POST", new DownloadHandler(), new FormUrlEncodedContent(formData.fields));

        public UnityWebRequestAsyncOperation Send()
        {
            m_Task ??= Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run()
        {
            try
            {
                using var request = new HttpRequestMessage(new HttpMethod(m_Method), m_Url) { Content = m_Content };
                using var response = await s_Client.SendAsync(request, m_Cancel.Token);
                byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
                downloadHandler.data = body;
                responseCode = (long)response.StatusCode;
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host";
            }
            m_Done = true;
        }

        public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture());
    }
}
