/*
 * Fetches an update descriptor from m_url over FTP or HTTP with the given credentials, and reads
 * NowVersion, SubVersion, force, downloadUrl and description from it. isNewer compares these
 * fields with the running version. When a newer version is marked force, the running version is
 * recorded as needing an update. A download prompt is shown only when auto-update is on or the
 * check was started from the options form. A check from the options form that finds no newer
 * version says the program is already up to date.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CommonWindow.XMLData;

namespace CommonWindow
{
    /*
     * 检查更新：读取服务器上的更新描述（ftp:// 或 http:// 地址）
     */
    class CommonUpdateFTP
    {
        private string m_autoupdate;
        private bool m_checkUpdateInOptionForm;
        private string m_user;
        private string m_password;
        private string m_url;
        private string m_nowVersion;
        private string m_subVersion;

        public CommonUpdateFTP(string autoupdate, bool checkUpdateInOptionForm, string user, string password, string url, string nowVersion, string subVersion)
        {
            m_autoupdate = autoupdate;
            m_checkUpdateInOptionForm = checkUpdateInOptionForm;
            m_user = user;
            m_password = password;
            m_url = url;
            m_nowVersion = nowVersion;
            m_subVersion = subVersion;
        }

        /*
         * 服务器版本是否比当前版本新：先比 NowVersion，相同时再比 SubVersion
         */
        internal static bool isNewer(string serverNowVersion, string serverSubVersion, string nowVersion, string subVersion)
        {
            // Both NowVersion values must be whole numbers, and long.Parse throws otherwise. For
            // example, a server value of "3" against a local "2" returns true whatever the
            // SubVersion.
            long serverNow = long.Parse(serverNowVersion.Trim());
            long now = long.Parse(nowVersion.Trim());
            if (serverNow != now)
            {
                return serverNow > now;
            }
            // Reached only when the NowVersion values are equal. Version compares each part as a
            // number, so "1.2.10" is newer than "1.2.9", and each string needs at least two
            // dot-separated numbers or the constructor throws.
            return new Version(serverSubVersion.Trim()) > new Version(subVersion.Trim());
        }

        /*
         * 读取更新描述并提示
         */
        public void getUpdateXML()
        {
            // The scheme of m_url decides whether an FTP or HTTP request is created.
            WebRequest request = WebRequest.Create(m_url);
            request.Credentials = new NetworkCredential(m_user, m_password);
            XmlDocument xml = new XmlDocument();
            // With no resolver, no external DTD or entity is fetched while the descriptor loads.
            xml.XmlResolver = null;
            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    xml.LoadXml(reader.ReadToEnd());
                }
            }
            XmlElement root = xml.DocumentElement;
            // All five elements must be present: Item(0) returns null for a missing tag, and
            // reading InnerText then throws out of this method, since nothing here catches it.
            string nowVersion = root.GetElementsByTagName("NowVersion").Item(0).InnerText;
            string subVersion = root.GetElementsByTagName("SubVersion").Item(0).InnerText;
            // Only "true" in any letter case, after trimming, counts as forced; any other text
            // means optional.
            bool force = root.GetElementsByTagName("force").Item(0).InnerText.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            string downloadUrl = root.GetElementsByTagName("downloadUrl").Item(0).InnerText;
            string description = root.GetElementsByTagName("description").Item(0).InnerText;

            if (isNewer(nowVersion, subVersion, m_nowVersion, m_subVersion))
            {
                if (force)
                {
                    //强制更新：更新前不能登录、打开和保存
                    UserInfoTools.setForceUpdate(m_nowVersion, m_subVersion);
                }
                // The auto-update setting arrives as text and counts only when it equals "true".
                if ("true".Equals(m_autoupdate, StringComparison.OrdinalIgnoreCase) || m_checkUpdateInOptionForm)
                {
                    string text = "发现新版本：" + subVersion + "\r\n" + description + "\r\n";
                    text += force ? "此版本必须更新后才能继续使用，是否立即下载？" : "是否立即下载？";
                    if (DialogResult.Yes == MessageBox.Show(text, "更新提醒", MessageBoxButtons.YesNo))
                    {
                        try
                        {
                            // Opening the URL uses the shell's default handler; any failure is
                            // ignored and nothing is shown.
                            Process.Start(downloadUrl);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (m_checkUpdateInOptionForm)
            {
                MessageBox.Show("当前已是最新版本！", "更新提醒");
            }
        }
    }
}
