/*
 * Keeps two static lookup tables and posts a login request asynchronously. GlobalData maps a local
 * file path to a folder ID and a folder ID to a folder name, and the name lookups chain through
 * both tables. FetionHTTP builds a form body from the phone number and a SHA-1 digest of the
 * password, and stores it in m_reqXML. GetRequestStreamCallback later writes that body on a
 * thread-pool thread and starts the response, which processHttpResponse reads and hands to the
 * success delegate. Each asynchronous stage gets its own 4-second timer that aborts the request,
 * and failures go to the second delegate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Net;
using System.Windows.Forms;

namespace CommonWindow
{
    class GlobalData
    {
        //本地文件的路径与文件所在的文件夹的ID对应表如果本地文件路径相同，则对应相同的文件夹ID
        public static Dictionary<string, string> m_dictionaryPathAndFolderID = new Dictionary<string, string>();
        //文件夹ID与文件夹名称的对应,不同的文件夹ID则被认为是不同的文件夹，即使文件夹名称相同也是如此
        public static Dictionary<string, string> m_dictionaryFolderIDAndName = new Dictionary<string, string>();

        /// <summary>
        /// This inserts or overwrites, so a repeated path keeps only the folder ID given last.
        /// </summary>
        public static void AddPathAndFolderID(string strFilePath,string strFolderID)
        {
            if (!m_dictionaryPathAndFolderID.ContainsKey(strFilePath))
            {
                m_dictionaryPathAndFolderID.Add(strFilePath, strFolderID);
            }
            else
            {
                m_dictionaryPathAndFolderID[strFilePath] = strFolderID;
            }
        }

        /// <summary>
        /// This works the same way as AddPathAndFolderID, so the latest name for an ID wins.
        /// </summary>
        public static void AddFolderIDAndName(string strFolderID, string strfolderName)
        {
            if (m_dictionaryFolderIDAndName.ContainsKey(strFolderID))
            {
                m_dictionaryFolderIDAndName[strFolderID] = strfolderName;
            }
            else
            {
                m_dictionaryFolderIDAndName.Add(strFolderID, strfolderName);
            }
        }

        

        /// <summary>
        /// An unknown path returns null rather than throwing, and callers such as
        /// GetFolderNameByFilePath test for that null.
        /// </summary>
        public static string GetFolderID(string strFilePath)
        {
            if (m_dictionaryPathAndFolderID.ContainsKey(strFilePath))
            {
                return m_dictionaryPathAndFolderID[strFilePath];
            }

            return null;
        }

        /// <summary>
        /// The lookup takes two steps, path to ID and then ID to name, and returns null if either
        /// step misses.
        /// </summary>
        public static string GetFolderNameByFilePath(string strFilePath)
        {
            string strfolderID = GetFolderID(strFilePath);

            if (strfolderID != null)
            {
                return GetFolderNameByFolderID(strfolderID);
            }

            return null;
        }

        public static string GetFolderNameByFolderID(string strFolderID)
        {
            if (m_dictionaryFolderIDAndName.ContainsKey(strFolderID))
            {
                return m_dictionaryFolderIDAndName[strFolderID];
            }

            return null;
        }

        



    }

    class FetionHTTP
    {
        //成功获得服务器返回信息时调用的委托
        Action<string> m_callback;
        //发生错误时调用的委托
        Action<string> m_ctrlcallback;

        //请求部分携带的内容xml部分
        String m_reqXML;

        /// <summary>
        /// m_callback receives the full response text, and m_ctrlcallback receives user-facing
        /// error messages.
        /// </summary>
        public FetionHTTP(Action<string> callback, Action<string> ctrlcallback)
        {
            m_callback = callback;
            m_ctrlcallback = ctrlcallback;
        }

        //通过.net本身的函数获取
        public static String Get_SHA_Method3(String strSource)
        {
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(strSource, "SHA1");
        }

        //通过.Net提供的函数进行获取. 
        public static string Get_SHA_Method1(String strSource)
        {
            SHA1 sha = new SHA1CryptoServiceProvider();
            // Encoding.Default is the system ANSI code page, so non-ASCII input can hash
            // differently here than in CalculateSHA1, which uses UTF-8.
            byte[] shaBytes = sha.ComputeHash(Encoding.Default.GetBytes(strSource));
            string strDes = BitConverter.ToString(shaBytes);
            // BitConverter gives uppercase pairs joined by dashes, such as "A1-B2-...", so
            // dropping the dashes leaves 40 hex characters.
            strDes = strDes.Replace("-", "");

            return strDes;
        }

        // 计算字符串的SHA1值
        public static String CalculateSHA1(String text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
            // The 20-byte hash becomes 40 uppercase hex characters with no separators.
            return BitConverter.ToString(cryptoTransformSHA1.ComputeHash(buffer)).Replace("-", "");
        } // CalculateSHA1


        //处理超时的函数
        private static void TimeoutCallback(object state, bool timedOut)
        {
            // This acts only when the 4-second wait expired. If the operation finished first,
            // timedOut is false and the request is left alone. Abort makes the pending End call
            // throw, so processHttpResponse reports the timeout.
            if (timedOut) {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null) {
                    request.Abort();
                }
            }
        }

        //发送登录请求，phone为飞信账户，password为飞信密码
        public bool sendHTTPRequest(string url, string phone,string password)
        {
            try
            {
                // The url argument is replaced, so every call posts to this fixed endpoint.
                url = "https://uid.fetion.com.cn/ssiportal/caiyun-SignInHttpHandler.aspx";
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create
                (url);
                webRequest.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
                webRequest.Method = "POST";
               
                // The password is sent only as the SHA-1 of a fixed prefix joined to it.
                string digest = "fetion.com.cn:" + password;
                digest = CalculateSHA1(digest);
                // The body is kept in a field because GetRequestStreamCallback writes it later on
                // another thread, so it must be set before BeginGetRequestStream.
                m_reqXML =
                "mobileno=" + phone + "&domains=caiyun.10086.cn&v4digest-type=1&v4digest=" +
                digest + "&pid=&pic=&algorithm=picc-Login";
                
                //ASYNCHRONOUS CALL:


                IAsyncResult r = webRequest.BeginGetRequestStream
                (new AsyncCallback(GetRequestStreamCallback), webRequest);


                // The wait is on the async result's handle, with a 4000 ms timeout and
                // executeOnlyOnce set to true, and it passes the request to TimeoutCallback.
                ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle,
                                                           TimeoutCallback,
                                                           webRequest,
                                                           4000,
                                                           true);
                //服务器一直不返回就当超时计，时间设置为4秒钟
               
            }
            catch(Exception e)
            {
                // The method returns true on both paths, so the caller learns of a failure only
                // through m_ctrlcallback.
                m_ctrlcallback.Invoke("请检查网络是否正常");
                return true;
            }
            return true;
        }

        //获取流
        private void GetRequestStreamCallback(IAsyncResult
                                              asynchronousResult)
        {
            try
            {
                // State of request is asynchronous.
                HttpWebRequest webRequest =
                    (HttpWebRequest)asynchronousResult.AsyncState;
                if (webRequest == null)
                    return;

                // The stream must be written and closed before BeginGetResponse, because the
                // response can't be requested until the body is fully sent.
                Stream postStream =
                    webRequest.EndGetRequestStream(asynchronousResult);

                // Convert the string into an array of bytes.
                byte[] byteArray =
                    Encoding.UTF8.GetBytes(m_reqXML);

                // Write to the request stream.
                postStream.Write(byteArray, 0, byteArray.Length);
                postStream.Close();

                // Start the asynchronous operation to get the response
                IAsyncResult r =
                    webRequest.BeginGetResponse
                    (new AsyncCallback(processHttpResponse), webRequest);


                // A second timer covers the wait for the response, since the first one only
                // guarded getting the stream.
                ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle,
                                                  TimeoutCallback,
                                                  webRequest,
                                                  4000,
                                                  true);
                //服务器一直不返回就当超时计，时间设置为4秒钟
            }
            catch(Exception e)
            {
                // Any error while writing the body or starting the response is reported as a
                // generic network message.
                m_ctrlcallback.Invoke("请检查网络是否正常");
            }
        }

        //取得反馈信息
        private void processHttpResponse(IAsyncResult
                                         asynchronousResult)
        {
            try
            {
                string strResultDataToShow = "";
                HttpWebRequest webRequest =
                    (HttpWebRequest)asynchronousResult.AsyncState;

                //Get the Response:
                HttpWebResponse response = (HttpWebResponse)
                    webRequest.EndGetResponse(asynchronousResult);

                Stream streamResponse = response.GetResponseStream();

                StreamReader streamReader = new StreamReader(streamResponse, Encoding.UTF8);
                Char[] readBuffer = new Char[256];
                // The response is read in 256-char chunks until Read returns 0. A 600-char reply,
                // for example, arrives as 256, 256 and 88.
                int count = streamReader.Read(readBuffer, 0, 256);

                while (count > 0)
                {
                    String outputData = new String(readBuffer, 0, count);
                    strResultDataToShow += outputData;
                    count = streamReader.Read(readBuffer, 0, 256);
                }

                // The delegate runs on the thread that completed the response, not on the UI
                // thread, and before the streams are closed.
                m_callback.Invoke(strResultDataToShow);


                streamReader.Close();
                streamResponse.Close();
            }
            catch(Exception e)
            {
                // A 502 status or the aborted-request message, which timeouts produce through
                // Abort, maps to a generic network message. Any other message passes through
                // unchanged.
                if(e.Message.Contains("502") || e.Message.Contains("请求被中止"))
                    m_ctrlcallback.Invoke("网络连接出现异常");
                else
                    m_ctrlcallback.Invoke(e.Message);
            }
        }

        
    }
}
