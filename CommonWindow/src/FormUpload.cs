/*
 * Uploads a local file to a URL in a POST request while a small dialog shows progress and the
 * outcome. The Load handler copies the file to a hidden sibling ending in ".cy.tmp", sets the
 * headers and starts the request asynchronously. GetRequestStreamCallback then streams that copy
 * in chunks on a worker thread, and GetResponseCallback reads the reply, from which
 * parseResponseCallback decides success by its resultCode. UI changes go through Invoke, and
 * m_percent, m_error and m_cancel are shared between the threads. Closing the form sets m_cancel,
 * which stops the write loop and keeps any later result from being shown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Xml;

namespace CommonWindow
{
    /*
     * 保存文件Dialog
     */
    public partial class FormUpload : Form
    {
        /// <summary>
        /// The file is never uploaded from this path directly; it only names the file to copy and
        /// the base of the hidden ".cy.tmp" copy that is actually sent.
        /// </summary>
        private string m_filePath;
        private string m_fileName;
        /// <summary>
        /// Target of the POST request built in FormUpload_Load.
        /// </summary>
        private string m_fileURL;
        private string m_fileUploadTaskId;
        /// <summary>
        /// Set by FormClosing on the UI thread and read by the worker callbacks, both after each
        /// chunk and before any result is shown.
        /// </summary>
        private bool m_cancel;
        /// <summary>
        /// Written by the upload thread and read by setProgressPercent on the UI thread, which
        /// shows it on the progress bar.
        /// </summary>
        private int m_percent;

        /// <summary>
        /// Holds the message that setFailedDes or setSucceedDes shows, so it carries the success
        /// text too.
        /// </summary>
        private string m_error = "";

        /*
         * 构造方法
         */
        public FormUpload(string filePath, string fileName, string fileURL, string fileUploadTaskId)
        {
            InitializeComponent();
            description.Text = "";

            m_filePath = filePath;
            m_fileName = fileName;
            m_fileURL = fileURL;
            m_fileUploadTaskId = fileUploadTaskId;

            // The window title gets the file name so the user can see which file is being saved.
            this.Text = "欢迎使用彩云-保存：" + m_fileName;
            // Any close, including the designer's Cancel button, raises this handler, which sets
            // the cancel flag.
            this.FormClosing += new FormClosingEventHandler(FormUpload_FormClosing);
        }

  
        /*
         * 窗口关闭时
         */
        private void FormUpload_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_cancel = true;
        }

        /*
         * 窗口打开时
         */
        private void FormUpload_Load(object sender, EventArgs e)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_fileURL);
                // Sends the body without waiting for an interim 100 Continue reply.
                request.ServicePoint.Expect100Continue = false;
                request.Headers.Add("Authorization", CommonEncode.getAuthorizationFor2Phrase());
                request.Headers.Add("x-galvorio-channelSrc", "YOUR_CHANNEL_ID");

                FileInfo fileInfo = new FileInfo(m_filePath);
                // A leftover hidden copy from an earlier run is removed first, because copying
                // over a hidden file can fail.
                File.Delete(m_filePath + ".cy.tmp");
                fileInfo.CopyTo(m_filePath + ".cy.tmp", true);
                File.SetAttributes(m_filePath + ".cy.tmp", FileAttributes.Hidden);

                //设置文件类型和名字 如果文件名中有中文，将中文名从utf-8解析改为ISO-8859-1编码
                Encoding UTF8 = Encoding.GetEncoding("UTF-8");//创建编码格式
                // Each UTF-8 byte of the name becomes one ISO-8859-1 character in the range 0–255,
                // so the header value carries the name's exact bytes.
                Byte[] encodedBytes = UTF8.GetBytes(m_fileName);
                string name = Encoding.GetEncoding("ISO-8859-1").GetString(encodedBytes);

                string strContentType = CommonEncode.MIMEAssistant.getMIMEType(m_filePath) + ";name=" + name;
                request.ContentType = strContentType;

                // The range is inclusive: a 10-byte file gives bytes 0–9, while an empty file
                // falls back to 0–0.
                if (fileInfo.Length > 0)
                {
                    request.AddRange(0L, fileInfo.Length - 1);
                }
                else
                {
                    request.AddRange(0, 0);
                }

                request.Headers.Add("contentSize", fileInfo.Length.ToString());
                // With the length known the body goes out as it is written, so the progress
                // follows what is sent and the file is not held in memory.
                request.ContentLength = fileInfo.Length;
                request.AllowWriteStreamBuffering = false;
                request.Headers.Add("UploadtaskID", m_fileUploadTaskId);
                request.Method = "POST";

                // The rest runs on a thread-pool thread in GetRequestStreamCallback; Load returns
                // at once, so the dialog stays responsive.
                request.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), request);
            }
            catch (Exception)
            {
                // Load runs on the UI thread, so the failure text is set directly without Invoke.
                m_error = "保存失败";
                setFailedDes();
            }
        }

        /**
         * 设置进度
         */
        private void setProgressPercent()
        {
            // Reaching 100% only means all bytes were written; it shows 99 and a waiting note
            // until setSucceedDes shows 100 after the server answers.
            if(100==m_percent)
            {
                m_percent = 99;
                description.ForeColor = System.Drawing.Color.FromName("Green");
                description.Text = "等待服务器保存……"; 
            }
            uploadprogressbar.Value = m_percent;
            uploadpercent.Text = m_percent.ToString() + "%";
        }

        /*
         * 设置失败描述
         */
        private void setFailedDes()
        {
            description.ForeColor = System.Drawing.Color.FromName("Red");
            description.Text = m_error;
            button1.Text = "关闭";
        }

        /*
        * 设置成功描述
        */
        private void setSucceedDes()
        {
            // Here m_error holds the success message passed to showFailedOrSucceedDes.
            description.ForeColor = System.Drawing.Color.FromName("Green");
            description.Text = m_error;
            this.uploadprogressbar.Value = 100;
            this.uploadpercent.Text = "100%";
            button1.Text = "关闭";
            // Setting DialogResult on a form shown with ShowDialog closes it and hands OK to the
            // caller.
            this.DialogResult = DialogResult.OK;
        }

        /**
         * 显示失败描述
         * @param des
         */
        private void showFailedOrSucceedDes(string des, string type)
        {
            // The message is stored before the cancel check, so it is kept even when nothing is
            // shown.
            m_error = des;
            
            // After the form starts closing, no UI update is attempted.
            if (m_cancel)
            {
                return;
            }

            if (type.Equals("succeed"))
            {
                // Invoke waits for the UI thread, so the worker thread blocks until the label is
                // updated.
                this.Invoke(new Action(this.setSucceedDes));
            }
            else
            {
                this.Invoke(new Action(this.setFailedDes));
            }
        }

        /*
         *分段上传http实体回调
         */
        private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)asynchronousResult.AsyncState;
                if (null == webrequest)
                {
                    return;
                }

                // End the operation
                Stream postStream = webrequest.EndGetRequestStream(asynchronousResult);

                using (Stream fs = File.OpenRead(m_filePath + ".cy.tmp"))
                {
                    // Chunks are 262 KB (268,288 bytes); for a 1,000,000-byte file the first chunk
                    // gives 268,288 / 1,000,000 × 100 = 26%.
                    Byte[] buffer = new Byte[262 * 1024];
                    int bytesRead = 0;
                    Int64 tempTotalBytesRead = 0;//已上传字节数 	
                    // An empty file skips the loop, so no division by a zero length happens and
                    // the progress jumps straight to 100.
                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        postStream.Write(buffer, 0, bytesRead);
                        tempTotalBytesRead += bytesRead;

                        //更新进度条
                        m_percent = (int)(((double)tempTotalBytesRead / (double)fs.Length) * 100);

                        // Always true on this callback thread; the direct call covers being
                        // invoked on the UI thread.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(setProgressPercent));
                        }
                        else
                        {
                            setProgressPercent();
                        }

                        // Cancel is checked only after a whole chunk is written. Returning here
                        // skips BeginGetResponse, so no result is shown; the hidden copy goes.
                        if (m_cancel)
                        {
                            postStream.Close();
                            fs.Close();
                            File.Delete(m_filePath + ".cy.tmp");
                            return;
                        }
                    }

                    fs.Close();
                    File.Delete(m_filePath + ".cy.tmp");

                    postStream.Close();

                    //更新进度条
                    m_percent = 100;
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(setProgressPercent));
                    }
                    else
                    {
                        setProgressPercent();
                    }
                }

                //开始获取返回值
                webrequest.BeginGetResponse(new AsyncCallback(GetResponseCallback), webrequest);
            }
            catch (Exception)
            {
                try
                {
                    // Removes the hidden copy on any error; if reporting the error then throws as
                    // well, a message box shows that second error.
                    File.Delete(m_filePath + ".cy.tmp");
                    showFailedOrSucceedDes("保存失败", "failed");
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(ex1.Message);
                }
            }
        }

        /*
         * 解析上传文件返回值
         */
        private void parseResponseCallback(string strResponseXML)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the reply.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strResponseXML);
               
                XmlNodeList nodesResult = xmlDoc.DocumentElement.GetElementsByTagName("resultCode");
                // If there is no resultCode element, Item(0) is null, the access throws, and the
                // catch reports a generic failure.
                string resultCode = nodesResult.Item(0).InnerText;
                // Only the exact text "0" counts as success; any other code, such as "5", is shown
                // in the failure message.
                if (resultCode.Equals("0"))
                {
                    showFailedOrSucceedDes("保存成功！", "succeed");
                }
                else
                {
                    showFailedOrSucceedDes("保存失败！错误代码：" + resultCode, "failed");
                }
                
            }
            catch (Exception)
            {
                try
                {
                    showFailedOrSucceedDes("保存失败", "failed");
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(ex1.Message);
                }
            }
        }

        /*
        * 分段上传Http返回对象回调方法
        * */
        private void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)asynchronousResult.AsyncState;
                // A non-success HTTP status makes EndGetResponse throw a WebException, which ends
                // in the generic failure branch.
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)webrequest.EndGetResponse(asynchronousResult))
                {
                    Stream streamResponse = httpWebResponse.GetResponseStream();
                    StreamReader streamRead = new StreamReader(streamResponse);//创建读取流
                    string responseXML = streamRead.ReadToEnd();
                    // The result is parsed and shown before the streams are closed, while this
                    // worker thread blocks in Invoke.
                    parseResponseCallback(responseXML);


                    streamResponse.Close();
                    streamRead.Close();
                    httpWebResponse.Close();
                }
            }
            catch (Exception)
            {
                try
                {
                    showFailedOrSucceedDes("保存失败", "failed");
                }
                catch (Exception ex1)
                {
                    MessageBox.Show(ex1.Message);
                }
            }
        }

        /*
         * 进度条点击处理
         */
        private void uploadprogressbar_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The button's closing effect comes from its designer-set DialogResult of Cancel, which
        /// closes the dialog and so raises FormClosing.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
        }
    }
}
