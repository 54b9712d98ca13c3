/*
 * Derives 16-character keys by MD5-hashing one of two stored secrets and lowercase-hex encoding
 * the hash, then uses the key derived from the first secret to AES-128-ECB encrypt content. The
 * setters replace a stored secret, and because keys are derived on each call, later keys and
 * ciphertexts follow the new secret.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using ObdaVel.Utils.Security;

namespace ObdaVel.Basement.Security
{
    public class TFEncrypt
    {
        private static string PHP_ENCRYPT_KEY = "PHP_ENCRYPT_KEY_PLACEHOLDER";
        private static string PAY_ENCRYPT_KEY = "PAY_ENCRYPT_KEY_PLACEHOLDER";
        /// <summary>
        /// MD5加密，返回32个固定长度的字符串
        /// </summary>
        /// <param name="input"></param>
        public static string MD5Encrypt(string input)
        {
            MD5 md5 = MD5.Create();
			
            byte[] data = Encoding.ASCII.GetBytes(input);
            byte[] hashData = md5.ComputeHash(data);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashData.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte MD5 hash becomes a
                // 32-character string.
                sb.Append(hashData[i].ToString("x2"));
            }
            return sb.ToString();
        }


        public static void SetEncryptKey(string key)
        {
            PHP_ENCRYPT_KEY = key;
        }

        public static void SetPayEncryptKey(string key)
        {
            PAY_ENCRYPT_KEY = key;
        }

        /// <summary>
        /// Substring(0, 16) keeps the first 16 hex characters, which are the first 8 hash bytes.
        /// </summary>
        public static string makeEncryptKey()
        {
            //MD5 方式
            return MD5Encrypt(PHP_ENCRYPT_KEY).Substring(0, 16);
        }

        public static string makePayEncryptKey()
        {
            //MD5 方式
            return MD5Encrypt(PAY_ENCRYPT_KEY).Substring(0, 16);
        }

        /// <summary>
        /// 加密访问 - PHP服务器专用加密
        /// </summary>
        /// <param name="content"></param>
        public static string AES128Encrypt(string content)
        {
			// The key is re-derived on every call rather than cached.
			string key = makeEncryptKey();
			return AES128.Aes128EcbEncrypt(content, key);
        }

    }
}
