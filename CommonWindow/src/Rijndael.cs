/*
 * Decrypts a Base64 string to UTF-8 text with one TransformFinalBlock call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonWindow
{
    class Rijndael
    {
        /// <summary>
        /// 解密登录应答：Base64 密文，AES-128 CBC，PKCS7，密钥与 IV 均为 16 位密钥串的 ASCII 字节
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            // The same bytes serve as key and IV, and with the default 128-bit block the IV must
            // be 16 bytes, so only a 16-character key is accepted.
            byte[] keyBytes = Encoding.ASCII.GetBytes(key);
            byte[] cipher = Convert.FromBase64String(cipherText);
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                ICryptoTransform decryptor = aes.CreateDecryptor(keyBytes, keyBytes);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
