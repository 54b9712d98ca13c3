/*
 * Scrambles and restores byte ranges reversibly. SimpleEncrypt swaps the range's leading and
 * trailing blocks and rotates its outer bytes left by two bits. SimpleDecrypt swaps the blocks
 * back and rotates those bytes, now moved, right again.
 */
using System;
using System.Net.Security;

namespace ObdaVel.Network.Security
{
    public class NetworkSecurity
    {
        public static string GG_CLIENT_ID = "YOUR_CLIENT_ID";

        public NetworkSecurity()
        {

        }

        /// <summary>
        /// Rotates the byte left by two bits, turning 0xC1 into 0x07; _simpleDecShift rotates right
        /// and turns 0x07 back into 0xC1.
        /// </summary>
        static byte _simpleEncShift(byte srcByte)
        {
            return (byte)(((srcByte << 2) & 0xFC) | ((srcByte >> 6) & 0x03));
        }

        static byte _simpleDecShift(byte srcByte)
        {
            return (byte)((srcByte >> 2) & 0x3F | (srcByte << 6) & 0xC0);
        }

        // 简单加密
        public static byte[] SimpleEncrypt(byte[] contentBytes, int offset, int count, int cmdType)
        {
            // A count of zero or less returns the caller's array itself, not a copy.
            if (count <= 0) return contentBytes;

            var newBytes = new byte[count];
            // The first and last four bytes trade places while the middle stays put: b0..b9 become
            // b6 b7 b8 b9 b4 b5 b0 b1 b2 b3, then b6 and b3 are rotated.
            if (count >= 8)
            {
                Array.Copy(contentBytes, offset + count - 4, newBytes, 0, 4);
                Array.Copy(contentBytes, offset + 4, newBytes, 4, count - 8);
                Array.Copy(contentBytes, offset, newBytes, count - 4, 4);
                newBytes[0] = _simpleEncShift(newBytes[0]);
                newBytes[count - 1] = _simpleEncShift(newBytes[count - 1]);
            }
            else if (count >= 4)
            {
                Array.Copy(contentBytes, offset + count - 2, newBytes, 0, 2);
                Array.Copy(contentBytes, offset + 2, newBytes, 2, count - 4);
                Array.Copy(contentBytes, offset, newBytes, count - 2, 2);
                newBytes[0] = _simpleEncShift(newBytes[0]);
                newBytes[count - 1] = _simpleEncShift(newBytes[count - 1]);
            }
            else
            {
                Array.Copy(contentBytes, offset, newBytes, 0, count);
            }

            return newBytes;
        }

        // 简单解密
        public static byte[] SimpleDecrypt(byte[] contentBytes, int offset, int count)
        {
            if (count <= 0) return contentBytes;

            var newBytes = new byte[count];
            if (count >= 8)
            {
                Array.Copy(contentBytes, offset + count - 4, newBytes, 0, 4);
                Array.Copy(contentBytes, offset + 4, newBytes, 4, count - 8);
                Array.Copy(contentBytes, offset, newBytes, count - 4, 4);
                // Swapping again moves the rotated bytes to positions count-4 and 3, so those are
                // the ones rotated back.
                newBytes[3] = _simpleDecShift(newBytes[3]);
                newBytes[count - 4] = _simpleDecShift(newBytes[count - 4]);
            }
            else if (count >= 4)
            {
                Array.Copy(contentBytes, offset + count - 2, newBytes, 0, 2);
                Array.Copy(contentBytes, offset + 2, newBytes, 2, count - 4);
                Array.Copy(contentBytes, offset, newBytes, count - 2, 2);
                newBytes[1] = _simpleDecShift(newBytes[1]);
                newBytes[count - 2] = _simpleDecShift(newBytes[count - 2]);
            }
            else
            {
                Array.Copy(contentBytes, offset, newBytes, 0, count);
            }

            return newBytes;
        }
    }
}
