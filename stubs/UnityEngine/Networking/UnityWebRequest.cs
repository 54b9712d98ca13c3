// Stand-in for UnityEngine.Networking (engine not available here): UnityWebRequest doing a real GET over System.Net on a
// worker thread; Send's operation completes on the frame loop when the response is in; textures are decoded from the body.
using System;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public void Dispose() { m_Data = null; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;

        // The body decoded as a PNG or JPEG image; null when the request failed or the body is no image.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var h = www.m_Handler as DownloadHandlerTexture;
            if (h == null || h.m_Data == null || !www.isDone || www.error != null) return null;
            if (h.m_Texture == null)
            {
                var tex = Texture2D.FromBytes(h.m_Data);
                if (tex.width > 0) h.m_Texture = tex;
            }
            return h.m_Texture;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string m_Url;
        internal DownloadHandler m_Handler;
        bool m_Sent;

        UnityWebRequest(string url, DownloadHandler handler) { m_Url = url; m_Handler = handler; }

        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, new DownloadHandlerTexture()); }

        // Seconds; 0 waits without limit.
        public int timeout { get; set; }
        public string error { get; private set; }
        internal bool isDone { get; private set; }

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its data cannot be altered");
            m_Sent = true;
            StandInTicker.Ensure();
            int ms = timeout > 0 ? timeout * 1000 : 0;
            string url = m_Url;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var r = WebFetch.Get(url, ms);
                StandInTicker.Post(() =>
                {
                    if (m_Handler != null) m_Handler.m_Data = r.Data;
                    error = r.Error;
                    isDone = true;
                    op.Complete();
                });
            });
            return op;
        }

        public void Dispose()
        {
            if (m_Handler != null) m_Handler.Dispose();
            m_Handler = null;
        }
    }
}
