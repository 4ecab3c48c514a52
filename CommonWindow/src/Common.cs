/*
 * Builds server URLs and runs the interactive flows for logging in, uploading, sharing, opening a
 * file and showing options, all driven by the per-user file that UserInfoTools reads and writes.
 * Each flow first checks for a forced update and, if one applies, schedules checkUpdate and
 * returns an empty result. Otherwise it takes the stored token or shows FormLogin, then shows its
 * own dialogs. In the dialog flows a result of Abort clears the stored token and the flow calls
 * itself again, which leads back to the login form. Results come back as a two-element string
 * array: [0] is the session and [1] is a flow-specific value, left null when that step is not
 * reached.
 */
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;
using System.Threading;
using CommonWindow.XMLData;


namespace CommonWindow
{
    /// <summary>
    /// Composes endpoint URLs. The first three join the ServerAddr setting with a path setting. The
    /// rest join the oseAddr stored in the user file with a path, so they change as soon as
    /// setOSEAddr writes a new address.
    /// </summary>
    class CommonURLs
    {
        /// <summary>
        /// Only getloginURL uses the https prefix in m_urls; getDyncPassURL and getlogoutURL use
        /// this one. Both fields are public, static and writable, so changing either affects every
        /// later call.
        /// </summary>
        public static string m_url = "http://";
        public static string m_urls = "https://"; 
        
        public static string getDyncPassURL()
        {
            return m_url+Properties.Settings.Default.ServerAddr + Properties.Settings.Default.DyncPassURL;
        }

        public static string getloginURL()
        {
            return m_urls + Properties.Settings.Default.ServerAddr + Properties.Settings.Default.LoginURL;
        }
        public static string getlogoutURL()
        {
            return m_url + Properties.Settings.Default.ServerAddr + Properties.Settings.Default.LogoutURL;
        }
        /// <summary>
        /// Reads the user file on every call. If readFile returns null (no file, an unreadable file
        /// or no info element), the access to info throws NullReferenceException. A null oseAddr
        /// concatenates as empty, leaving only the path suffix.
        /// </summary>
        public static string getUpAndDownURL()
        {
            UserInfo info = UserInfoTools.readFile();
            return info.info.oseAddr + Properties.Settings.Default.UpAndDownURL;
        }

        /// <summary>
        /// Same precondition as getUpAndDownURL; the path here is fixed in code rather than taken
        /// from settings.
        /// </summary>
        public static string getcataAndCont()
        {
            UserInfo info = UserInfoTools.readFile();
            return info.info.oseAddr + "/devapp/ICatalog";
        }

        public static string getDiskInfoURL()
        {
            UserInfo info = UserInfoTools.readFile();
            return info.info.oseAddr + Properties.Settings.Default.DiskInfoURL;
        }

        public static string getLogURL()
        {
            UserInfo info = UserInfoTools.readFile();
            return info.info.oseAddr +"/devapp/ILog";
        }
        public static string getShareLinkURL()
        {
            UserInfo info = UserInfoTools.readFile();
            return info.info.oseAddr + "/devapp/IOutLink";
        }
        /// <summary>
        /// Writes straight through to the user file, creating one with defaults if needed, so the
        /// getters above see the new address on their next call.
        /// </summary>
        public static void setOSEAddr(string oseAddr)
        {
            UserInfoTools.setOSEAddr(oseAddr);
        }
    }

