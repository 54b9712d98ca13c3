using System;
using System.Security.Cryptography;
using System.Text;

namespace ObdaVel.Utils.Security
{
    /// <summary>
    /// AES-128 in ECB mode with PKCS7 padding; the key is the 16 UTF-8 bytes of the key string,
    /// the cipher text travels as Base64.
    /// </summary>
    public static class AES128
    {
        public static string Aes128EcbEncrypt(string content, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(content);
            using (ICryptoTransform encryptor = _create(key).CreateEncryptor())
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Aes128EcbDecrypt(string content, string key)
        {
            byte[] data = Convert.FromBase64String(content);
            using (ICryptoTransform decryptor = _create(key).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes _create(string key)
        {
            Aes aes = Aes.Create();
            aes.KeySize = 128;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            return aes;
        }
    }
}
