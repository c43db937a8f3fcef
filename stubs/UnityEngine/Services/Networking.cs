// Stand-in for the game engine (UnityEngine.Networking): UnityWebRequest over real HTTP (HttpClient, done at once), WWWForm.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string method;
        HttpContent content;

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler(new byte[0]);
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri, method = "GET" };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, method = "POST", content = new FormUrlEncodedContent(formData.fields) };
        }

        /// <summary>
        /// Unlike Unity, which sends in the background and finishes on later frames, this stub
        /// sends and reads the whole response before returning, so the operation it gives back is
        /// already done.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(method), url) { Content = content })
                using (HttpResponseMessage response = client.Send(request))
                {
                    downloadHandler = new DownloadHandler(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                }
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose() => content?.Dispose();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            isDone = true;
        }
    }

    public class DownloadHandler
    {
        internal DownloadHandler(byte[] data) => this.data = data;

        public byte[] data { get; private set; }

        public string text => System.Text.Encoding.UTF8.GetString(data);
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}
