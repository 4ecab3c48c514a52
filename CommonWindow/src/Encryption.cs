/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns 32 lowercase hex characters, the same
 * format as CommonEncode.getMD5Hash.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonWindow
{
    class Encryption
    {
        /// <summary>
        /// 文本（UTF-8）的 MD5，小写十六进制
        /// </summary>
        public static string GetMD5(string text)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }
    }
}
