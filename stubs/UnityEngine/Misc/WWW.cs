// Stand-in for UnityEngine.WWW (engine not available here): a real GET over System.Net started at construction on a worker
// thread; isDone turns true when the body is in (busy-waiting on it works), and a coroutine can yield on it.
using System;
using System.Collections;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        volatile WebFetch m_Result;
        Texture2D m_Texture;

        public WWW(string url)
        {
            ThreadPool.QueueUserWorkItem(_ => m_Result = WebFetch.Get(url, 0));
        }

        public bool isDone { get { return m_Result != null; } }
        public string error { get { return m_Result == null ? null : m_Result.Error; } }
        public byte[] bytes { get { return m_Result == null ? new byte[0] : m_Result.Data; } }

        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // A new texture from the body (PNG or JPEG); an undecodable body gives the engine's 8x8 "?" stand-in size.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && isDone)
                {
                    var tex = Texture2D.FromBytes(bytes);
                    if (tex.width == 0) { tex.width = 8; tex.height = 8; }
                    m_Texture = tex;
                }
                return m_Texture;
            }
        }

        public void Dispose() { m_Texture = null; }

        // Yielded in a coroutine, it waits until the request is done.
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !isDone; }
        void IEnumerator.Reset() { }
    }
}
