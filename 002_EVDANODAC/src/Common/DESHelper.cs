/*
 * Decrypts connection strings stored as Base64 DES ciphertext under this library's fixed key and
 * IV, returning the result as UTF-8 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EVDANO.Common.Crypto
{
    /// <summary>
    /// 连接字符串的DES解密
    /// </summary>
    internal class DESHelper
    {
        /// <summary>
        /// 本库加密连接字符串所用的密钥和初始向量
        /// </summary>
        internal static readonly byte[] Key = Encoding.ASCII.GetBytes("EVDANODC");
        internal static readonly byte[] IV = Encoding.ASCII.GetBytes("EVDANOIV");

        /// <summary>
        /// 解密以本库密钥加密的Base64连接字符串；不是这种密文的文本原样返回
        /// </summary>
        public static string DecryptConnectionion(string text)
        {
            try
            {
                // Text that is not Base64 fails here and comes back unchanged, so plain connection
                // strings pass straight through.
                byte[] data = Convert.FromBase64String(text);
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                using (ICryptoTransform decryptor = des.CreateDecryptor(Key, IV))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (FormatException)
            {
                return text;
            }
            catch (CryptographicException)
            {
                // Base64 text that does not decrypt with valid padding under this key is also
                // returned as given.
                return text;
            }
        }
    }
}
