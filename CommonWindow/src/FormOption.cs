/*
 * Settings dialog that shows the account, two saved checkboxes and disk space, and can log out.
 * Both server requests share one error callback; each success callback stores the reply in
 * m_responseXML and schedules a UI-thread method to parse it. An expired login on the disk query
 * closes the dialog with Abort; a successful logout closes it with OK.
 */
using System;
using System.Windows.Forms;
using CommonWindow.XMLData;

namespace CommonWindow
{
    /*
     * 设置Dialog
     */
    public partial class FormOption : Form
    {
        /// <summary>
        /// Set to true only in logoutDone, together with DialogResult.OK.
        /// </summary>
        public bool bLogout;//已退出登录
        /// <summary>
        /// Written by a response callback and read by the UI-thread step that callback schedules.
        /// </summary>
        private string m_responseXML;

        public FormOption()
        {
            InitializeComponent();
            description.Text = "";

            UserInfo info = UserInfoTools.readFile();
            accountLabel.Text = "当前账号：" + info.info.user;
            // autoupdate matches "true" in any case, while enableFolderPath below must be exactly
            // "True".
            autoUpdateBox.Checked = "true".Equals(info.info.autoupdate, StringComparison.OrdinalIgnoreCase);
            folderPathBox.Checked = "True".Equals(info.info.enableFolderPath);
            // Handlers are attached after the initial Checked values are set, so loading the form
            // does not write the settings back.
            autoUpdateBox.CheckedChanged += new EventHandler(autoUpdateBox_CheckedChanged);
            folderPathBox.CheckedChanged += new EventHandler(folderPathBox_CheckedChanged);
        }

        /*
         * 窗口打开时：查询空间
         */
        private void FormOption_Load(object sender, EventArgs e)
        {
            UserInfo info = UserInfoTools.readFile();
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_diskInfoResponse), new Action<string>(this.callback_reqHttpError));
            c.sendHTTPRequest(CommonURLs.getDiskInfoURL(), CommonXML.serializeDiskInfoRequestXML(info.info.user), true);
        }

        private void callback_diskInfoResponse(string responseXML)
        {
            m_responseXML = responseXML;
            CommonTools.runOnUI(this, new Action(showDiskInfo));
        }

        private void showDiskInfo()
        {
            string[] rv = new string[2];
            // Fills rv with rv[0] shown as free space and rv[1] as total; the returned code picks
            // the branch.
            string result = CommonXML.parseDiskInfoResponseXML(m_responseXML, rv);
            if (result.Equals("0"))
            {
                diskLabel.Text = "可用空间：" + rv[0] + " / 总空间：" + rv[1];
            }
            else if (result.Equals("200000401"))
            {
                //登录已失效，重新登录
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
            else
            {
                description.Text = "获取空间信息失败！";
            }
        }

        private void callback_logoutResponse(string responseXML)
        {
            m_responseXML = responseXML;
            CommonTools.runOnUI(this, new Action(logoutDone));
        }

        private void logoutDone()
        {
            string[] rv = new string[2];
            if (CommonXML.parseLogoutResponseXML(m_responseXML, rv).Equals("0"))
            {
                bLogout = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // Re-enabled so the user can retry after logoutBtn_Click disabled it.
                logoutBtn.Enabled = true;
                description.Text = "退出登录失败！" + rv[1];
            }
        }

        private void callback_reqHttpError(string errorMsg)
        {
            // Shared by both requests, so a failed disk query also re-enables the logout button
            // and shows its error text.
            CommonTools.runOnUI(this, new Action(delegate()
            {
                logoutBtn.Enabled = true;
                description.Text = errorMsg;
            }));
        }

        private void autoUpdateBox_CheckedChanged(object sender, EventArgs e)
        {
            // Saved immediately on every change.
            UserInfoTools.setAutoUpdate(autoUpdateBox.Checked);
        }

        private void folderPathBox_CheckedChanged(object sender, EventArgs e)
        {
            UserInfoTools.setEnabelFolderPath(folderPathBox.Checked);
        }

        /*
         * 检查更新
         */
        private void updateBtn_Click(object sender, EventArgs e)
        {
            CommonTools.checkUpdate(true);
        }

        /*
         * 退出登录
         */
        private void logoutBtn_Click(object sender, EventArgs e)
        {
            UserInfo info = UserInfoTools.readFile();
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_logoutResponse), new Action<string>(this.callback_reqHttpError));
            // Disabled before sending so a second click cannot start another request; logoutDone
            // or the error callback enables it again.
            logoutBtn.Enabled = false;
            c.sendHTTPRequest(CommonURLs.getlogoutURL(), CommonXML.serializeLogoutRequestXML(info.info.user, info.info.token, info.info.loginId), true);
        }
    }
}
