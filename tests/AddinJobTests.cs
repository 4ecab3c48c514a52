using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using CommonWindow;
using CommonWindow.XMLData;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The add-in's jobs as a user does them: a button on the bar in the Office stand-in, then the
    /// dialogs it opens, driven by a timer and talking to the cloud-drive stand-in.
    /// </summary>
    [Collection("CloudDrive")]
    public class AddinJobTests : IDisposable
    {
        /// <summary>
        /// Given by xUnit for the CloudDrive collection, so its server log and drive folder carry
        /// what earlier tests left; tests count log lines before acting and compare after.
        /// </summary>
        private CloudDriveFixture m_drive;
        // The local files opened in the Office stand-in.
        private string m_local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public AddinJobTests(CloudDriveFixture drive)
        {
            m_drive = drive;
            // The add-in looks for updates 10 s after it loads; another test may have left a newer
            // forced update on offer, which would stop every job.
            File.WriteAllText(m_drive.UpdateFile, "<update><NowVersion>2113053113360000</NowVersion><SubVersion>10.0.0.0</SubVersion><force>false</force><downloadUrl>"
                + m_drive.BaseAddr + "/update/setup.exe</downloadUrl><description>当前已是最新版本</description></update>");
            UserInfoTools.setForceUpdate(null, null);
        }

        public void Dispose()
        {
            // Only tests that called LocalFile created the folder, so the check keeps
            // Directory.Delete from throwing for the rest.
            if (Directory.Exists(m_local))
            {
                Directory.Delete(m_local, true);
            }
        }

        /// <summary>
        /// Gives the first visible open form of type T, or null while none is shown, which lets a
        /// step wait by returning false.
        /// </summary>
        private static T Shown<T>() where T : Form
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is T && form.Visible)
                {
                    return (T)form;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the item's text and gives null until a listing holding that text has arrived.
        /// </summary>
        private static ListViewItem Row(Form form, string text)
        {
            foreach (ListViewItem item in ((ListView)CloudDriveFixture.Find(form, "m_listView")).Items)
            {
                if (item.Text == text)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// PerformClick raises the button's handlers on the calling thread, the UI thread when a
        /// timer tick calls it.
        /// </summary>
        private static void Click(Form form, string button)
        {
            ((Button)CloudDriveFixture.Find(form, button)).PerformClick();
        }

        // In the open dialog: waits for the row, selects it and presses 打开.
        private static Func<bool> Pick(string name)
        {
            // A false result leaves the timer to call this again on its next tick; the row is made
            // the selection before openBtn is pressed.
            return delegate
            {
                FormOpenFile2 open = Shown<FormOpenFile2>();
                ListViewItem row = open == null ? null : Row(open, name);
                if (row == null)
                {
                    return false;
                }
                row.Selected = true;
                Click(open, "openBtn");
                return true;
            };
        }

        // In the save dialog: waits for the folder listing, then presses 保存.
        private static bool PressSave()
        {
            FormSaveFile2 save = Shown<FormSaveFile2>();
            // A page label that starts with 已加载 marks the listing as in; until then the step
            // returns false and is retried on the next tick.
            if (save == null || !CloudDriveFixture.Find(save, "currentPageLabel").Text.StartsWith("已加载"))
            {
                return false;
            }
            Click(save, "saveBtn");
            return true;
        }

        /// <summary>
        /// Runs act, which shows dialogs. Their reply handlers change controls on pool threads (FormLogin's,
        /// FormSaveFile2.callback_toUpResponse, FormOpenFile2.callback_toDownResponse); under Mono a link
        /// label repainting meanwhile fails (null clip region) and, with no ThreadException handler, Mono
        /// then closes every form (Application.Exit). That paint failure is let pass, since it comes from
        /// those handlers racing Mono's non-thread-safe WinForms, not from the job; any
        /// other exception on the UI thread fails the test.
        /// </summary>
        private static void LetLinkPaintFail(Action act)
        {
            // Text of every exception other than the paint failure, gathered while act runs and
            // reported together in one assertion.
            List<string> other = new List<string>();
            System.Threading.ThreadExceptionEventHandler handler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
                // The paint failure is recognised only by LinkLabelPainter appearing in its stack
                // trace.
                if (!e.Exception.StackTrace.Contains("LinkLabelPainter"))
                {
                    other.Add(e.Exception.ToString());
                }
            };
            Application.ThreadException += handler;
            try
            {
                act();
            }
            finally
            {
                // Removed in finally so this handler never sees exceptions of later tests; if act
                // itself throws, that exception propagates and the assertion below is skipped.
                Application.ThreadException -= handler;
            }
            Assert.True(other.Count == 0, string.Join("\n", other));
        }

        // Signs in on the account tab of form with the stand-in's account and password.
        private static void AccountSignIn(FormLogin form, string password)
        {
            Click(form, "button2");
            form.fxAccount.Text = "13800138000";
            form.fxPass.Text = password;
            form.fxLogin.PerformClick();
        }

        // In the sign-in dialog that an expired sign-in brings back: signs in with the account.
        private static bool SignInAgain()
        {
            FormLogin login = Shown<FormLogin>();
            if (login == null)
            {
                return false;
            }
            AccountSignIn(login, "pass1234");
            return true;
        }

        private static DialogResult RunSignIn(FormLogin form, params Func<bool>[] steps)
        {
            DialogResult result = DialogResult.None;
            // The lambda stores Run's result in the captured local, because LetLinkPaintFail takes
            // an Action with no return value.
            LetLinkPaintFail(() => result = CloudDriveFixture.Run(form, 20000, steps));
            return result;
        }

        /// <summary>
        /// Loads the add-in into app as Office does and presses the bar's button captioned caption. A
        /// timer first closes the four icon message boxes Mono shows while loading, then runs the steps
        /// in turn (each done when it returns true); after 20 s it closes every dialog. Returns the
        /// types of the dialogs seen.
        /// </summary>
        private static List<Type> Press(object app, string caption, params Func<bool>[] steps)
        {
            office2k3.Connect connect = new office2k3.Connect();
            Array custom = new object[0];
            return Drive(delegate
            {
                connect.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                connect.OnStartupComplete(ref custom);
            }, delegate
            {
                // Single throws unless getCommandBars yields exactly one bar, and the foreach cast
                // throws on a control that is not a button. If no caption matches, nothing is
                // pressed and Drive's assertion fails at step 1, unless steps is empty.
                foreach (CommandBarButton button in connect.getCommandBars().Cast<CommandBar>().Single().Controls)
                {
                    if (button.Caption == caption)
                    {
                        // Execute raises Click on this thread, so act lasts as long as the
                        // add-in's click handler, and ticks run only while that handler pumps
                        // messages, as a shown dialog does.
                        LetLinkPaintFail(button.Execute);
                    }
                }
            }, caption, steps);
        }

        /// <summary>Press's timer around load, then act (named what), which shows dialogs.</summary>
        private static List<Type> Drive(Action load, Action act, string what, params Func<bool>[] steps)
        {
            // True while load runs: every form that appears then is closed on the next tick and
            // none is recorded in seen.
            bool loading = true;
            int next = 0;
            // The 20 s limit starts before load, so loading time counts against it.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            List<Type> seen = new List<Type>();
            // A System.Windows.Forms.Timer, whose Tick runs on this UI thread whenever a message
            // loop is pumping, such as a modal dialog's or a message box's, so steps can touch
            // controls directly.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                List<Form> forms = new List<Form>();
                // Copied first, because closing forms while looping over OpenForms would change
                // that collection.
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                    // Each form type is recorded once, in order of first sighting, and stays in
                    // seen after its dialog closes.
                    if (!loading && !seen.Contains(form.GetType()))
                    {
                        seen.Add(form.GetType());
                    }
                }
                // Past the deadline every open form is closed on each tick, which lets a stuck act
                // return so the assertion below can name the unfinished step.
                if (loading || DateTime.Now > deadline)
                {
                    forms.ForEach(form => form.Close());
                }
                else if (next < steps.Length && steps[next]())
                {
                    // Advances only when the current step returns true: at most one step runs per
                    // tick, each is retried every 100 ms, and no step is called once all are done.
                    next++;
                }
            };
            timer.Start();
            load();
            loading = false;
            act();
            // Stops the ticks; a timer left running would keep closing forms once the deadline
            // passed, including those of later tests.
            timer.Dispose();
            // next + 1 names the first unfinished step: with two steps and only the first done,
            // the message reads "step 2 of 2 after 保存 did not finish" followed by the dialog types
            // seen.
            Assert.True(next == steps.Length, "step " + (next + 1) + " of " + steps.Length + " after " + what + " did not finish; dialogs seen: " + string.Join(", ", seen));
            return seen;
        }

        private string LocalFile(string name, string text)
        {
            string path = Path.Combine(m_local, name);
            // Creates m_local on first use; Dispose removes it with every file written here.
            Directory.CreateDirectory(m_local);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void OpenInWordDownloadsThePickedCloudFileAndWordOpensIt()
        {
            m_drive.SignIn();
            File.WriteAllText(Path.Combine(m_drive.DriveDir, "周报.docx"), "word text");
            Microsoft.Office.Interop.Word.ApplicationClass word = new Microsoft.Office.Interop.Word.ApplicationClass();

            Press(word, "打开", Pick("周报.docx"));

            // The download lands in a rensaRa folder under the temp path, keeping the cloud file's
            // name.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "rensaRa", "周报.docx"), word.ActiveDocument.FullName);
            Assert.Equal("word text", File.ReadAllText(word.ActiveDocument.FullName));
            // The folder remembered for the file is the one it was picked in, the drive's root.
            Assert.Equal(FormSaveFile2.ROOT, GlobalData.m_dictionaryPathAndFolderID[word.ActiveDocument.FullName]);
        }

        [Fact]
        public void OpeningAFolderWhileTheNextPageLoadsIsRefused()
        {
            // 201 subfolders, 子 and 页000 to 页199: the first page shows 200 of 201, and the second
            // page brings the last one.
            string folder = Path.Combine(m_drive.DriveDir, "翻页中");
            Directory.CreateDirectory(Path.Combine(folder, "子"));
            for (int i = 0; i < 200; i++)
            {
                Directory.CreateDirectory(Path.Combine(folder, "页" + i.ToString("D3")));
            }
            try
            {
                m_drive.SignIn();
                FormOpenFile2 form = new FormOpenFile2("word2003");
                MethodInfo scrollToEnd = typeof(FormOpenFile2).GetMethod("m_listView_ScrollToEnd", BindingFlags.NonPublic | BindingFlags.Instance);
                string said = null;

                CloudDriveFixture.Run(form, 20000,
                    Pick("翻页中"),
                    () => CloudDriveFixture.Find(form, "currentPageLabel").Text == "已加载200项,共201项",
                    delegate
                    {
                        // The list scrolled to its end asks for the next page; 子 is opened before it comes back.
                        scrollToEnd.Invoke(form, new object[] { null, new ScrollEventArgs(ScrollEventType.EndScroll, 199) });
                        // 子 must be among the first 200 rows, or Row gives null and this step
                        // throws.
                        Row(form, "子").Selected = true;
                        Click(form, "openBtn");
                        // Read right after the click, while the page request is still out, so it
                        // holds the dialog's answer to the refused open.
                        said = CloudDriveFixture.Find(form, "description").Text;
                        return true;
                    },
                    delegate
                    {
                        // Waits while the loading indicator shows, that is until the requested
                        // page is back, then closes the dialog.
                        if (CloudDriveFixture.Find(form, "loading").Visible)
                        {
                            return false;
                        }
                        form.Close();
                        return true;
                    });

                Assert.Equal("请等待前一个请求返回！", said);
                Assert.Equal("已加载201项,共201项", CloudDriveFixture.Find(form, "currentPageLabel").Text);
                Assert.Equal(1, CloudDriveFixture.Find(form, "folderPaths").Controls.Count);

                // The save dialog, which lists folders alone, refuses the same way.
                UserInfoTools.setFolderPath("");
                FormSaveFile2 save = new FormSaveFile2(Path.Combine(m_local, "文.doc"), false);
                // In the save dialog a folder is entered through its private ItemActivate handler,
                // invoked by reflection with the row selected.
                MethodInfo activate = typeof(FormSaveFile2).GetMethod("listView1_ItemActivate", BindingFlags.NonPublic | BindingFlags.Instance);
                scrollToEnd = typeof(FormSaveFile2).GetMethod("m_listView_ScrollToEnd", BindingFlags.NonPublic | BindingFlags.Instance);
                said = null;
                // Builds a step for a row name: false until the row is listed, then it selects the
                // row and activates it.
                Func<string, Func<bool>> openInSave = name => delegate
                {
                    if (Row(save, name) == null)
                    {
                        return false;
                    }
                    Row(save, name).Selected = true;
                    activate.Invoke(save, new object[] { null, EventArgs.Empty });
                    return true;
                };

                CloudDriveFixture.Run(save, 20000,
                    openInSave("翻页中"),
                    () => CloudDriveFixture.Find(save, "currentPageLabel").Text == "已加载200项,共201项",
                    delegate
                    {
                        scrollToEnd.Invoke(save, new object[] { null, new ScrollEventArgs(ScrollEventType.EndScroll, 199) });
                        // Called directly with its result ignored: 子 is already listed from the
                        // first page, and the assertion below expects this activation to be
                        // refused while the page loads.
                        openInSave("子")();
                        said = CloudDriveFixture.Find(save, "description").Text;
                        return true;
                    },
                    delegate
                    {
                        if (CloudDriveFixture.Find(save, "loading").Visible)
                        {
                            return false;
                        }
                        save.Close();
                        return true;
                    });

                Assert.Equal("请等待前一个请求返回！", said);
                Assert.Equal("已加载201项,共201项", CloudDriveFixture.Find(save, "currentPageLabel").Text);
                Assert.Equal(1, CloudDriveFixture.Find(save, "folderPaths").Controls.Count);
            }
            finally
            {
                // Removed even when the test fails, so later tests that list the drive do not see
                // these folders.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SaveInExcelUploadsTheWorkbookOnceAndASecondSaveNeedsNoUpload()
        {
            m_drive.SignIn();
            // A GUID makes the content unique, so the drive copy compared below can only come from
            // this test's upload.
            string text = "budget " + Guid.NewGuid();
            string path = LocalFile("预算.xlsx", text);
            Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            object missing = Type.Missing;
            excel.Workbooks.Open(path, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
            // Only upload lines after this count belong to this test.
            int uploads = m_drive.ServerLines("POST /upload/").Count;

            // The opened workbook is the active one, so 保存 saves it; PressSave presses 保存 once the
            // folder listing is in.
            Press(excel, "保存", PressSave);

            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(Path.Combine(m_drive.DriveDir, "预算.xlsx")));
            List<string> lines = m_drive.ServerLines("POST /upload/", uploads + 1);
            Assert.Equal(uploads + 1, lines.Count);
            // The server's reply code, then the name sent in Content-Type (which Mono mangles) and the size.
            Assert.Contains(" 0 (", lines[lines.Count - 1]);
            // text is ASCII, so its length is its byte count: "budget " (7 characters) plus a
            // 36-character GUID gives ", 43 bytes)".
            Assert.EndsWith(", " + text.Length + " bytes)", lines[lines.Count - 1]);

            string said = null;
            List<Type> seen = Press(excel, "保存", PressSave, delegate
            {
                FormSaveFile2 save = Shown<FormSaveFile2>();
                said = CloudDriveFixture.Find(save, "description").Text;
                if (said != "保存成功！")
                {
                    return false;
                }
                save.Close();
                return true;
            });

            Assert.Equal("保存成功！", said);
            // With no FormUpload dialog and no new upload line, the unchanged workbook was not
            // sent again.
            Assert.DoesNotContain(typeof(FormUpload), seen);
            Assert.Equal(uploads + 1, m_drive.ServerLines("POST /upload/").Count);
        }

        [Fact]
        public void SaveWithNoDocumentOpenTellsTheUser()
        {
            m_drive.SignIn();

            Press(new Microsoft.Office.Interop.Word.ApplicationClass(), "保存", delegate
            {
                // Matches by title alone, whatever the form's type.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "错误提示");
                if (box == null)
                {
                    return false;
                }
                box.Close();
                return true;
            });
        }

        [Fact]
        public void SaveAndShareWithAnExpiredSignInSignInAgainAndHandBackTheNewSession()
        {
            m_drive.SignIn();
            string saving = LocalFile("纪要.docx", "minutes " + Guid.NewGuid());
            string sharing = LocalFile("议程.docx", "agenda " + Guid.NewGuid());
            string[] saved = null;
            string[] shared = null;
            string link = null;

            // Each job starts from saved user info marked "expired", so each has to pass through
            // the sign-in dialog that SignInAgain answers before PressSave can run.
            UserInfoTools.writeFile("13800138000", "", "expired", "x", "tabPage1", "");
            // No add-in is loaded: the empty load lets the timer start driving at once, and act
            // calls CommonTools.saveFile directly with null as its first argument.
            Drive(delegate { }, () => LetLinkPaintFail(() => saved = CommonTools.saveFile(null, saving, "纪要.docx")), "saveFile", SignInAgain, PressSave);
            // The token stored by the sign-in during saveFile, which saveFile is expected to hand
            // back as saved[0].
            string afterSave = UserInfoTools.readFile().info.token;
            // Written again because the sign-in during saveFile stored a fresh token, which
            // shareFile would otherwise start from.
            UserInfoTools.writeFile("13800138000", "", "expired", "x", "tabPage1", "");
            Drive(delegate { }, () => LetLinkPaintFail(() => shared = CommonTools.shareFile(null, sharing, "议程.docx")), "shareFile", SignInAgain, PressSave, delegate
            {
                FormGetShareLink share = Shown<FormGetShareLink>();
                // An empty string stands for "not shown yet", so the step keeps waiting until the
                // link appears.
                link = share == null ? "" : CloudDriveFixture.Find(share, "linkText").Text;
                if (link == "")
                {
                    return false;
                }
                share.Close();
                return true;
            });

            Assert.False(string.IsNullOrEmpty(afterSave));
            // saved[0] is the new session rather than the expired one, and saved[1] is the upload
            // address.
            Assert.Equal(afterSave, saved[0]);
            Assert.StartsWith(m_drive.BaseAddr + "/upload/", saved[1]);
            Assert.Equal(File.ReadAllBytes(saving), File.ReadAllBytes(Path.Combine(m_drive.DriveDir, "纪要.docx")));
            // shareFile hands back the token its own sign-in stored.
            Assert.Equal(UserInfoTools.readFile().info.token, shared[0]);
            Assert.Equal(File.ReadAllBytes(sharing), new WebClient().DownloadData(link));
        }

        [Fact]
        public void ShareInPowerPointUploadsThePresentationAndShowsAWorkingLink()
        {
            m_drive.SignIn();
            string path = LocalFile("演示.pptx", "slides " + Guid.NewGuid());
            Microsoft.Office.Interop.PowerPoint.ApplicationClass ppt = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
            ppt.Presentations.Open(path, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            string link = null;
            // The status is read inside the step, while the link dialog is still open.
            HttpStatusCode status = 0;

            Press(ppt, "分享", PressSave, delegate
            {
                FormGetShareLink share = Shown<FormGetShareLink>();
                link = share == null ? "" : CloudDriveFixture.Find(share, "linkText").Text;
                if (link == "")
                {
                    return false;
                }
                status = CloudDriveFixture.GetStatus(link);
                share.Close();
                return true;
            });

            Assert.StartsWith(m_drive.BaseAddr + "/link/", link);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(File.ReadAllBytes(path), new WebClient().DownloadData(link));
        }

        [Fact]
        public void SettingsShowTheDiskSpace()
        {
            m_drive.SignIn();
            string disk = null;

            Press(new Microsoft.Office.Interop.Word.ApplicationClass(), "设置", delegate
            {
                FormOption option = Shown<FormOption>();
                // An empty string stands in while the dialog is not shown, so the Contains check
                // below never meets null.
                disk = option == null ? "" : CloudDriveFixture.Find(option, "diskLabel").Text;
                if (!disk.Contains("总空间"))
                {
                    return false;
                }
                option.Close();
                return true;
            });

            Assert.Contains("总空间：1024.00M", disk);
        }

        [Fact]
        public void AccountSignInKeepsThePasswordEncryptedAndOffersItNextTime()
        {
            m_drive.SignIn();
            // The saved user info file under local application data, whose text the password check
            // below reads.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "rensaRa", "UserInfo.data");
            FormLogin form = new FormLogin();
            string offered = null;

            // The only step runs on the first tick after the form appears: it reads the password
            // box the form filled from saved info, then closes the form.
            RunSignIn(form, delegate
            {
                offered = form.fxPass.Text;
                form.Close();
                return true;
            });

            // The stored file must not hold the password as plain text, yet the form still offers
            // it, so it is kept in a form the add-in can read back.
            Assert.DoesNotContain("pass1234", File.ReadAllText(file));
            Assert.Equal("pass1234", offered);
        }

        [Fact]
        public void SmsCodeFromTheServerSignsInAfterAFailedAccountSignIn()
        {
            const string prefix = "SMS code for 13800138000: ";
            // Both counts mark where this test's lines begin in the shared server log.
            int codes = m_drive.ServerLines(prefix).Count;
            int logins = m_drive.ServerLines("POST /sso/login ").Count;
            FormLogin form = new FormLogin();

            DialogResult result = RunSignIn(form,
                delegate
                {
                    // The wrong password makes the first sign-in fail, and the next step waits for
                    // the reply text in description.
                    AccountSignIn(form, "wrong");
                    return true;
                },
                () => CloudDriveFixture.Find(form, "description").Text.Trim() != "",
                delegate
                {
                    Click(form, "button3");
                    form.tbPhoneNum.Text = "13800138000";
                    Click(form, "getMsgNum");
                    return true;
                },
                delegate
                {
                    // The code is taken from the server's log line after the prefix, the only
                    // place the test can see it; the step returns false until a new line appears.
                    List<string> lines = m_drive.ServerLines(prefix);
                    if (lines.Count == codes)
                    {
                        return false;
                    }
                    CloudDriveFixture.Find(form, "txPhoneMessage").Text = lines[lines.Count - 1].Substring(prefix.Length);
                    Click(form, "button1");
                    return true;
                });

            Assert.Equal(DialogResult.OK, result);
            // logins + 1 is this test's second login line: if 5 lines came before, the failed
            // account sign-in is at index 5 and the SMS sign-in, checked here, at index 6.
            Assert.Equal("POST /sso/login 0 (signed in 13800138000) over TLS", m_drive.ServerLines("POST /sso/login ", logins + 2)[logins + 1]);
            UserInfo info = UserInfoTools.readFile();
            Assert.False(string.IsNullOrEmpty(info.info.token), "no token saved after the SMS sign-in");
            Assert.Equal("13800138000", info.info.user);
            Assert.Equal("tabPage2", info.info.tabName);
        }

        [Fact]
        public void WrongPasswordAndWrongSmsCodeAreToldApart()
        {
            // No SignIn first, since both attempts are meant to fail.
            FormLogin form = new FormLogin();
            string wrongPassword = null;
            string wrongCode = null;

            RunSignIn(form,
                delegate
                {
                    AccountSignIn(form, "wrong");
                    return true;
                },
                delegate
                {
                    wrongPassword = CloudDriveFixture.Find(form, "description").Text;
                    if (wrongPassword.Trim() == "")
                    {
                        return false;
                    }
                    Click(form, "button3");
                    form.tbPhoneNum.Text = "13800138000";
                    // A code typed without asking the server for one.
                    CloudDriveFixture.Find(form, "txPhoneMessage").Text = "12345";
                    Click(form, "button1");
                    return true;
                },
                delegate
                {
                    // The reply's own text is shown first, then replaced by the code's.
                    wrongCode = CloudDriveFixture.Find(form, "description").Text;
                    if (wrongCode != "验证码输入错误！")
                    {
                        return false;
                    }
                    form.Close();
                    return true;
                });

            Assert.Equal("用户名或密码不正确！", wrongPassword);
            Assert.Equal("验证码输入错误！", wrongCode);
        }

        [Fact]
        public void ScrollingToTheEndOfTheOpenListLoadsTheNextPage()
        {
            string folder = Path.Combine(m_drive.DriveDir, "翻页");
            Directory.CreateDirectory(folder);
            // 250 files make a first page of 200 and a second of 50.
            for (int i = 0; i < 250; i++)
            {
                // Names padded to three digits sort in number order, so the last row can be
                // checked as f249.txt.
                File.WriteAllText(Path.Combine(folder, "f" + i.ToString("D3") + ".txt"), "x");
            }
            try
            {
                m_drive.SignIn();
                FormOpenFile2 form = new FormOpenFile2("word2003");
                ListView list = null;
                // MyListView's own WndProc, called by reflection so the wheel message reaches the
                // list as one from the system would.
                MethodInfo wndProc = typeof(MyListView).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                string firstPage = null;
                Func<string> label = () => CloudDriveFixture.Find(form, "currentPageLabel").Text;

                CloudDriveFixture.Run(form, 20000,
                    Pick("翻页"),
                    delegate
                    {
                        list = (ListView)CloudDriveFixture.Find(form, "m_listView");
                        // Recorded on every tick until the label reports 250 in all, so it holds
                        // the first page's label and row count.
                        firstPage = label() + " " + list.Items.Count;
                        return label().EndsWith("共250项");
                    },
                    delegate
                    {
                        // The user wheels down; the wheel goes through the list's window procedure.
                        for (int i = 0; i < 10; i++)
                        {
                            // 0x020A is the wheel message, and wParam carries the delta in its
                            // high word, -120 being one notch down. Ten notches are sent per tick
                            // until the label shows all 250 rows.
                            wndProc.Invoke(list, new object[] { Message.Create(list.Handle, 0x020A, (IntPtr)(-120 << 16), IntPtr.Zero) });
                        }
                        return label() == "已加载250项,共250项";
                    },
                    delegate
                    {
                        form.Close();
                        return true;
                    });

                Assert.Equal("已加载200项,共250项 200", firstPage);
                Assert.Equal("已加载250项,共250项", label());
                Assert.Equal(250, list.Items.Count);
                Assert.Equal("f249.txt", list.Items[249].Text);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void OpenWithAnExpiredSignInAsksToSignInAgainAndStillOpensThePick()
        {
            File.WriteAllText(Path.Combine(m_drive.DriveDir, "账目.xlsx"), "sheet");
            m_drive.SignIn();
            // Stored with "expired" after SignIn, so the add-in's first request meets an expired
            // session; the count of ICatalog 200000401 lines marks where this test's lines begin.
            UserInfoTools.writeFile("13800138000", "pass1234", "expired", "x", "tabPage1", "");
            int expired = m_drive.ServerLines("POST /devapp/ICatalog 200000401").Count;
            string tokenAtSignIn = null;
            Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();

            Press(excel, "打开",
                delegate
                {
                    FormLogin login = Shown<FormLogin>();
                    if (login == null)
                    {
                        return false;
                    }
                    // Read as the sign-in dialog appears, before the new sign-in, to see what the
                    // add-in left stored after the expired reply.
                    tokenAtSignIn = UserInfoTools.readFile().info.token;
                    // Both boxes are filled directly, without the tab switch that AccountSignIn
                    // makes.
                    login.fxAccount.Text = "13800138000";
                    login.fxPass.Text = "pass1234";
                    login.fxLogin.PerformClick();
                    return true;
                },
                Pick("账目.xlsx"));

            // Exactly one request got the expired reply, so after signing in again the add-in did
            // not meet it a second time.
            Assert.Equal(expired + 1, m_drive.ServerLines("POST /devapp/ICatalog 200000401", expired + 1).Count);
            // The add-in cleared the stored token before asking the user to sign in again.
            Assert.Equal("", tokenAtSignIn);
            Assert.Equal(Path.Combine(Path.GetTempPath(), "rensaRa", "账目.xlsx"), excel.ActiveWorkbook.FullName);
            Assert.Equal("sheet", File.ReadAllText(excel.ActiveWorkbook.FullName));
        }
    }
}
