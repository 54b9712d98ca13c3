/*
 * Splits a "host:port" string into host text and a 16-bit port.
 */
using System;

namespace ObdaVel.Network
{
    public class NetworkUtils
    {
        public NetworkUtils()
        {

        }

        /// <summary>
        /// Only the first two colon-separated parts are read, so "srv:80:x" gives "srv" and 80; on
        /// a bad port, false returns with host still set.
        /// </summary>
        public static bool ParseHost(string hostStr, out string host, out ushort port)
        {
            host = string.Empty;
            port = 0;

            if (string.IsNullOrEmpty(hostStr)) return false;

            string[] temp = hostStr.Split(new char[] { ':' });
            if (temp.Length < 2) return false;

            host = temp[0];
            if (!ushort.TryParse(temp[1], out port))
            {
                port = 0;
                return false;
            }

            return true;
        }
    }
}
