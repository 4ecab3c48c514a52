/*
 * Tests CommonWindow dialogs and helpers against the shared test server that CloudDriveFixture
 * starts. Most tests sign in first, place files in the fixture's drive folder, then drive a real
 * dialog through CloudDriveFixture.Run steps that poll its controls every 100 ms. They assert on
 * captured control text, the dialog result, the saved user settings and HTTP status codes. Because
 * all tests share one server, one signed-in user and one settings file, tests that change settings
 * or the update file set them back.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CommonWindow;
using CommonWindow.XMLData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joining the CloudDrive collection makes xUnit pass in the one shared fixture and run these
    /// tests one at a time with the other classes in that collection.
    /// </summary>
    [Collection("CloudDrive")]
    public class CommonWindowDialogTests
    {
        private CloudDriveFixture m_drive;

        public CommonWindowDialogTests(CloudDriveFixture drive)
        {
            m_drive = drive;
        }

        // The stand-in's content ID of a file at the drive's top level.
        private string PutFile(string name, string text)
        {
            // CreateDirectory does nothing when the folder already exists, so PutFile can be
            // called by any test in any order.
            Directory.CreateDirectory(m_drive.DriveDir);
            File.WriteAllText(Path.Combine(m_drive.DriveDir, name), text);
            // The ID is the hex of the name's UTF-8 bytes: "ab" gives 61-62 from BitConverter, and
            // removing the dashes gives "6162".
            return BitConverter.ToString(Encoding.UTF8.GetBytes(name)).Replace("-", "");
        }

        private void ServeUpdate(string nowVersion, string force)
        {
            // Overwrites the update description file the fixture handed to the server, so the next
            // fetch sees these values; SubVersion is fixed at 10.0.0.0.
            File.WriteAllText(m_drive.UpdateFile, "<update><NowVersion>" + nowVersion + "</NowVersion><SubVersion>10.0.0.0</SubVersion><force>"
                + force + "</force><downloadUrl>" + m_drive.BaseAddr + "/update/setup.exe</downloadUrl><description>新版本</description></update>");
        }

        [Fact]
        public void DownloadSavesTheCloudFileUnderItsNameAndRemembersItsFolderForSaving()
        {
            m_drive.SignIn();
            string contentID = PutFile("报告.txt", "hello");
            httpReqAndRes req = new httpReqAndRes(null, null);
            // Builds the download request for contentID, posts it with the signed-in user's
            // Authorization header, and takes the first entry the reply parses into as the file's
            // URL.
            string url = req.transRtnXmlAndDown(m_drive.Post("/devapp/IUploadAndDownload", req.getDownLoadXml(contentID).InnerXml))[0];

            FormDownload form = new FormDownload("报告.txt", url, "文档;F1", "F1");

            // With no steps, the dialog must close itself with OK; otherwise the timer closes it
            // after 15 s and the result is not OK.
            Assert.Equal(DialogResult.OK, CloudDriveFixture.Run(form, 15000));
            Assert.Equal("报告.txt", Path.GetFileName(form.m_tmpFilePath));
            Assert.Equal("hello", File.ReadAllText(form.m_tmpFilePath));
            Assert.Equal("文档;F1", GlobalData.GetFolderNameByFilePath(form.m_tmpFilePath));
        }

        [Fact]
        public void DownloadFailureShowsTheErrorAndGivesNoFile()
        {
            // No file is put in the drive and no sign-in happens here, so the test expects this
            // download to fail.
            FormDownload form = new FormDownload("gone.txt", m_drive.BaseAddr + "/download/00?key=none", ";", "F2");
            string text = null;

            DialogResult result = CloudDriveFixture.Run(form, 15000, delegate
            {
                Control button = CloudDriveFixture.Find(form, "button1");
                // The button text becomes "关闭" once the failure is shown; until then the step
                // returns false and is retried on the next tick.
                if (button.Text != "关闭")
                {
                    return false;
                }
                // The description is read before the click, because the click closes the form.
                text = CloudDriveFixture.Find(form, "description").Text;
                ((Button)button).PerformClick();
                return true;
            });

            // Cancel comes from closing through that button, not from the timeout.
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal("下载失败", text);
            Assert.Null(form.m_tmpFilePath);
        }

        [Fact]
        public void ShareShowsAWorkingLinkAndWithdrawsIt()
        {
            m_drive.SignIn();
            string contentID = PutFile("share.txt", "shared");
            FormGetShareLink form = new FormGetShareLink("share.txt", contentID);
            string link = null;
            // Zero is no real status, so if the first step never runs, the OK assertion fails.
            HttpStatusCode whileShared = 0;

            // The first step waits for the link, checks that it answers while shared, then
            // withdraws it; the second waits for "已取消分享" and closes. The dialog result is not
            // checked.
            CloudDriveFixture.Run(form, 15000,
                delegate
                {
                    link = CloudDriveFixture.Find(form, "linkText").Text;
                    if (link == "")
                    {
                        return false;
                    }
                    whileShared = CloudDriveFixture.GetStatus(link);
                    ((Button)CloudDriveFixture.Find(form, "delBtn")).PerformClick();
                    return true;
                },
                delegate
                {
                    if (CloudDriveFixture.Find(form, "description").Text != "已取消分享")
                    {
                        return false;
                    }
                    form.Close();
                    return true;
                });

            Assert.StartsWith(m_drive.BaseAddr + "/link/", link);
            Assert.Equal(HttpStatusCode.OK, whileShared);
            // After withdrawal the request throws, and GetStatus takes the status from the
            // exception's response.
            Assert.Equal(HttpStatusCode.NotFound, CloudDriveFixture.GetStatus(link));
        }

        [Fact]
        public void SaveNotForSharingStaysOpenSayingSavedWhenTheServerHasTheFile()
        {
            m_drive.SignIn();
            UserInfoTools.setFolderPath("");
            // The local file gets the same text, and DriveDir makes that text differ from one
            // fixture run to the next.
            PutFile("同.txt", "same " + m_drive.DriveDir);
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(local, "same " + m_drive.DriveDir);
            FormSaveFile2 form = new FormSaveFile2(local, false);
            string said = null;

            DialogResult result = CloudDriveFixture.Run(form, 15000,
                delegate
                {
                    // Save is clicked only once the label reports the listing has loaded.
                    if (!CloudDriveFixture.Find(form, "currentPageLabel").Text.StartsWith("已加载"))
                    {
                        return false;
                    }
                    ((Button)CloudDriveFixture.Find(form, "saveBtn")).PerformClick();
                    return true;
                },
                delegate
                {
                    said = CloudDriveFixture.Find(form, "description").Text;
                    if (said != "保存成功！")
                    {
                        return false;
                    }
                    form.Close();
                    return true;
                });
            File.Delete(local);

            Assert.Equal("保存成功！", said);
            // Closing a modal form without setting a result makes ShowDialog return Cancel, so the
            // dialog stayed open until the step closed it.
            Assert.Equal(DialogResult.Cancel, result);
        }

        [Fact]
        public void OptionsShowDiskSpaceSaveBothChoicesAndLogOutSoTheTokenIsDropped()
        {
            m_drive.SignIn();
            FormOption form = new FormOption();
            string disk = null;

            DialogResult result = CloudDriveFixture.Run(form, 15000, delegate
            {
                disk = CloudDriveFixture.Find(form, "diskLabel").Text;
                if (!disk.Contains("总空间"))
                {
                    return false;
                }
                CheckBox autoUpdate = (CheckBox)CloudDriveFixture.Find(form, "autoUpdateBox");
                // The assertion below expects "False", so this relies on the box starting checked.
                autoUpdate.Checked = !autoUpdate.Checked;
                ((CheckBox)CloudDriveFixture.Find(form, "folderPathBox")).Checked = true;
                ((Button)CloudDriveFixture.Find(form, "logoutBtn")).PerformClick();
                return true;
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.True(form.bLogout);
            Assert.Contains("总空间：1024.00M", disk);
            UserInfo info = UserInfoTools.readFile();
            Assert.Equal("False", info.info.autoupdate);
            Assert.Equal("True", info.info.enableFolderPath);
            // The token is still in the file (configShow clears it), but the server has dropped it.
            Assert.Equal(DialogResult.Abort, CloudDriveFixture.Run(new FormOption(), 15000));
        }

        [Fact]
        public void BehaviourLogCarriesItsChannelInOneItemDocument()
        {
            XmlDocument log = new XmlDocument();
            // The item element holds a second XML document as text, so it is parsed a second time.
            log.LoadXml(CommonXML.serializeLogXML("分享", "13800138000"));
            XmlDocument item = new XmlDocument();
            item.LoadXml(log.SelectSingleNode("/recordOprLogEx/userBehaviorLog/item").InnerText);

            Assert.Equal("10000029", item.SelectSingleNode("/itemroot/reqChannel").InnerText);
        }

        [Fact]
        public void NewerMeansHigherNowVersionOrEqualNowVersionAndHigherSubVersion()
        {
            // NowVersion decides first: a higher one wins even with a lower SubVersion.
            Assert.True(CommonUpdateFTP.isNewer("2113053113360001", "1.0.0.0", "2113053113360000", "10.0.0.0"));
            Assert.False(CommonUpdateFTP.isNewer("2113053113359999", "11.0.0.0", "2113053113360000", "10.0.0.0"));
            Assert.True(CommonUpdateFTP.isNewer("2113053113360000", "10.0.0.10", "2113053113360000", "10.0.0.9"));
            Assert.False(CommonUpdateFTP.isNewer("2113053113360000", "10.0.0.0", "2113053113360000", "10.0.0.0"));
        }

        [Fact]
        public void OnlyANewerForcedUpdateIsRecordedForTheRunningVersion()
        {
            // Clears any forced update recorded by an earlier run so the first two null checks
            // start clean.
            UserInfoTools.setForceUpdate(null, null);
            CommonUpdateFTP check = new CommonUpdateFTP("False", false, "updateuser", "PASSWORD_PLACEHOLDER", m_drive.BaseAddr + "/update/latest.xml", "2113053113360000", "10.0.0.0");
            try
            {
                // Newer but not forced: nothing is recorded.
                ServeUpdate("2113053113360001", "false");
                check.getUpdateXML();
                Assert.Null(UserInfoTools.readFile().info.forceupdatenowver);

                // Forced but not newer: still nothing is recorded.
                ServeUpdate("2113053113360000", "true");
                check.getUpdateXML();
                Assert.Null(UserInfoTools.readFile().info.forceupdatenowver);

                // Newer and forced: the running version, not the offered one, is what gets
                // recorded.
                ServeUpdate("2113053113360001", "true");
                check.getUpdateXML();
                UserInfo info = UserInfoTools.readFile();
                Assert.Equal("2113053113360000", info.info.forceupdatenowver);
                Assert.Equal("10.0.0.0", info.info.forceupdatesubver);
            }
            finally
            {
                // An add-in loaded by another test looks for updates 10 s later; it must not find
                // a forced update still on offer.
                ServeUpdate("2113053113360000", "false");
                // Clears the record so later tests start with no forced update stored.
                UserInfoTools.setForceUpdate(null, null);
            }
        }
    }
}
