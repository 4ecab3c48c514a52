/*
 * Download dialog that starts an HTTP GET of m_fileURL when it loads and streams the body into a
 * fixed folder under the temp directory, using the file's own name. The transfer runs on the
 * asynchronous callback thread, and every change to the progress bar, the messages or DialogResult
 * goes back to the UI thread through Invoke. Closing the dialog sets m_cancel, which stops the
 * copy loop, deletes the partial file and suppresses any later UI update. On success the local
 * path is mapped to the cloud folder ID in GlobalData, the folder ID to its name, and
 * m_tmpFilePath is set.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;

namespace CommonWindow
{
    /*
     * 下载文件Dialog
     */
    public partial class FormDownload : Form
    {
        private string m_fileName;
        private string m_fileURL;
        private string m_folderName;
        private string m_folderID;
        /// <summary>
        /// Written on the UI thread by FormClosing and read by the download thread between chunks.
        /// </summary>
        private bool m_cancel;
        /// <summary>
        /// Set by the download thread just before each Invoke of setProgressPercent, which reads
        /// it.
        /// </summary>
        private int m_percent;

        /// <summary>
        /// Message shown by both setFailedDes and setSucceedDes; showFailedOrSucceedDes sets it
        /// before invoking either.
        /// </summary>
        private string m_error = "";

        /// <summary>
        /// Stays null unless the download completes without cancellation.
        /// </summary>
        public string m_tmpFilePath;//下载后的本地文件

        /*
         * 构造方法
         */
        public FormDownload(string fileName, string fileURL, string folderName, string folderID)
        {
            InitializeComponent();
            description.Text = "";

            m_fileName = fileName;
            m_fileURL = fileURL;
            m_folderName = folderName;
            m_folderID = folderID;

            this.Text = "欢迎使用云盘-下载：" + m_fileName;
            // The designer wires button1 as CancelButton with DialogResult Cancel, so the button,
            // Esc and the window's close box all end up here and set m_cancel.
            this.FormClosing += new FormClosingEventHandler(FormDownload_FormClosing);
        }

        /*
         * 窗口关闭时
         */
        private void FormDownload_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_cancel = true;
        }

        /*
         * 窗口打开时
         */
        private void FormDownload_Load(object sender, EventArgs e)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_fileURL);
                request.Method = "GET";
                // No timeout is set, and the response is handled by GetResponseCallback on a
                // thread-pool thread.
                request.BeginGetResponse(new AsyncCallback(GetResponseCallback), request);
            }
            catch (Exception)
            {
                // Only synchronous failures from Create or BeginGetResponse land here; this runs
                // on the UI thread, so setFailedDes is called directly.
                m_error = "下载失败";
                setFailedDes();
            }
        }

        /**
         * 设置进度
         */
        private void setProgressPercent()
        {
            downloadprogressbar.Value = m_percent;
            downloadpercent.Text = m_percent.ToString() + "%";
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
            description.ForeColor = System.Drawing.Color.FromName("Green");
            description.Text = m_error;
            this.downloadprogressbar.Value = 100;
            this.downloadpercent.Text = "100%";
            button1.Text = "关闭";
            // When the dialog is shown with ShowDialog, setting DialogResult closes it with OK.
            this.DialogResult = DialogResult.OK;
        }

        /**
         * 显示失败或成功描述
         */
        private void showFailedOrSucceedDes(string des, string type)
        {
            m_error = des;
            // After cancellation the form may already be closing, so no Invoke is attempted.
            if (m_cancel)
            {
                return;
            }

            if (type.Equals("succeed"))
            {
                this.Invoke(new Action(this.setSucceedDes));
            }
            else
            {
                this.Invoke(new Action(this.setFailedDes));
            }
        }

        /*
         * 下载Http返回对象回调方法：写入临时文件夹
         */
        private void GetResponseCallback(IAsyncResult asynchronousResult)
        {
            string filePath = null;
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)asynchronousResult.AsyncState;
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)webrequest.EndGetResponse(asynchronousResult))
                {
                    string folder = Path.Combine(Path.GetTempPath(), "rensaRa");
                    // CreateDirectory does nothing if the folder exists. FileMode.Create below
                    // overwrites an earlier file of the same name.
                    Directory.CreateDirectory(folder);
                    filePath = Path.Combine(folder, m_fileName);

                    using (Stream streamResponse = httpWebResponse.GetResponseStream())
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        Byte[] buffer = new Byte[262 * 1024];
                        int bytesRead = 0;
                        Int64 totalBytesRead = 0;//已下载字节数
                        while ((bytesRead = streamResponse.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, bytesRead);
                            totalBytesRead += bytesRead;
                            // Checked after the chunk is written, so a cancelled file holds
                            // partial data until it is deleted below.
                            if (m_cancel)
                            {
                                break;
                            }

                            //更新进度条
                            if (httpWebResponse.ContentLength > 0)
                            {
                                m_percent = (int)(((double)totalBytesRead / (double)httpWebResponse.ContentLength) * 100);
                                // Invoke blocks the download thread until the UI has shown the new
                                // percentage.
                                this.Invoke(new Action(setProgressPercent));
                            }
                        }
                    }
                }

                if (m_cancel)
                {
                    // The using blocks above have already closed the file, so it can be deleted.
                    File.Delete(filePath);
                    return;
                }

                //记录文件所在的云盘文件夹，保存时从该文件夹开始
                GlobalData.AddPathAndFolderID(filePath, m_folderID);
                GlobalData.AddFolderIDAndName(m_folderID, m_folderName);
                m_tmpFilePath = filePath;
                showFailedOrSucceedDes("下载成功！", "succeed");
            }
            catch (Exception)
            {
                // Nested because Invoke can itself throw once the form's handle is gone; that
                // second failure is dropped.
                try
                {
                    showFailedOrSucceedDes("下载失败", "failed");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
