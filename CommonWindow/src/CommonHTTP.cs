/*
 * Posts an XML body asynchronously in three chained steps: sendHTTPRequest starts the request
 * stream, GetRequestStreamCallback writes the body and starts the response, and
 * processHttpResponse reads the reply as UTF-8 and passes it to m_callback. Each asynchronous step
 * gets its own 4000 ms thread-pool wait, which aborts the request if the step has not finished.
 * Failures reach m_ctrlcallback as a message string. Both callbacks run on the thread that
 * completes the operation, so callers must marshal to their UI themselves. The body waits in
 * m_reqXML between the first two steps.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Threading;

namespace CommonWindow
{
    class CommonHTTP
    {
        /// <summary>
        /// Receives the full response text on success.
        /// </summary>
        private Action<string> m_callback;
        /// <summary>
        /// Receives a user-facing error message from any of the three steps.
        /// </summary>
        private Action<string> m_ctrlcallback;
        private string m_reqXML;

        public CommonHTTP(Action<string> callback, Action<string> ctrlcallback)
        {
            m_callback = callback;
            m_ctrlcallback = ctrlcallback;
        }

        /// <summary>
        /// Runs once per registered wait. It aborts only when the wait timed out, and the abort
        /// makes the pending End call throw inside the step's callback, where the failure is
        /// reported.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    request.Abort();
                }
            }
        }
        public bool sendHTTPRequest(string url, string postXML, bool needAuth)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                if (needAuth)
                {
                    // The Authorization and channel headers are added only when needAuth is true.
                    request.Headers["Authorization"] = CommonEncode.getAuthorization() ;
                    request.Headers["x-huawei-channelSrc"] = "10000029";
                }
                request.ContentType = "text/xml;charset=utf-8";
                request.Method = "POST";
                m_reqXML = postXML;
                IAsyncResult result = request.BeginGetRequestStream(GetRequestStreamCallback, request);
                // The final true makes the wait fire once. The same wait pattern is repeated for
                // the response step.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, TimeoutCallback, request, 4000, true);
            }
            catch(Exception)
            {
                m_ctrlcallback.Invoke("请检查网络是否正常");
                return false;
            }
            // True only means the request was started; the real outcome comes later through one of
            // the two callbacks.
            return true;
        }

        private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;

                if (webRequest != null)
                {
                    using (Stream stm = webRequest.EndGetRequestStream(asynchronousResult))
                    {
                        // Encoded as UTF-8 to match the charset declared in ContentType.
                        byte[] buffer = Encoding.UTF8.GetBytes(m_reqXML);
                        stm.Write(buffer, 0, buffer.Length);
                        stm.Close();
                    }

                    // The response is requested only after the whole body has been written and the
                    // stream closed.
                    IAsyncResult result = webRequest.BeginGetResponse(new AsyncCallback(processHttpResponse), webRequest);
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, TimeoutCallback, webRequest, 4000, true);
                }
            }
            catch(Exception)
            {
                m_ctrlcallback.Invoke("请检查网络是否正常");
            }
        }

        private void processHttpResponse(IAsyncResult asynchronousResult)
        {   
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;

                using (HttpWebResponse myHttpWebResponse = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult))
                {
                    //post 结果
                    Stream streamResponse = myHttpWebResponse.GetResponseStream();
                    StreamReader streamRead = new StreamReader(streamResponse, Encoding.UTF8);
                    string strRecvXML = streamRead.ReadToEnd();

                    m_callback.Invoke(strRecvXML);

                    streamRead.Close();
                    streamResponse.Close();
                }
            }
            catch (Exception e)
            {
                // Matches on the exception message text, so a 502 status or a request aborted by
                // TimeoutCallback both show the generic network message; any other error shows its
                // own message.
                if (e.Message.Contains("502") || e.Message.Contains("请求被中止"))
                {
                    m_ctrlcallback.Invoke("网络连接出现异常");
                }
                else
                {
                    m_ctrlcallback.Invoke(e.Message);
                }
            
            }
        
        }
    }
}
