// Stand-in for the Unity engine: WWW and UnityEngine.Networking.UnityWebRequest, doing real HTTP with HttpClient. Each request runs to its end when it is sent, so the coroutine that yields it resumes the next frame. Not the real engine (see README.md).
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    internal static class Http
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        // Returns the body (empty on failure), the status code (0 without a response) and the error (null on success).
        internal static byte[] Get(string url, out long status, out string error)
        {
            status = 0;
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    // "file:///" + an absolute path ("file:////tmp/x") reads as a UNC path whose host is the first folder.
                    string path = uri.IsUnc && System.IO.Path.DirectorySeparatorChar == '/' ? "/" + uri.Host + Uri.UnescapeDataString(uri.AbsolutePath) : uri.LocalPath;
                    if (!System.IO.File.Exists(path))
                    {
                        error = "Couldn't open file " + path;
                        return new byte[0];
                    }
                    status = 200;
                    error = null;
                    return System.IO.File.ReadAllBytes(path);
                }
                using (HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, url))
                using (HttpResponseMessage resp = s_Client.Send(req))
                {
                    status = (long)resp.StatusCode;
                    byte[] body = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    error = resp.IsSuccessStatusCode ? null : status + " " + resp.ReasonPhrase;
                    return body;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
                return new byte[0];
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;

        /// <summary>
        /// The whole download runs inside this constructor, so it blocks and isDone, progress and
        /// keepWaiting below are fixed; in Unity the constructor returns at once and those
        /// properties track a download still in progress.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            long status;
            string err;
            m_Bytes = Http.Get(url, out status, out err);
            error = err;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(m_Bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(m_Bytes);
        }

        // A PCM 16-bit WAV file gives its samples; anything else gives an empty clip.
        public AudioClip GetAudioClip()
        {
            byte[] b = m_Bytes;
            int channels = 1, rate = 44100, pos = 12;
            float[] data = new float[0];
            // Only the channel count and sample rate are read from the fmt chunk, and the data
            // chunk is decoded as 16-bit samples whatever format the fmt chunk declares, whereas
            // Unity decodes the clip's actual format.
            while (b.Length >= 12 && pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 8 <= b.Length)
                {
                    channels = Math.Max(1, (int)BitConverter.ToInt16(b, body + 2));
                    rate = BitConverter.ToInt32(b, body + 4);
                }
                else if (id == "data")
                {
                    int n = Math.Max(0, Math.Min(size, b.Length - body)) / 2;
                    data = new float[n];
                    for (int i = 0; i < n; i++) data[i] = BitConverter.ToInt16(b, body + i * 2) / 32768f;
                    break;
                }
                if (size < 0) break;
                pos = body + size + (size & 1);
            }
            AudioClip clip = AudioClip.Create(System.IO.Path.GetFileNameWithoutExtension(url), data.Length / channels, channels, rate, false);
            clip.SetData(data, 0);
            return clip;
        }

        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get { return m_Data != null; } }

        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return error != null && responseCode == 0; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "GET");
            r.downloadHandler = new DownloadHandlerBuffer();
            return r;
        }

        /// <summary>
        /// Always performs a GET, whatever method holds, and returns only after the whole response
        /// has been read; in Unity the request uses its method and this call returns at once, with
        /// isDone false until the response arrives.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            long status;
            string err;
            byte[] body = Http.Get(url, out status, out err);
            responseCode = status;
            error = err;
            if (downloadHandler != null) downloadHandler.m_Data = body;
            isDone = true;
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.webRequest = this;
            op.Complete();
            return op;
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Dispose() { }
    }
}
