using System.Net;

namespace ObdaVel.Utils
{
    /// <summary>
    /// URL encoding of the request parameter and decoding of the server's reply.
    /// </summary>
    public static class UrlString
    {
        public static string UrlEncode(string str)
        {
            return WebUtility.UrlEncode(str);
        }

        public static string UrlDecode(string str)
        {
            return WebUtility.UrlDecode(str);
        }
    }
}
