using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommonWindow;
using Xunit;

// The tests drive WinForms dialogs and share one server and one signed-in user: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the cloud-drive stand-in (stubs/CloudDrive) on the port that CommonWindow's settings name,
    /// with a temp drive folder and its own update description file, and signs in through
    /// FormLogin on request. Classes in the "CloudDrive" collection share one server and run one at a time.
    /// </summary>
    public class CloudDriveFixture : IDisposable
    {
        public readonly string BaseAddr;
        public readonly string DriveDir;
        public readonly string UpdateFile;
        private Process m_server;
        private readonly List<string> m_lines = new List<string>();

        public CloudDriveFixture()
        {
            // The port of the settings' default ServerAddr: CommonTools.checkUpdate resets the settings.
            int port = 8086;
            BaseAddr = "http://127.0.0.1:" + port;
            DriveDir = Path.Combine(Path.GetTempPath(), "drive" + Guid.NewGuid().ToString("N"));
            UpdateFile = DriveDir + ".update.xml";
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "CloudDrive", "bin", "Debug", "net48", "CloudDrive.exe"));
            File.Copy(Path.Combine(Path.GetDirectoryName(exe), "update.xml"), UpdateFile);

            ManualResetEvent started = new ManualResetEvent(false);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + DriveDir + "\" \"" + UpdateFile + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            m_server = Process.Start(psi);
            m_server.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                lock (m_lines)
                {
                    m_lines.Add(e.Data);
                }
                started.Set();
            };
            m_server.BeginOutputReadLine();
            Assert.True(started.WaitOne(15000), "the stand-in server did not start");
        }

        /// <summary>Signs in with the stand-in's shipped account through the real sign-in dialog.</summary>
        public void SignIn()
        {
            FormLogin form = new FormLogin();
            form.Shown += delegate
            {
                // The dialog opens on the tab last signed in with; the account tab's button shows it.
                ((Button)Find(form, "button2")).PerformClick();
                form.fxAccount.Text = "13800138000";
                form.fxPass.Text = "pass1234";
                form.fxLogin.PerformClick();
            };
            Assert.Equal(DialogResult.OK, Run(form, 15000));
        }

        /// <summary>POSTs xml to the server with the signed-in user's Authorization header.</summary>
        public string Post(string path, string xml)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers["Authorization"] = CommonEncode.getAuthorization();
                return client.UploadString(BaseAddr + path, xml);
            }
        }

        /// <summary>
        /// The server's console lines that start with prefix (e.g. "SMS code for "), after waiting up to
        /// 5 s for at least atLeast of them: the server prints a request's line after replying.
        /// </summary>
        public List<string> ServerLines(string prefix, int atLeast = 0)
        {
            DateTime deadline = DateTime.Now.AddSeconds(5);
            while (true)
            {
                lock (m_lines)
                {
                    List<string> lines = m_lines.FindAll(line => line != null && line.StartsWith(prefix));
                    if (lines.Count >= atLeast || DateTime.Now > deadline)
                    {
                        return lines;
                    }
                }
                Thread.Sleep(50);
            }
        }

        public static HttpStatusCode GetStatus(string url)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                {
                    return response.StatusCode;
                }
            }
            catch (WebException e)
            {
                return ((HttpWebResponse)e.Response).StatusCode;
            }
        }

        /// <summary>
        /// Shows form modally; every 100 ms the first unfinished step runs on the UI thread and
        /// counts as done when it returns true. The form is closed after timeoutMs.
        /// </summary>
        public static DialogResult Run(Form form, int timeoutMs, params Func<bool>[] steps)
        {
            int next = 0;
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                if (DateTime.Now > deadline)
                {
                    timer.Stop();
                    form.Close();
                }
                else if (next < steps.Length && steps[next]())
                {
                    next++;
                }
            };
            form.Shown += delegate { timer.Start(); };
            DialogResult result = form.ShowDialog();
            timer.Dispose();
            return result;
        }

        public static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            try
            {
                m_server.Kill();
            }
            catch (Exception)
            {
            }
            Directory.Delete(DriveDir, true);
            File.Delete(UpdateFile);
        }
    }

    [CollectionDefinition("CloudDrive")]
    public class CloudDriveCollection : ICollectionFixture<CloudDriveFixture>
    {
    }
}