    public class CommonTools
    {
        public CommonTools()
        {

        }
        public static bool checkForceUpdate(UserInfo userinfo)
        {
            string NowVersion = "2113053113360000";

            try
            {
                System.Reflection.Assembly assem = System.Reflection.Assembly.GetAssembly(typeof(CommonTools));
                string file = assem.CodeBase;
                file = file.Substring(0, file.LastIndexOf('/') + 1) + "update.config";
                XmlDocument xml = new XmlDocument();
                xml.Load(file);
                XmlElement xmlElem = xml.DocumentElement;
                XmlNodeList nodeTemp = xmlElem.GetElementsByTagName("NowVersion");
                if (0 < nodeTemp.Count)
                {
                    NowVersion = nodeTemp.Item(0).InnerText;
                }

                nodeTemp = xmlElem.GetElementsByTagName("SubVersion");
                if (0 < nodeTemp.Count)
                {
                    string SubVersion = nodeTemp.Item(0).InnerText;
                }
            }
            catch (Exception)
            { 
            
                return false;
            }


            // A null userinfo (no readable user file) means no forced update.
            if (null != userinfo)
            {
                if (null != userinfo.info.forceupdatenowver && userinfo.info.forceupdatenowver.Equals(NowVersion))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns [session, null]; [1] is never set here. Both elements stay null when an update
        /// is forced, when the login dialog is cancelled or when an exception occurs. Exceptions
        /// are shown in a message box rather than thrown.
        /// </summary>
        public static string[] login()
        {
            string session = null;
            string[] arrSesstion = new string[2];
            arrSesstion[0] = session;
            try
            {
                UserInfo userinfo = UserInfoTools.readFile();
                // checkUpdate only schedules the update work on a timer (a 1 ms delay when passed
                // true) and returns at once, so this method returns empty before the update runs.
                if (CommonTools.checkForceUpdate(userinfo))
                {
                    CommonTools.checkUpdate(true);
                    return arrSesstion;
                }
                if (null != userinfo)
                {
                    // The flows record a logged-out state by writing "" as the token. A null token
                    // also leaves session null: null != "" is true, so null is assigned.
                    if (userinfo.info.token != "")
                    {
                        session = userinfo.info.token;
                    }
                }
                if (session == null)
                {
                    // Only a dialog result of OK yields a session; any other result returns the
                    // empty array.
                    FormLogin frmlgin = new FormLogin();
                    if (DialogResult.OK == frmlgin.ShowDialog())
                    {
                        session = frmlgin.m_session;
                    }
                    else
                    {
                        return arrSesstion;
                    }
                }

                if (session != null)
                {
                  arrSesstion[0] = session;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return arrSesstion;
        }

        /// <summary>
        /// Returns [session, upload URL chosen in FormSaveFile2]. The session argument is
        /// overwritten on the next line, so the session always comes from the stored token or the
        /// login form. [1] is set as soon as FormSaveFile2 returns OK; the result of FormUpload is
        /// not inspected.
        /// </summary>
        public static string[] saveFile(string session, string filePath,string fileName)
        {
            session = null;
            string[] arrSesstion = new string[2];
            try
            {
                UserInfo userinfo = UserInfoTools.readFile();
                if (CommonTools.checkForceUpdate(userinfo))
                {
                    CommonTools.checkUpdate(true);
                    return arrSesstion;
                }
                if (null != userinfo)
                {
                    if (userinfo.info.token != "")
                    {
                        session = userinfo.info.token;
                    }
                }
                if (session == null)
                {
                    FormLogin frmlgin = new FormLogin();
                    if (DialogResult.OK == frmlgin.ShowDialog())
                    {
                        session = frmlgin.m_session;
                    }
                    else
                    {
                        return arrSesstion;
                    }
                }

                if (session != null)
                {
                    // The fields m_filePostURL and m_filePostUploadTaskId are read only after this
                    // modal dialog returns, and they are passed on to FormUpload.
                    FormSaveFile2 frmSavef = new FormSaveFile2(filePath);
                    DialogResult ret = frmSavef.ShowDialog();
                    if (DialogResult.OK == ret)
                    {
                      arrSesstion[0] = session;
                      arrSesstion[1] = frmSavef.m_filePostURL;
                      FormUpload frmUpf = new FormUpload(filePath, fileName, frmSavef.m_filePostURL, frmSavef.m_filePostUploadTaskId);
                        frmUpf.ShowDialog();
                    }
                    else if (DialogResult.Abort == ret)
                    {
                        // Abort clears token and loginId in the user file while keeping user,
                        // pass, tabName and folderPath, then restarts. The recursive call finds an
                        // empty token, shows the login form, and its array replaces this one. The
                        // recursion ends once the login is cancelled or the save dialog returns
                        // anything other than Abort.
                        try
                        {
                            CommonWindow.XMLData.UserInfoTools.writeFile(userinfo.info.user, userinfo.info.pass, "", "", userinfo.info.tabName, userinfo.info.folderPath);
                            session = null;
                            arrSesstion = saveFile(session, filePath, fileName);
                        }
                        catch (Exception retexception)
                        {
                            // A failure while clearing the token is shown here, and the method
                            // then returns the still-empty array.
                            MessageBox.Show(retexception.Message);
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return arrSesstion;
        }

        /// <summary>
        /// Uses the same login path as saveFile, but FormSaveFile2 is opened with true and has
        /// three outcomes. OK uploads and, only if FormUpload returns OK, opens FormGetShareLink
        /// for the uploaded item. Yes opens FormGetShareLink directly without uploading. Abort
        /// clears the token and restarts. [1] holds the upload URL only on the OK path.
        /// </summary>
        public static string[] shareFile(string session,string filePath, string fileName)
        {
            session = null;
            string[] arrSesstion = new string[2];
            try
            {
                UserInfo userinfo = UserInfoTools.readFile();
                if (CommonTools.checkForceUpdate(userinfo))
                {
                    CommonTools.checkUpdate(true);
                    return arrSesstion;
                }
                if (null != userinfo)
                {
                    if (userinfo.info.token != "")
                    {
                        session = userinfo.info.token;
                    }
                }
                if (session == null)
                {
                    FormLogin frmlgin = new FormLogin();
                    if (DialogResult.OK == frmlgin.ShowDialog())
                    {
                        session = frmlgin.m_session;
                    }
                    else
                    {
                        return arrSesstion;
                    }
                }

                if (session != null)
                {
                    FormSaveFile2 frmSavef = new FormSaveFile2(filePath, true);
                    DialogResult ret = frmSavef.ShowDialog();
                    if (DialogResult.OK == ret)
                    {
                        arrSesstion[0] = session;
                        arrSesstion[1] = frmSavef.m_filePostURL;
                        FormUpload frmUpf = new FormUpload(filePath, fileName, frmSavef.m_filePostURL, frmSavef.m_filePostUploadTaskId);
                        DialogResult ret1 = frmUpf.ShowDialog();
                        if (ret1 == DialogResult.OK)
                        {
                            //生成外链
                            FormGetShareLink frmGetf = new FormGetShareLink(fileName, frmSavef.m_filePostUploadId);
                            frmGetf.ShowDialog(); 
                        }
                    }
                    else if (DialogResult.Yes == ret)
                    {
                        //直接生成外链
                        FormGetShareLink frmGetf = new FormGetShareLink(fileName, frmSavef.m_filePostUploadId);
                        frmGetf.ShowDialog(); 
                    }
                    else if (DialogResult.Abort == ret)
                    {
                        try
                        {
                            CommonWindow.XMLData.UserInfoTools.writeFile(userinfo.info.user, userinfo.info.pass, "", "", userinfo.info.tabName, userinfo.info.folderPath);
                            session = null;
                            arrSesstion = shareFile(session, filePath, fileName);
                        }
                        catch (Exception retexception)
                        {
                            MessageBox.Show(retexception.Message);
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return arrSesstion;
        }

        /// <summary>
        /// Returns [session, temp path of the downloaded file]; [1] stays null unless FormDownload
        /// returns OK. Unlike saveFile and shareFile there is no try/catch here, so exceptions from
        /// reading the file, from the dialogs or from the recursive call reach the caller.
        /// </summary>
        public static string[] selectFile(string session, string filter)
        {
            session = null;
            string[] arrSesstion = new string[2];
            UserInfo userinfo = UserInfoTools.readFile();
            if (CommonTools.checkForceUpdate(userinfo))
            {
                CommonTools.checkUpdate(true);
                return arrSesstion;
            }
            if (null != userinfo)
            {
                if (userinfo.info.token != "")
                {
                    session = userinfo.info.token;
                }
            }
            if (session == null)
            {
                FormLogin frmlgin = new FormLogin();
                if (DialogResult.OK == frmlgin.ShowDialog())
                {
                    session = frmlgin.m_session;
                }
                else
                {
                    return arrSesstion;
                }
            }

            if (session != null)
            {
                // The filter is passed unchanged to FormOpenFile2. The selection it records (file
                // name, URL, folder name and folder ID) then drives FormDownload.
                FormOpenFile2 frmOpenf = new FormOpenFile2(filter);
                DialogResult ret = frmOpenf.ShowDialog();
                if (DialogResult.OK == ret)
                {
                    arrSesstion[0] = session;
                    FormDownload frmDownf = new FormDownload(frmOpenf.m_selectedFileName, frmOpenf.m_selectedFileURL,frmOpenf.m_strSelectFolderName, frmOpenf.m_strSelectFolerID);
                    DialogResult ret1 = frmDownf.ShowDialog();
                    if (ret1 == DialogResult.OK)
                    {
                        arrSesstion[1] = frmDownf.m_tmpFilePath;
                    }

                }
                else if (DialogResult.Abort == ret)
                  {
                        //删除token
                        CommonWindow.XMLData.UserInfoTools.writeFile(userinfo.info.user, userinfo.info.pass, "", "", userinfo.info.tabName, userinfo.info.folderPath);
                       
                        session = null;
                        // The recursive call rereads the file, finds token "" and shows FormLogin;
                        // its result replaces this array.
                        arrSesstion = selectFile(session, filter);
                }
            }
                return arrSesstion;
        }

        /// <summary>
        /// Shows FormOption after the usual login path. arrSesstion is never filled here and the
        /// recursive calls' results are discarded, so callers always receive two nulls, whatever
        /// the user does.
        /// </summary>
        public static string[] configShow(string session)
        {
            session = null;
            string[] arrSesstion = new string[2];
            UserInfo userinfo = UserInfoTools.readFile();
            if (CommonTools.checkForceUpdate(userinfo))
            {
                CommonTools.checkUpdate(true);
                return arrSesstion;
            }
            if (null != userinfo)
            {
                if (userinfo.info.token != "")
                {
                    session = userinfo.info.token;
                }
            }
            if (session == null)
            {
                FormLogin frmlgin = new FormLogin();
                if (DialogResult.OK == frmlgin.ShowDialog())
                {
                    session = frmlgin.m_session;
                }
                else
                {
                    return arrSesstion;
                }
            }

            if (session != null)
            {
                FormOption frmOption = new FormOption();
                DialogResult ret = frmOption.ShowDialog();
                if (DialogResult.OK == ret)
                {
                    // The file is read again so that the token is cleared on top of whatever is
                    // stored after FormOption closes, rather than on the copy read at the start of
                    // this call.
                    if (frmOption.bLogout)
                    {
                        userinfo = UserInfoTools.readFile();
                        //删除token
                        CommonWindow.XMLData.UserInfoTools.writeFile(userinfo.info.user, userinfo.info.pass, "", "", userinfo.info.tabName, userinfo.info.folderPath);
                        // bool.ToString() stores "True" or "False", so this case-sensitive Equals
                        // matches what setEnabelFolderPath wrote. A stored True is written back
                        // after the token is cleared.
                        if (null != userinfo.info.enableFolderPath && userinfo.info.enableFolderPath.Equals("True"))
                        {
                            CommonWindow.XMLData.UserInfoTools.setEnabelFolderPath(true);
                        }
                        session = null;
                        // Restarts the options flow; that call finds token "" and shows the login
                        // form, and its result is ignored.
                        configShow(null);
                    }
                }
                else if (DialogResult.Abort == ret)
                {
                        //删除token
                        CommonWindow.XMLData.UserInfoTools.writeFile(userinfo.info.user, userinfo.info.pass, "", "", userinfo.info.tabName, userinfo.info.folderPath);
                        // Same steps as the logout branch above, but applied to the copy of
                        // userinfo read at the start of this call.
                        if (null != userinfo.info.enableFolderPath && userinfo.info.enableFolderPath.Equals("True"))
                        {
                            CommonWindow.XMLData.UserInfoTools.setEnabelFolderPath(true);
                        }
                        session = null;
                        configShow(session);
                }
            }


            return arrSesstion;
        }
        /// <summary>
        /// True only for a non-empty string whose every char is a decimal digit: "123" is true,
        /// while null, "", "-1" and "1.5" are false. Char.IsDigit accepts any Unicode decimal
        /// digit, so digits from other scripts also pass. Passing does not mean the value fits an
        /// int: twenty nines overflow Int32.
        /// </summary>
        public static bool isNumberic(string _string)
        {

            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char c in _string)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Runs the method once after delayInMilliseconds on a thread-pool thread, since AutoReset
        /// is false; disposing the returned timer before it fires cancels the call. The Timer
        /// constructor rejects a delay of 0 or less, so such a delay lands in the catch and returns
        /// null without ever running the method.
        /// </summary>
        public static IDisposable SetTimeout(Action method, int delayInMilliseconds)
        {
            try
            {
                var timer = new System.Timers.Timer(delayInMilliseconds);
                // The method runs off the UI thread, so anything it does to controls must go
                // through runOnUI.
                timer.Elapsed += delegate { method(); };
                timer.AutoReset = false;
                timer.Enabled = true;
                timer.Start();

                return timer;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /*
         * 回调在线程池线程上，转到界面线程
         */
        public static void runOnUI(Control control, Action act)
        {
            // Invoke blocks the calling thread until act has run on the thread that owns the
            // control. Exceptions from act, from a control without a handle, or from a control
            // disposed between the IsDisposed check and Invoke are all swallowed, so act can end
            // up not running with no sign of it.
            try
            {
                if (!control.IsDisposed)
                {
                    control.Invoke(act);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Schedules the check rather than running it: 10 s after the call normally, or 1 ms when
        /// checkUpdateInOptionForm is true, which is what the login flows pass. The work then runs
        /// on a timer thread, so its message box appears off the UI thread.
        /// </summary>
        public static void checkUpdate(Boolean checkUpdateInOptionForm)
        {
            int delaytime = 10000;
                if(checkUpdateInOptionForm)
                {
                    delaytime = 1;
                }
                Action act = new Action(delegate()
                {
                    // Reset restores every setting in Properties.Settings.Default to its default,
                    // not only DefaultUpdateURL. The URL builders in CommonURLs therefore read
                    // default values afterwards too.
                    Properties.Settings.Default.Reset();
                    // These defaults apply when update.config is missing or lacks an element;
                    // NowVersion, SubVersion and latestUrl each override their own default
                    // independently.
                    string NowVersion = "2113053113360000";
                    string SubVersion = "10.0.0.0";
                    string sLatestPatchURL = Properties.Settings.Default.DefaultUpdateURL;
                    
                    try
                    {
                        System.Reflection.Assembly assem = System.Reflection.Assembly.GetAssembly(typeof(CommonTools));
                        string file = assem.CodeBase;
                        // Same config location as in checkForceUpdate: the update.config beside
                        // the assembly.
                        file = file.Substring(0, file.LastIndexOf('/') + 1) + "update.config";
                        XmlDocument xml = new XmlDocument();
                        xml.Load(file);
                        XmlElement xmlElem = xml.DocumentElement;
                        XmlNodeList nodeTemp = xmlElem.GetElementsByTagName("NowVersion");
                        if(0 < nodeTemp.Count)
                        {
                            NowVersion = nodeTemp.Item(0).InnerText;
                        }

                        nodeTemp = xmlElem.GetElementsByTagName("SubVersion");
                        if(0 < nodeTemp.Count)
                        {
                            SubVersion = nodeTemp.Item(0).InnerText;
                        }

                        nodeTemp = xmlElem.GetElementsByTagName("latestUrl");
                        if (0 < nodeTemp.Count)
                        {
                            sLatestPatchURL = nodeTemp.Item(0).InnerText;
                        }
                    }
                    catch (Exception)
                    { 
                    }

                    try
                    {
                        // If no user file can be read, readFile returns null, the access to info
                        // throws, and the catch below handles it like any other failure.
                        UserInfo info = UserInfoTools.readFile();
                        // Passes the stored autoupdate string and the caller's flag to
                        // CommonUpdateFTP, along with credentials, the patch URL and both
                        // versions; getUpdateXML is the only call made on it here.
                        CommonUpdateFTP updateftp = new CommonUpdateFTP(info.info.autoupdate, checkUpdateInOptionForm, "updateuser", "PASSWORD_PLACEHOLDER", sLatestPatchURL, NowVersion, SubVersion);

                         updateftp.getUpdateXML();

                    }
                    catch(Exception)
                    {
                        // Only a check started with checkUpdateInOptionForm true reports a
                        // failure; the background check started with false fails silently.
                        if (checkUpdateInOptionForm)
                        {
                            MessageBox.Show("检查更新失败，请检查网络是否正常", "更新提醒");
                        }
                    }
                });

                // The returned timer is not kept, so the scheduled check cannot be cancelled from
                // here.
                SetTimeout(act, delaytime);
        }
    }
}
