/*
 * Share-link dialog that posts a request to the share-link URL when it loads, asking for a link to
 * m_contentID. It then shows the returned link and keeps its ID in m_linkID for the cancel-share
 * button. Replies arrive on background threads through CommonHTTP and are stored in m_responseXML.
 * They are then handed to a UI-thread method through CommonTools.runOnUI, which parses them. A
 * network error from either request goes to callback_reqHttpError, which shows the message. It
 * also re-enables the cancel button only while a link is still displayed.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using CommonWindow.XMLData;

namespace CommonWindow
{
    /*
     * 分享链接Dialog
     */
    public partial class FormGetShareLink : Form
    {
        private string m_fileName;
        private string m_contentID;
        private string m_linkID;
        private string m_responseXML;

        public FormGetShareLink(string fileName, string contentID)
        {
            InitializeComponent();
            description.Text = "";

            m_fileName = fileName;
            m_contentID = contentID;
            this.Text = "欢迎使用云盘-分享：" + m_fileName;
        }

        /*
         * 窗口打开时：请求分享链接
         */
        private void FormGetShareLink_Load(object sender, EventArgs e)
        {
            UserInfo info = UserInfoTools.readFile();
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_getLinkResponse), new Action<string>(this.callback_reqHttpError));
            description.ForeColor = System.Drawing.Color.Green;
            description.Text = "正在生成分享链接……";
            c.sendHTTPRequest(CommonURLs.getShareLinkURL(), CommonXML.serializeGetShareLinkXML(info.info.user, m_contentID), true);
        }

        private void callback_getLinkResponse(string responseXML)
        {
            // Stored in the field because showLink takes no arguments.
            m_responseXML = responseXML;
            CommonTools.runOnUI(this, new Action(showLink));
        }

        private void showLink()
        {
            // One-element array used as an output slot for the link ID; the parser returns null
            // for the link when it fails.
            string[] rv = new string[1];
            string link = CommonXML.parseGetShareLinkResponseXML(m_responseXML, rv);
            if (link == null)
            {
                setDes("获取分享链接失败！", false);
                return;
            }
            m_linkID = rv[0];
            linkText.Text = link;
            delBtn.Enabled = true;
            setDes("分享链接已生成", true);
        }

        private void callback_delLinkResponse(string responseXML)
        {
            m_responseXML = responseXML;
            CommonTools.runOnUI(this, new Action(showDelLink));
        }

        private void showDelLink()
        {
            // Starts empty, so unparseable XML or a missing resultCode attribute falls to the
            // failure branch; GetAttribute also returns an empty string when the attribute is
            // absent.
            string resultCode = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(m_responseXML);
                resultCode = xmlDoc.DocumentElement.GetAttribute("resultCode");
            }
            catch (Exception)
            {
            }
            if (resultCode.Equals("0"))
            {
                linkText.Text = "";
                setDes("已取消分享", true);
            }
            else
            {
                // Re-enabled so the user can retry the cancellation.
                delBtn.Enabled = true;
                setDes("取消分享失败！", false);
            }
        }

        private void callback_reqHttpError(string errorMsg)
        {
            CommonTools.runOnUI(this, new Action(delegate()
            {
                // For example, after a successful cancel cleared linkText, a later error leaves
                // the button disabled.
                delBtn.Enabled = m_linkID != null && linkText.Text != "";
                setDes(errorMsg, false);
            }));
        }

        private void setDes(string des, bool succeed)
        {
            description.ForeColor = succeed ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            description.Text = des;
        }

        /*
         * 取消分享
         */
        private void delBtn_Click(object sender, EventArgs e)
        {
            UserInfo info = UserInfoTools.readFile();
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_delLinkResponse), new Action<string>(this.callback_reqHttpError));
            // Disabled while the request is pending; showDelLink or callback_reqHttpError decides
            // whether to enable it again.
            delBtn.Enabled = false;
            c.sendHTTPRequest(CommonURLs.getShareLinkURL(), CommonXML.serializeDelShareLinkXML(info.info.user, m_linkID), true);
        }
    }
}
