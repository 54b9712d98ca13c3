// Stand-in for the engine's web transport (engine not available here): one real GET over System.Net for WWW and
// UnityWebRequest; a file:// URL or a rooted path reads the local file.
using System;
using System.IO;
using System.Net;

namespace UnityEngine.Networking
{
    internal sealed class WebFetch
    {
        public byte[] Data = new byte[0];
        public string Error;
        public long Code;

        // Blocking; called on a worker thread. timeoutMs 0 waits without limit.
        public static WebFetch Get(string url, int timeoutMs)
        {
            var r = new WebFetch();
            try
            {
                string path = LocalPath(url);
                if (path != null)
                {
                    if (!File.Exists(path)) { r.Error = "Cannot open file: " + path; return r; }
                    r.Data = File.ReadAllBytes(path);
                    r.Code = 200;
                    return r;
                }
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                req.Timeout = timeoutMs > 0 ? timeoutMs : System.Threading.Timeout.Infinite;
                req.ReadWriteTimeout = req.Timeout;
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse er) { resp = er; }
                using (resp)
                {
                    r.Code = (long)resp.StatusCode;
                    r.Data = ReadAll(resp.GetResponseStream());
                    if (r.Code >= 400) r.Error = "HTTP/1.1 " + r.Code + " " + resp.StatusDescription;
                }
            }
            catch (WebException we)
            {
                r.Error = we.Status == WebExceptionStatus.Timeout ? "Request timeout"
                        : we.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host"
                        : we.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host"
                        : we.Message;
            }
            catch (Exception e) { r.Error = e.Message; }
            return r;
        }

        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentException("URL is empty");
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                return p.Length > 1 && p[1] == ':' ? p : "/" + p;
            }
            if (url.IndexOf("://", StringComparison.Ordinal) < 0 && Path.IsPathRooted(url)) return url;
            return null;
        }

        static byte[] ReadAll(Stream s)
        {
            using (s)
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
