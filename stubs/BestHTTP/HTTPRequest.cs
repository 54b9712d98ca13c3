// Stand-in for BestHTTP's HTTPRequest (the commercial library is not available here): a real request over
// System.Net, sent on a thread of its own, as the library's connections have (a wait for the reply holds up no
// thread of the pool that a server on this machine answers on); its callback is called back on the frame loop, as
// the library does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace BestHTTP
{
    public class HTTPRequest
    {
        public Uri Uri { get; private set; }
        private HTTPMethods MethodType { get; set; }
        public object Tag { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public Exception Exception { get; private set; }

        private readonly Action<HTTPRequest, HTTPResponse> m_callback;
        private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        private HTTPResponse m_response;

        public HTTPRequest(Uri uri, Action<HTTPRequest, HTTPResponse> callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, Action<HTTPRequest, HTTPResponse> callback)
        {
            Uri = uri;
            MethodType = methodType;
            m_callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public void AddHeader(string name, string value)
        {
            // A second call with the same name replaces the earlier value in this stub, whereas
            // BestHTTP's AddHeader keeps both values.
            m_headers[name] = value;
        }

        public HTTPRequest Send()
        {
            HTTPUpdateDelegator.CheckInstance();
            new Thread(_run) { IsBackground = true }.Start();
            return this;
        }

        private void _run()
        {
            try
            {
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(Uri);
                web.Method = MethodType.ToString().ToUpperInvariant();
                // ConnectTimeout, 20 seconds by default as in BestHTTP, limits the whole request
                // here, while the library applies it only to connecting and has a separate Timeout
                // of 60 seconds.
                web.Timeout = (int)ConnectTimeout.TotalMilliseconds;
                foreach (KeyValuePair<string, string> header in m_headers)
                {
                    web.Headers[header.Key] = header.Value;
                }
                if (MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head)
                {
                    byte[] body = RawData ?? new byte[0];
                    web.ContentLength = body.Length;
                    using (Stream stream = web.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                HttpWebResponse webResponse;
                try
                {
                    webResponse = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    webResponse = (HttpWebResponse)ex.Response;
                }
                using (webResponse)
                using (MemoryStream data = new MemoryStream())
                {
                    webResponse.GetResponseStream().CopyTo(data);
                    m_response = new HTTPResponse((int)webResponse.StatusCode, data.ToArray());
                }
            }
            catch (Exception ex)
            {
                Exception = ex;
            }
            HTTPUpdateDelegator.Enqueue(() =>
            {
                if (m_callback != null)
                {
                    m_callback(this, m_response);
                }
            });
        }
    }
}
