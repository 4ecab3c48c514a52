/*
 * Builds the values that requests and uploads need: a Basic authorization header made from the
 * stored user and token, two fixed request fields, the MD5 of a file's contents as hex, and a MIME
 * type looked up from a file's extension. The credentials are read from the user file on every
 * call rather than cached, so a new login is picked up at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CommonWindow.XMLData;

namespace CommonWindow
{
    static class CommonEncode
    {
        /// <summary>
        /// 鉴权头："Basic " + Base64(UTF-8 的 用户名:token)，取自当前登录用户
        /// </summary>
        public static string getAuthorization()
        {
            UserInfo userinfo = UserInfoTools.readFile();
            // Joins user and token with a colon before encoding; for user "a" and token "b" the
            // bytes of "a:b" encode to "YTpi", giving "Basic YTpi".
            byte[] buffer = Encoding.UTF8.GetBytes(userinfo.info.user + ":" + userinfo.info.token);
            return "Basic " + Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// 上传第二阶段（重定向地址）的鉴权头，与 getAuthorization 相同
        /// </summary>
        public static string getAuthorizationFor2Phrase()
        {
            return getAuthorization();
        }

        public static string getClientType()
        {
            return "1";
        }

        public static string getCPID()
        {
            return "1";
        }

        /// <summary>
        /// 文件内容的 MD5，小写十六进制
        /// </summary>
        public static string getMD5Hash(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                byte[] hash = MD5.Create().ComputeHash(stream);
                // BitConverter yields uppercase pairs joined by dashes, such as "9E-10-7D";
                // dropping the dashes and lowercasing gives the 32-character lowercase form.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        public static class MIMEAssistant
        {
            private static Dictionary<string, string> m_mimeTypes = new Dictionary<string, string>()
            {
                { ".doc", "application/msword" },
                { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
                { ".xls", "application/vnd.ms-excel" },
                { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
                { ".ppt", "application/vnd.ms-powerpoint" },
                { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
                { ".pdf", "application/pdf" },
                { ".txt", "text/plain" }
            };

            /// <summary>
            /// 按扩展名取 MIME 类型，未知扩展名为 application/octet-stream
            /// </summary>
            public static string getMIMEType(string filePath)
            {
                // GetExtension keeps the leading dot, and lowercasing lets ".PDF" match ".pdf"; a
                // name with no extension gives an empty string, which is not in the table and
                // falls through to application/octet-stream.
                string ext = Path.GetExtension(filePath).ToLower();
                if (m_mimeTypes.ContainsKey(ext))
                {
                    return m_mimeTypes[ext];
                }
                return "application/octet-stream";
            }
        }
    }
}
