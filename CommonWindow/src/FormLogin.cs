/*
 * Runs a login dialog with two modes, account and password or phone number and SMS code, and sends
 * each request over HTTP through CommonHTTP with a success callback and an error callback. A click
 * handler fills the shared fields m_GetMsgAccount, m_phoneMessage, m_fetionToken and
 * m_UnifyLoginSecInfo before sending, because XmlReaderLogin later builds the reply's decryption
 * key from whichever of them is set. When a login reply parses as a success, the saved user record
 * is rewritten through UserInfoTools, m_session receives the returned token, and the form closes
 * with DialogResult.OK. The mode buttons switch a tab control, whose handler swaps the two input
 * panels; the chosen mode and the last user are read back from the saved record the next time the
 * form is built and loaded. Requesting an SMS code starts a background thread that counts the code
 * button down from 30 seconds.
 */
using CommonWindow.XMLData;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;



namespace CommonWindow
{
    public class FormLogin : Form
    {
        /// <summary>
        /// Disposed by Dispose when it is non-null; InitializeComponent does not assign it.
        /// </summary>
        private IContainer components;

        private Button button1;

        private Button getMsgNum;

        private LinkLabel linkLabel1;

        private LinkLabel linkLabel2;

        private Label label4;

        private Label description;

        private TabControl tabControl1;

        private TabPage tabPage1;

        private TabPage tabPage2;

        private TabControl tabControl2;

        private TabPage tabPage3;

        /// <summary>
        /// Spinner made visible when a request is sent and hidden again by the response callbacks
        /// and by the failure paths of XmlReaderLogin.
        /// </summary>
        public PictureBox loading;

        private Button button2;

        private Button button3;

        private PictureBox pictureBox5;

        private Panel panel2;

        private Panel panel1;

        private FlowLayoutPanel flowLayoutPanel2;

        private PictureBox pictureBox2;

        /// <summary>
        /// Password box; its text also serves as the placeholder, so it is shown unmasked while it
        /// holds m_feixinPassTip.
        /// </summary>
        public TextBox fxPass;

        private FlowLayoutPanel flowLayoutPanel1;

        private PictureBox pictureBox1;

        public TextBox fxAccount;

        /// <summary>
        /// Becomes the form's AcceptButton while the account panel is showing, so Enter submits the
        /// account login.
        /// </summary>
        public Button fxLogin;

        private FlowLayoutPanel flowLayoutPanel4;

        private PictureBox pictureBox4;

        private TextBox txPhoneMessage;

        private FlowLayoutPanel flowLayoutPanel3;

        private PictureBox pictureBox3;

        public TextBox tbPhoneNum;

        /// <summary>
        /// Receives the login token after a decrypted reply is accepted, and is reset to null by
        /// callback_reqHttpError.
        /// </summary>
        public string m_session;

        public string m_phoneNum;

        /// <summary>
        /// Secret of the current attempt: the SMS code in SMS mode or the trimmed password in
        /// account mode; it feeds the key derivation and is saved through protectPass.
        /// </summary>
        public string m_phoneMessage;

        /// <summary>
        /// Credential read from a credential reply; while it is non-null it takes priority over
        /// every other key source in XmlReaderLogin.
        /// </summary>
        public string m_fetionToken;

        /// <summary>
        /// SHA-1 digest set by fxLogin_Click; XmlReaderLogin uses it directly as the key base,
        /// without hashing it first.
        /// </summary>
        public string m_UnifyLoginSecInfo;

        /// <summary>
        /// Account sent in requests; after a decrypted login reply it is replaced by the account
        /// the server returned.
        /// </summary>
        private string m_GetMsgAccount;

        /// <summary>
        /// Mode value sent with the SMS code request; getMsgNum_Click sets it to "0".
        /// </summary>
        private string m_GetMsgMode;

        /// <summary>
        /// Request type sent with the SMS code request; getMsgNum_Click sets it to "3".
        /// </summary>
        private string m_GetMsgReqType;

        public string m_loginVersion;

        /// <summary>
        /// The m_login* fields below are filled from elements of the decrypted login reply; only
        /// the token and the login id are written to the saved record.
        /// </summary>
        private string m_loginUsrPwd;

        private string m_loginImspwd;

        private string m_loginId;

        private string m_loginDomain;

        private string m_loginNextSecInfo;

        private string m_loginAccount;

        private string m_logintoken;

        private string m_loginExpiryDate;

        /// <summary>
        /// "tabPage1" for account login and "tabPage2" for SMS login; it is saved as the record's
        /// tab name so the next start opens the same mode.
        /// </summary>
        private string m_loginTabPage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls. tabControl2 sits at a negative offset, which pushes its tab strip
        /// out of the client area, and tabControl1 sits at x=463, to the right of the
        /// 393-pixel-wide client area, so its tabs are switched through button2 and button3
        /// instead.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormLogin));
            this.tabControl2 = new TabControl();
            this.tabPage3 = new TabPage();
            this.panel2 = new Panel();
            this.button1 = new Button();
            this.getMsgNum = new Button();
            this.flowLayoutPanel4 = new FlowLayoutPanel();
            this.pictureBox4 = new PictureBox();
            this.txPhoneMessage = new TextBox();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this.pictureBox3 = new PictureBox();
            this.tbPhoneNum = new TextBox();
            this.panel1 = new Panel();
            this.fxLogin = new Button();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.pictureBox2 = new PictureBox();
            this.fxPass = new TextBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.fxAccount = new TextBox();
            this.pictureBox5 = new PictureBox();
            this.button3 = new Button();
            this.button2 = new Button();
            this.loading = new PictureBox();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.label4 = new Label();
            this.description = new Label();
            this.linkLabel2 = new LinkLabel();
            this.linkLabel1 = new LinkLabel();
            this.tabControl2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)this.pictureBox4).BeginInit();
            this.flowLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)this.pictureBox3).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.pictureBox5).BeginInit();
            ((ISupportInitialize)this.loading).BeginInit();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage3);
            this.tabControl2.Location = new Point(-7, -28);
            this.tabControl2.Margin = new Padding(4);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.Padding = new Point(0, 0);
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new Size(674, 340);
            this.tabControl2.TabIndex = 0;
            this.tabControl2.TabStop = false;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = Color.Transparent;
            this.tabPage3.BackgroundImage = (Image)resources.GetObject("tabPage3.BackgroundImage");
            this.tabPage3.Controls.Add(this.panel2);
            this.tabPage3.Controls.Add(this.panel1);
            this.tabPage3.Controls.Add(this.pictureBox5);
            this.tabPage3.Controls.Add(this.button3);
            this.tabPage3.Controls.Add(this.button2);
            this.tabPage3.Controls.Add(this.loading);
            this.tabPage3.Controls.Add(this.tabControl1);
            this.tabPage3.Controls.Add(this.label4);
            this.tabPage3.Controls.Add(this.description);
            this.tabPage3.Controls.Add(this.linkLabel2);
            this.tabPage3.Controls.Add(this.linkLabel1);
            this.tabPage3.Location = new Point(4, 25);
            this.tabPage3.Margin = new Padding(0);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(4);
            this.tabPage3.Size = new Size(666, 311);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "登录彩云                                                                                                         ";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.getMsgNum);
            this.panel2.Controls.Add(this.flowLayoutPanel4);
            this.panel2.Controls.Add(this.flowLayoutPanel3);
            this.panel2.Location = new Point(352, 83);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(294, 119);
            this.panel2.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.BackColor = Color.Transparent;
            this.button1.BackgroundImage = CommonWindow.Properties.Resources.bt_20;
            this.button1.BackgroundImageLayout = ImageLayout.Stretch;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Font = new Font("宋体", 9f);
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(186, 80);
            this.button1.Margin = new Padding(3, 2, 3, 2);
            this.button1.Name = "button1";
            this.button1.Size = new Size(91, 31);
            this.button1.TabIndex = 3;
            this.button1.Text = "登录";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // getMsgNum
            // 
            this.getMsgNum.BackColor = Color.Transparent;
            this.getMsgNum.BackgroundImage = CommonWindow.Properties.Resources.bt_30;
            this.getMsgNum.BackgroundImageLayout = ImageLayout.Stretch;
            this.getMsgNum.FlatAppearance.BorderColor = Color.Silver;
            this.getMsgNum.FlatStyle = FlatStyle.Flat;
            this.getMsgNum.Font = new Font("宋体", 9f);
            this.getMsgNum.ForeColor = Color.Black;
            this.getMsgNum.Location = new Point(16, 80);
            this.getMsgNum.Margin = new Padding(3, 2, 3, 2);
            this.getMsgNum.Name = "getMsgNum";
            this.getMsgNum.Size = new Size(159, 31);
            this.getMsgNum.TabIndex = 2;
            this.getMsgNum.Text = "免费获取短信密码";
            this.getMsgNum.UseVisualStyleBackColor = false;
            this.getMsgNum.Click += new EventHandler(this.getMsgNum_Click);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.BackColor = Color.White;
            this.flowLayoutPanel4.BackgroundImage = (Image)resources.GetObject("flowLayoutPanel4.BackgroundImage");
            this.flowLayoutPanel4.BackgroundImageLayout = ImageLayout.Stretch;
            this.flowLayoutPanel4.Controls.Add(this.pictureBox4);
            this.flowLayoutPanel4.Controls.Add(this.txPhoneMessage);
            this.flowLayoutPanel4.Location = new Point(16, 43);
            this.flowLayoutPanel4.Margin = new Padding(0);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new Size(263, 30);
            this.flowLayoutPanel4.TabIndex = 2;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackgroundImage = CommonWindow.Properties.Resources.login_text;
            this.pictureBox4.Location = new Point(1, 5);
            this.pictureBox4.Margin = new Padding(1, 5, 1, 1);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(20, 20);
            this.pictureBox4.TabIndex = 0;
            this.pictureBox4.TabStop = false;
            // 
            // txPhoneMessage
            // 
            this.txPhoneMessage.BorderStyle = BorderStyle.None;
            this.txPhoneMessage.Font = new Font("宋体", 10f);
            this.txPhoneMessage.ImeMode = ImeMode.Disable;
            this.txPhoneMessage.Location = new Point(23, 5);
            this.txPhoneMessage.Margin = new Padding(1, 5, 1, 1);
            this.txPhoneMessage.MaxLength = 16;
            this.txPhoneMessage.Name = "txPhoneMessage";
            this.txPhoneMessage.Size = new Size(228, 20);
            this.txPhoneMessage.TabIndex = 0;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.BackColor = Color.White;
            this.flowLayoutPanel3.BackgroundImage = (Image)resources.GetObject("flowLayoutPanel3.BackgroundImage");
            this.flowLayoutPanel3.BackgroundImageLayout = ImageLayout.Stretch;
            this.flowLayoutPanel3.Controls.Add(this.pictureBox3);
            this.flowLayoutPanel3.Controls.Add(this.tbPhoneNum);
            this.flowLayoutPanel3.Location = new Point(16, 4);
            this.flowLayoutPanel3.Margin = new Padding(0);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new Size(263, 30);
            this.flowLayoutPanel3.TabIndex = 1;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = CommonWindow.Properties.Resources.login_mobile;
            this.pictureBox3.Location = new Point(1, 5);
            this.pictureBox3.Margin = new Padding(1, 5, 1, 1);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(20, 20);
            this.pictureBox3.TabIndex = 0;
            this.pictureBox3.TabStop = false;
            // 
            // tbPhoneNum
            // 
            this.tbPhoneNum.BorderStyle = BorderStyle.None;
            this.tbPhoneNum.Font = new Font("宋体", 10f);
            this.tbPhoneNum.Location = new Point(23, 5);
            this.tbPhoneNum.Margin = new Padding(1, 5, 1, 1);
            this.tbPhoneNum.Name = "tbPhoneNum";
            this.tbPhoneNum.Size = new Size(228, 20);
            this.tbPhoneNum.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.fxLogin);
            this.panel1.Controls.Add(this.flowLayoutPanel2);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Location = new Point(52, 83);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(294, 119);
            this.panel1.TabIndex = 0;
            // 
            // fxLogin
            // 
            this.fxLogin.BackgroundImage = CommonWindow.Properties.Resources.bt_20;
            this.fxLogin.BackgroundImageLayout = ImageLayout.Stretch;
            this.fxLogin.FlatStyle = FlatStyle.Flat;
            this.fxLogin.Font = new Font("宋体", 9f);
            this.fxLogin.ForeColor = Color.White;
            this.fxLogin.Location = new Point(186, 80);
            this.fxLogin.Margin = new Padding(3, 2, 3, 2);
            this.fxLogin.Name = "fxLogin";
            this.fxLogin.Size = new Size(91, 31);
            this.fxLogin.TabIndex = 2;
            this.fxLogin.Text = "登录";
            this.fxLogin.UseVisualStyleBackColor = true;
            this.fxLogin.Click += new EventHandler(this.fxLogin_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = Color.Transparent;
            this.flowLayoutPanel2.BackgroundImage = (Image)resources.GetObject("flowLayoutPanel2.BackgroundImage");
            this.flowLayoutPanel2.BackgroundImageLayout = ImageLayout.Stretch;
            this.flowLayoutPanel2.Controls.Add(this.pictureBox2);
            this.flowLayoutPanel2.Controls.Add(this.fxPass);
            this.flowLayoutPanel2.Location = new Point(16, 43);
            this.flowLayoutPanel2.Margin = new Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new Size(263, 30);
            this.flowLayoutPanel2.TabIndex = 1;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = CommonWindow.Properties.Resources.pw1;
            this.pictureBox2.Location = new Point(1, 5);
            this.pictureBox2.Margin = new Padding(1, 5, 1, 1);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(20, 20);
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // fxPass
            // 
            this.fxPass.BorderStyle = BorderStyle.None;
            this.fxPass.Font = new Font("宋体", 10f);
            this.fxPass.ImeMode = ImeMode.Disable;
            this.fxPass.Location = new Point(23, 5);
            this.fxPass.Margin = new Padding(1, 5, 1, 1);
            this.fxPass.MaxLength = 16;
            this.fxPass.Name = "fxPass";
            this.fxPass.PasswordChar = '*';
            this.fxPass.Size = new Size(228, 20);
            this.fxPass.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = Color.Transparent;
            this.flowLayoutPanel1.BackgroundImage = (Image)resources.GetObject("flowLayoutPanel1.BackgroundImage");
            this.flowLayoutPanel1.BackgroundImageLayout = ImageLayout.Stretch;
            this.flowLayoutPanel1.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel1.Controls.Add(this.fxAccount);
            this.flowLayoutPanel1.Location = new Point(16, 4);
            this.flowLayoutPanel1.Margin = new Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(263, 30);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = CommonWindow.Properties.Resources.usr1;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Zoom;
            this.pictureBox1.Location = new Point(1, 5);
            this.pictureBox1.Margin = new Padding(1, 5, 1, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(20, 20);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // fxAccount
            // 
            this.fxAccount.BorderStyle = BorderStyle.None;
            this.fxAccount.Font = new Font("宋体", 10f);
            this.fxAccount.Location = new Point(23, 5);
            this.fxAccount.Margin = new Padding(1, 5, 1, 1);
            this.fxAccount.Name = "fxAccount";
            this.fxAccount.Size = new Size(228, 20);
            this.fxAccount.TabIndex = 0;
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackgroundImage = CommonWindow.Properties.Resources.split;
            this.pictureBox5.Location = new Point(69, 64);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(260, 1);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox5.TabIndex = 2;
            this.pictureBox5.TabStop = false;
            // 
            // button3
            // 
            this.button3.BackgroundImage = CommonWindow.Properties.Resources.bt_1;
            this.button3.FlatAppearance.BorderSize = 0;
            this.button3.FlatStyle = FlatStyle.Flat;
            this.button3.ForeColor = Color.White;
            this.button3.Location = new Point(169, 35);
            this.button3.Name = "button3";
            this.button3.Size = new Size(100, 30);
            this.button3.TabIndex = 8;
            this.button3.Text = "短信登录";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.BackgroundImage = CommonWindow.Properties.Resources.bt_1;
            this.button2.FlatAppearance.BorderSize = 0;
            this.button2.FlatStyle = FlatStyle.Flat;
            this.button2.ForeColor = Color.White;
            this.button2.Location = new Point(69, 35);
            this.button2.Name = "button2";
            this.button2.Size = new Size(100, 30);
            this.button2.TabIndex = 8;
            this.button2.Text = "帐号登录";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // loading
            // 
            this.loading.Image = CommonWindow.Properties.Resources.loading;
            this.loading.Location = new Point(325, 20);
            this.loading.Margin = new Padding(4);
            this.loading.Name = "loading";
            this.loading.Size = new Size(56, 45);
            this.loading.SizeMode = PictureBoxSizeMode.CenterImage;
            this.loading.TabIndex = 5;
            this.loading.TabStop = false;
            this.loading.Visible = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.ItemSize = new Size(72, 21);
            this.tabControl1.Location = new Point(463, 222);
            this.tabControl1.Margin = new Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new Point(0, 0);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(89, 85);
            this.tabControl1.TabIndex = 6;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = Color.Transparent;
            this.tabPage1.Location = new Point(4, 25);
            this.tabPage1.Margin = new Padding(0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new Size(81, 56);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "  帐号登录  ";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = Color.Transparent;
            this.tabPage2.Location = new Point(4, 25);
            this.tabPage2.Margin = new Padding(0);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new Size(81, 56);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "  短信登录  ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(242, 243);
            this.label4.Name = "label4";
            this.label4.Size = new Size(15, 15);
            this.label4.TabIndex = 8;
            this.label4.Text = "|";
            // 
            // description
            // 
            this.description.AutoSize = true;
            this.description.ForeColor = Color.Red;
            this.description.Location = new Point(83, 12);
            this.description.Margin = new Padding(4, 0, 4, 0);
            this.description.Name = "description";
            this.description.Size = new Size(87, 15);
            this.description.TabIndex = 8;
            this.description.Text = "          ";
            this.description.Click += new EventHandler(this.description_Click);
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new Point(264, 243);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(67, 15);
            this.linkLabel2.TabIndex = 7;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "注册帐号";
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(174, 243);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(67, 15);
            this.linkLabel1.TabIndex = 6;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "忘记密码";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // FormLogin
            // 
            this.AutoScaleDimensions = new SizeF(8f, 15f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(393, 284);
            this.Controls.Add(this.tabControl2);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogin";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "欢迎使用和彩云";
            this.Load += new EventHandler(this.FormLogin_Load);
            this.tabControl2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            ((ISupportInitialize)this.pictureBox4).EndInit();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            ((ISupportInitialize)this.pictureBox3).EndInit();
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.pictureBox5).EndInit();
            ((ISupportInitialize)this.loading).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Seconds left on the SMS code button; Counter resets it to 30 and counts it down.
        /// </summary>
        private int TimeNum = 30;

        /// <summary>
        /// Message text that the XmlReader* methods set and the callbacks copy into description; it
        /// is not cleared between requests.
        /// </summary>
        private string m_error = "";

        private string m_RetSec
        {
            get
            {
                return this.getMsgNum.Text;
            }
            set
            {
                this.getMsgNum.Text = value;
            }
        }

        /// <summary>
        /// Placeholder texts. A box whose text equals its tip counts as empty for the focus
        /// handlers and for the login checks.
        /// </summary>
        private string m_feixinAccountTip = "通行证号/手机号/邮箱";

        private string m_feixinPassTip = "请输入您的密码";

        private string m_phoneAccountTip = "请输入手机号";

        private string m_phonePassTip = "请输入短信密码";

        /// <summary>
        /// Picks the mode from the saved record: a tab name of "tabPage1" selects index 0, any
        /// other non-null name selects 1, and a missing file, info or name selects 0.
        /// </summary>
        public FormLogin()
        {
            this.InitializeComponent();
            // Turns off the cross-thread access check for all controls, so the response callbacks
            // can set control properties without an exception being raised.
            Control.CheckForIllegalCrossThreadCalls = false;
            UserInfo userInfo = UserInfoTools.readFile();
            if (userInfo != null)
            {
                if (userInfo.info != null)
                {
                    if (userInfo.info.tabName != null)
                    {
                        if (userInfo.info.tabName.Equals("tabPage1"))
                        {
                            this.tabControl1.SelectedIndex = 0;
                        }
                        else
                        {
                            this.tabControl1.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        this.tabControl1.SelectedIndex = 0;
                    }
                }
                else
                {
                    this.tabControl1.SelectedIndex = 0;
                }
            }
            else
            {
                this.tabControl1.SelectedIndex = 0;
            }
            // Called directly because setting SelectedIndex to 0 when it is already 0 raises no
            // SelectedIndexChanged, and the panels and styling would otherwise stay unapplied.
            this.tabControl1_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Clears a box's placeholder when it gains focus. For the password box the text is then
        /// empty, which no longer equals the tip, so the mask '*' is switched on before typing
        /// starts.
        /// </summary>
        private void gotFocusByText(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string tip = "";
            // A sender that is none of the four boxes keeps an empty tip, and the checks below
            // then compare against "".
            if (textBox.Equals(this.fxAccount))
            {
                tip = this.m_feixinAccountTip;
            }
            else if (textBox.Equals(this.fxPass))
            {
                tip = this.m_feixinPassTip;
            }
            else if (textBox.Equals(this.tbPhoneNum))
            {
                tip = this.m_phoneAccountTip;
            }
            else if (textBox.Equals(this.txPhoneMessage))
            {
                tip = this.m_phonePassTip;
            }

            if (textBox.Text.Equals(tip))
            {
                textBox.Text = "";
                textBox.ForeColor = Color.FromName("Black");
            }
            if (!textBox.Equals(this.fxPass))
            {
                return;
            }
            if (textBox.Text.Equals(tip))
            {
                textBox.PasswordChar = '\0';
            }
            else
            {
                textBox.PasswordChar = '*';
            }

        }

        /// <summary>
        /// Refills an empty box with its tip when focus leaves. The tip is grey and unmasked; any
        /// real text is black, and a real password stays masked.
        /// </summary>
        private void lostFocusByText(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string tip = "";
            if (textBox.Equals(this.fxAccount))
            {
                tip = this.m_feixinAccountTip;
            }
            else if (textBox.Equals(this.fxPass))
            {
                tip = this.m_feixinPassTip;
            }
            else if (textBox.Equals(this.tbPhoneNum))
            {
                tip = this.m_phoneAccountTip;
            }
            else if (textBox.Equals(this.txPhoneMessage))
            {
                tip = this.m_phonePassTip;
            }
            if (textBox.Text.Length == 0)
            {
                textBox.Text = tip;
            }

            if (textBox.Text.Equals(tip))
            {
                textBox.ForeColor = Color.FromName("Gray");
            }
            else
            {
                textBox.ForeColor = Color.FromName("Black");
            }
            if (!textBox.Equals(this.fxPass))
            {
                return;
            }
            if (textBox.Text.Equals(tip))
            {
                textBox.PasswordChar = '\0';
            }
            else
            {
                textBox.PasswordChar = '*';
            }

        }

        /// <summary>
        /// Applies the placeholders to any empty box and then attaches the focus handlers. It runs
        /// once, from FormLogin_Load; calling it again would attach each handler a second time.
        /// </summary>
        private void initTextbox()
        {
            if (this.fxAccount.Text.Length == 0)
            {
                this.fxAccount.Text = this.m_feixinAccountTip;
            }
            if (this.fxAccount.Text.Equals(this.m_feixinAccountTip))
            {
                this.fxAccount.ForeColor = Color.FromName("Gray");
            }
            if (this.fxPass.Text.Length == 0)
            {
                this.fxPass.Text = this.m_feixinPassTip;
            }
            if (this.fxPass.Text.Equals(this.m_feixinPassTip))
            {
                this.fxPass.PasswordChar = '\0';
                this.fxPass.ForeColor = Color.FromName("Gray");
            }
            if (this.tbPhoneNum.Text.Length == 0)
            {
                this.tbPhoneNum.Text = this.m_phoneAccountTip;
            }
            if (this.tbPhoneNum.Text.Equals(this.m_phoneAccountTip))
            {
                this.tbPhoneNum.ForeColor = Color.FromName("Gray");
            }
            if (this.txPhoneMessage.Text.Length == 0)
            {
                this.txPhoneMessage.Text = this.m_phonePassTip;
            }
            if (this.txPhoneMessage.Text.Equals(this.m_phonePassTip))
            {
                this.txPhoneMessage.ForeColor = Color.FromName("Gray");
            }
            this.fxAccount.LostFocus += new EventHandler(this.lostFocusByText);
            this.fxAccount.GotFocus += new EventHandler(this.gotFocusByText);
            this.fxPass.LostFocus += new EventHandler(this.lostFocusByText);
            this.fxPass.GotFocus += new EventHandler(this.gotFocusByText);
            this.tbPhoneNum.LostFocus += new EventHandler(this.lostFocusByText);
            this.tbPhoneNum.GotFocus += new EventHandler(this.gotFocusByText);
            this.txPhoneMessage.LostFocus += new EventHandler(this.lostFocusByText);
            this.txPhoneMessage.GotFocus += new EventHandler(this.gotFocusByText);
        }

        /// <summary>
        /// Fills both account boxes with the saved user. The password is restored only for account
        /// mode, because in SMS mode the saved secret is the SMS code. initTextbox runs last, so
        /// restored values are not covered by tips.
        /// </summary>
        private void FormLogin_Load(object sender, EventArgs e)
        {
            UserInfo userInfo = UserInfoTools.readFile();
            if (userInfo != null)
            {
                this.fxAccount.Text = userInfo.info.user;
                this.tbPhoneNum.Text = userInfo.info.user;
                if (userInfo.info.tabName != null && userInfo.info.tabName.Equals("tabPage1"))
                {
                    this.fxPass.Text = UserInfoTools.unprotectPass(userInfo.info.pass);
                }
            }
            this.initTextbox();
        }

        /// <summary>
        /// On failure it shows m_error, then looks for an unencrypted "return" element in the raw
        /// reply and, for 9441 or 9442, replaces the message with a code-specific one. An encrypted
        /// reply fails LoadXml, and the catch leaves m_error on screen.
        /// </summary>
        private void callback_loginResponse(string responseXML)
        {
            if (!this.XmlReaderLogin(responseXML))
            {
                this.description.Text = this.m_error;

                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(responseXML);
                    XmlElement documentElement = xmlDocument.DocumentElement;
                    XmlNodeList returnNodes = documentElement.GetElementsByTagName("return");
                    if (0 < returnNodes.Count)
                    {
                        if (returnNodes[0].InnerText.Equals("9441"))
                        {
                            this.description.Text = "验证码输入错误！";
                        }
                        else if (returnNodes[0].InnerText.Equals("9442"))
                        {
                            this.description.Text = "验证码已失效，请重新获取！";
                        }
                    }
                }
                catch (Exception)
                {
                }

                return;
            }
            // Only a reply that XmlReaderLogin accepts closes the dialog with OK.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Handles the SMS code reply. On failure the button is re-enabled, except after the
        /// daily-limit message, which XmlReaderMsg sets only for return code 200059508; in that
        /// case the button stays disabled.
        /// </summary>
        private void callback_getShortMsgPassResponse(string responseXML)
        {
            this.loading.Visible = false;
            if (this.XmlReaderMsg(responseXML))
            {
                this.description.Text = "短信码下发成功";
                return;
            }
            this.description.Text = this.m_error;
            if (this.m_error.Equals("您已超过每天获取5次的上限。"))
            {
                return;
            }
            this.getMsgNum.Enabled = true;
           
        }

        /// <summary>
        /// Maps the error text by substring, checked in the order written. A message that contains
        /// both "401" and "404" shows the password message, because "401" is tested first; text
        /// that matches nothing is shown unchanged.
        /// </summary>
        private void callback_reqHttpError(string errorMsg)
        {
            this.loading.Visible = false;
            if (errorMsg.IndexOf("401") != -1)
            {
                this.description.Text = "密码错误，请输入正确的密码！";
            }
            else if (errorMsg.IndexOf("421") != -1)
            {
                this.description.Text = "您的帐号已被冻结，\n请登陆飞信重新激活或使用短信密码登陆！";
            }
            else if (errorMsg.IndexOf("404") != -1)
            {
                this.description.Text = "帐号不存在！";
            }
            else if (errorMsg.IndexOf("无法连接到远程服务器") != -1)
            {
                this.description.Text = errorMsg;
            }
            else if (errorMsg.IndexOf("502") != -1)
            {
                this.description.Text = "网络连接异常！";
            }
            else if (errorMsg.IndexOf("无法解析其远程名称") != -1)
            {
                this.description.Text = "网络连接异常！";
            }
            else
            {
                this.description.Text = errorMsg;
            }
            UserInfo userInfo = UserInfoTools.readFile();
            // If a saved user exists and differs from the phone box, the record is rewritten with
            // the phone number and every other field empty; this happens in either mode.
            if (userInfo != null && userInfo.info.user != null && !this.tbPhoneNum.Text.Equals(userInfo.info.user))
            {
                UserInfoTools.writeFile(this.tbPhoneNum.Text, "", "", "", "", "");
            }
            this.m_session = null;
        }

        /// <summary>
        /// Takes attribute "c" of the first credential element as a token and stores it, so that
        /// the key for the reply is derived from it. It then sends a login request with type "2".
        /// If the reply has no credential element, or parsing fails, nothing is sent.
        /// </summary>
        private void callback_feixinResponse(string responseXML)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(responseXML);
                XmlElement documentElement = xmlDocument.DocumentElement;
                XmlNodeList credentials = documentElement.GetElementsByTagName("credential");
                if (0 < credentials.Count)
                {
                    XmlElement credential = (XmlElement)credentials.Item(0);
                    string fetionToken = credential.GetAttribute("c");
                    string url = CommonURLs.getloginURL();
                    m_fetionToken = fetionToken;
                    string requestXML = CommonXML.serializeLoginRequestXML(m_GetMsgAccount, "05.01", CommonEncode.getClientType(), "2", fetionToken, CommonEncode.getCPID(), "", "");
                    CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_loginResponse), new Action<string>(this.callback_reqHttpError));
                    c.sendHTTPRequest(url, requestXML, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Requires one or more '1' characters, then one or more characters from the set '3', ','
        /// and '5', then nine digits, starting at the beginning of the string with no end anchor.
        /// Example: "13812345678" gives 1, then 3, then 812345678 as the nine digits, so it
        /// matches.
        /// </summary>
        public bool IsHandset(string str_handset)
        {
            return Regex.IsMatch(str_handset, "^[1]+[3,5]+\\d{9}");
        }

        private static ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// Countdown thread of the latest SMS code request.
        /// </summary>
        private Thread m_counter;

        /// <summary>
        /// SMS login. Clearing the token and the sec info makes XmlReaderLogin derive the key from
        /// an MD5 of the SMS code. The phone number must be numeric and exactly 11 characters long,
        /// and the code must be neither empty nor the tip; the request is sent with login type "5".
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            m_loginTabPage = "tabPage2";
            this.m_GetMsgAccount = this.tbPhoneNum.Text.Trim();
            this.m_phoneMessage = this.txPhoneMessage.Text;
            this.m_fetionToken = null;
            this.m_UnifyLoginSecInfo = null;
            string url = CommonURLs.getloginURL();
            if (!CommonTools.isNumberic(this.m_GetMsgAccount) || this.m_GetMsgAccount.Length != 11)
            {
                this.description.Text = "请输入正确的手机帐号";
                return;
            }
            if (this.txPhoneMessage.Text == "" || this.txPhoneMessage.Text.Equals(this.m_phonePassTip))
            {
                this.description.Text = "请输入短信认证码";
                return;
            }

            this.m_phoneMessage = this.txPhoneMessage.Text;
            string requestXML = CommonXML.serializeLoginRequestXML(this.m_GetMsgAccount, "05.01", CommonEncode.getClientType(), "5", this.m_phoneMessage, CommonEncode.getCPID(), "", "");
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_loginResponse), new Action<string>(this.callback_reqHttpError));
            this.loading.Visible = true;
            c.sendHTTPRequest(url, requestXML, false);
        }

        /// <summary>
        /// Requests an SMS code. Concatenating null with the trimmed phone text gives just that
        /// text; only its length of 11 is checked here, not whether it is numeric.
        /// </summary>
        private void getMsgNum_Click(object sender, EventArgs e)
        {
            string url = CommonURLs.getDyncPassURL();
            this.m_GetMsgAccount = null;
            this.m_GetMsgAccount = string.Concat(this.m_GetMsgAccount, this.tbPhoneNum.Text.Trim());
            this.m_GetMsgAccount = this.m_GetMsgAccount.Trim();
            if (this.m_GetMsgAccount.Length != 11)
            {
                this.description.Text = "请输入正确的中国移动手机号码！";
                return;
            }
            // A countdown still running after a failed request ends before the new one starts.
            if (this.m_counter != null)
            {
                this.m_counter.Abort();
            }
            // The countdown starts before the request is sent, so the button is disabled whatever
            // the outcome of the request.
            Thread thread = new Thread(new ThreadStart(this.Counter));
            thread.IsBackground = true;
            this.m_counter = thread;
            thread.Start();
            Control.CheckForIllegalCrossThreadCalls = false;
            this.m_GetMsgMode = "0";
            this.m_GetMsgReqType = "3";
            // The result of Next is discarded; only the NextDouble value scaled into [0,100), for
            // example 37.52, is sent, as its ToString text.
            Random random = new Random();
            random.Next(0, 100);
            double randomNumber = random.NextDouble() * 100;
            string requestXML = CommonXML.serializeDyncPasswdRequestXML(this.m_GetMsgAccount, randomNumber.ToString(), this.m_GetMsgMode, this.m_GetMsgReqType, "");
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_getShortMsgPassResponse), new Action<string>(this.callback_reqHttpError));
            this.loading.Visible = true;
            c.sendHTTPRequest(url, requestXML, false);
        }

        /// <summary>
        /// Keeps m_phoneNum equal to the phone box text whenever it runs as that box's TextChanged
        /// handler.
        /// </summary>
        private void tbPhoneNum_TextChanged(object sender, EventArgs e)
        {
            this.m_phoneNum = this.tbPhoneNum.Text;
        }

        private void txPhoneMessage_TextChanged(object sender, EventArgs e)
        {
            this.m_phoneMessage = this.txPhoneMessage.Text;
        }

        /// <summary>
        /// Returns true only when "root" has children and none of them is a "return" or "mode"
        /// element with text other than "0"; other elements are ignored. Parse errors, a missing
        /// root and non-element children throw to the caller.
        /// </summary>
        public bool XmlReaderMsg(string retString)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(retString);
            XmlNodeList childNodes = xmlDocument.SelectSingleNode("root").ChildNodes;
            if (childNodes.Count == 0)
            {
                return false;
            }
            foreach (XmlNode childNode in childNodes)
            {
                XmlElement xmlElement = (XmlElement)childNode;
                if (xmlElement.Name == "return" && xmlElement.InnerText != "0")
                {
                    if (xmlElement.InnerText.Equals("200059508"))
                    {
                        this.m_error = "您已超过每天获取5次的上限。";
                    }
                    return false;
                }
                else
                {
                    if (xmlElement.Name == "mode" && xmlElement.InnerText != "0")
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks a login reply and returns true on success. A reply containing "root" is read as
        /// plain XML and only scanned for a non-zero return code, so when it has none the result is
        /// true without any change to m_session or the saved record. Any other reply is decrypted
        /// first and then parsed, and its fields are collected and saved.
        /// </summary>
        public bool XmlReaderLogin(string retString)
        {
            string responseKey;
            try
            {
                responseKey = "";
                // Key base: MD5 of m_fetionToken if it is set; otherwise MD5 of m_phoneMessage
                // when no sec info is set; otherwise the sec info itself.
                if (m_fetionToken != null)
                {
                    responseKey = Encryption.GetMD5(m_fetionToken);
                }
                else if (m_UnifyLoginSecInfo == null)
                {
                    responseKey = Encryption.GetMD5(m_phoneMessage);
                }
                else
                {
                    responseKey = m_UnifyLoginSecInfo;
                }

                // The base is uppercased, the salt is appended, the result is digested again and
                // uppercased, and it is cut to its first 16 characters when it has at least that
                // many.
                responseKey = responseKey.ToUpper();
                string keySalt = "YOUR_RESPONSE_KEY_SALT";
                responseKey += keySalt;
                responseKey = Encryption.GetMD5(responseKey);
                responseKey = responseKey.ToUpper();
                if (responseKey.Length >= 16)
                {
                    responseKey = responseKey.Substring(0, 16);
                }

                // Plain replies are told apart from ciphertext only by whether they contain the
                // substring "root".
                if (-1 != retString.IndexOf("root"))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(retString);
                    XmlNodeList childNodes = xmlDocument.SelectSingleNode("root").ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                    {
                        XmlElement xmlElement = (XmlElement)childNode;
                        if (xmlElement.Name == "return" && xmlElement.InnerText != "0")
                        {

                            // Codes 200059504 and 200059505 get the freeze message; every other
                            // non-zero code gets the wrong-credentials message.
                            if (xmlElement.InnerText.Equals("200059504"))
                            {
                                this.m_error = "暂时冻结该用户账户2小时！";

                            }
                            else if (xmlElement.InnerText.Equals("200059505"))
                            {
                                this.m_error = "暂时冻结该用户账户2小时！";

                            }
                            else if (xmlElement.InnerText.Equals("200050401"))
                            {
                                this.m_error = "用户名或密码不正确！";

                            }
                            else
                            {
                                this.m_error = "用户名或密码不正确！";

                            }
                            this.loading.Visible = false;
                            return false;
                        }
                    }
                }
                else
                {
                    // Decrypts with the 16-character key derived above; a wrong key or broken data
                    // ends in the catch below.
                    string plainXML = Rijndael.Decrypt(retString, responseKey);
                    bool userPassID = false;
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(plainXML);
                    XmlNodeList childNodes = xmlDocument.SelectSingleNode("root").ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                    {
                        XmlElement xmlElement = (XmlElement)childNode;
                        if (xmlElement.Name == "return" && xmlElement.InnerText != "0")
                        {
                            if (xmlElement.InnerText.Equals("9441"))
                            {
                                this.m_error = "密码有误，请重新输入！";
                            }
                            else if (xmlElement.InnerText.Equals("9442"))
                            {
                                this.m_error = "有效期3分钟，请重新获取短信认证码！";
                            }
                            else if (xmlElement.InnerText.Equals("200059504"))
                            {
                                this.m_error = "暂时冻结该用户账户2小时！";

                            }
                            else if (xmlElement.InnerText.Equals("200059505"))
                            {
                                this.m_error = "暂时冻结该用户账户2小时！";

                            }
                            else
                            {
                                this.m_error = "用户名或密码不正确！";
                            }
                            this.loading.Visible = false;
                            return false;
                        }
                        // A field whose text is exactly "0" is not stored, so the member keeps its
                        // earlier value.
                        if (xmlElement.Name == "usrPwd" && xmlElement.InnerText != "0")
                        {
                            this.m_loginUsrPwd = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "expiryDate" && xmlElement.InnerText != "0")
                        {
                            this.m_loginExpiryDate = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "imspwd" && xmlElement.InnerText != "0")
                        {
                            this.m_loginImspwd = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "domain" && xmlElement.InnerText != "0")
                        {
                            this.m_loginDomain = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "extSecInfo" && xmlElement.InnerText != "0")
                        {
                            this.m_loginNextSecInfo = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "account" && xmlElement.InnerText != "0")
                        {
                            this.m_loginAccount = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "token" && xmlElement.InnerText != "0")
                        {
                            this.m_logintoken = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "loginid" && xmlElement.InnerText != "0")
                        {
                            this.m_loginId = xmlElement.InnerText;
                        }
                        else if (xmlElement.Name == "userExtInfo")
                        {
                            // A non-empty passID inside userExtInfo marks the account as unified,
                            // which is passed to setIsUnifyAccount below.
                            XmlNodeList userPassIDs = xmlElement.GetElementsByTagName("passID");
                            if (userPassIDs.Count > 0 && userPassIDs.Item(0).InnerText != "")
                            {
                                userPassID = true;
                            }                           
                        }
                    }
                   
                    // A rifurl element anywhere in the reply replaces the address held by
                    // CommonURLs.
                    XmlNodeList rifurlList = xmlDocument.DocumentElement.GetElementsByTagName("rifurl");
                    if (0 < rifurlList.Count)
                    {
                        CommonURLs.setOSEAddr(rifurlList.Item(0).InnerText);
                    }

                    UserInfo userInfo = UserInfoTools.readFile();
                    // Uses the account returned by the server. If the reply had none,
                    // m_loginAccount keeps its earlier value, which may be null.
                    m_GetMsgAccount = this.m_loginAccount;
                    // For the same user as the saved record, the folder path and the
                    // enabled-folder flag are carried over; for any other user the folder path is
                    // written as "".
                    if (userInfo != null && userInfo.info != null && userInfo.info.user != null && userInfo.info.user.Equals(m_GetMsgAccount))
                    {
                        if (userInfo.info.folderPath != null)
                        {
                            UserInfoTools.writeFile(this.m_GetMsgAccount, UserInfoTools.protectPass(m_phoneMessage), m_logintoken, m_loginId, m_loginTabPage, userInfo.info.folderPath);
                        }
                        else
                        {
                            UserInfoTools.writeFile(this.m_GetMsgAccount, UserInfoTools.protectPass(m_phoneMessage), m_logintoken, m_loginId, m_loginTabPage, "");
                        }

                        if (userInfo.info.enableFolderPath != null && userInfo.info.enableFolderPath.Equals("True"))
                        {
                            UserInfoTools.setEnabelFolderPath(true);
                        }
                    }
                    else
                    {
                        UserInfoTools.writeFile(this.m_GetMsgAccount, UserInfoTools.protectPass(m_phoneMessage), m_logintoken, m_loginId, m_loginTabPage, "");
                    }


                    UserInfoTools.setIsUnifyAccount(userPassID);
                    this.m_session = m_logintoken;
                }
            }
            catch (Exception)
            {
                // Any exception during decryption, parsing or saving turns into a generic prompt
                // to check the account and password.
                this.m_error = "请确认帐号密码正确！";
                this.loading.Visible = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Treats the root element's inner text as a second XML document, encodes it to UTF-8 and
        /// reads it with XmlTextReader, visiting the ID and URL attributes of Item elements and the
        /// text of Result; it returns "".
        /// </summary>
        public string XmlReader(string retString)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(retString);
            XmlElement documentElement = xmlDocument.DocumentElement;
            string innerText = documentElement.InnerText;
            byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(innerText);
            MemoryStream memoryStream = new MemoryStream(bytes);
            XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.NodeType == XmlNodeType.Element && "Item".Equals(xmlTextReader.Name))
                {
                    while (xmlTextReader.MoveToNextAttribute())
                    {
                        string attributeName = xmlTextReader.Name;
                        if (attributeName != null)
                        {
                            if (attributeName == "ID")
                            {
                                string id = xmlTextReader.Value;
                                continue;
                            }
                            else if (attributeName == "URL")
                            {
                                string url = xmlTextReader.Value;
                                continue;
                            }
                        }
                    }
                    xmlTextReader.MoveToElement();
                }
                if ("Result".Equals(xmlTextReader.Name))
                {
                    xmlTextReader.ReadString();
                }
            }
            xmlTextReader.Close();
            memoryStream.Close();
            return "";
        }

        /// <summary>
        /// Opens the password-recovery page in the default browser through the shell.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://my.feixin.10086.cn/password/find/");
        }

        /// <summary>
        /// Opens the account-registration page in the default browser through the shell.
        /// </summary>
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://feixin.10086.cn/account/register/");
        }

        /// <summary>
        /// Its signature matches a registered-wait callback; when the wait has timed out, it aborts
        /// the HttpWebRequest passed as the state.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest httpWebRequest = state as HttpWebRequest;
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }
        }

        /// <summary>
        /// Account login. The account is checked only for being empty, and the trimmed password
        /// must be neither empty nor the tip. m_fetionToken is not cleared here, so a token left
        /// from an earlier attempt still takes priority in the key derivation.
        /// </summary>
        private void fxLogin_Click(object sender, EventArgs e)
        {
            string url = CommonURLs.getloginURL();
            m_loginTabPage = "tabPage1";
            this.m_GetMsgAccount = this.fxAccount.Text.Trim();
            this.m_phoneMessage = this.fxPass.Text.Trim();
            if (this.m_GetMsgAccount.Length == 0)
            {
                this.description.Text = "请输入正确的通行证号/手机号/邮箱! ";
                return;
            }
            if (this.m_phoneMessage.Length == 0 || this.m_phoneMessage.Equals(this.m_feixinPassTip))
            {
                this.description.Text = "请输入帐号密码! ";
                return;
            }

            // The sec info is the SHA-1 of a fixed prefix followed by the password; it goes into
            // the request and, stored in m_UnifyLoginSecInfo, also becomes the key base for the
            // reply. The request uses login type "9".
            string secInfo = "fetion.com.cn:" + m_phoneMessage;
            secInfo = FetionHTTP.CalculateSHA1(secInfo);
            m_UnifyLoginSecInfo = secInfo;
            string requestXML = CommonXML.serializeUnifyLoginRequestXML(this.m_GetMsgAccount, secInfo, "05.01", CommonEncode.getClientType(), "9", "", CommonEncode.getCPID(), "", "");
            CommonHTTP c = new CommonHTTP(new Action<string>(this.callback_loginResponse), new Action<string>(this.callback_reqHttpError));
            this.loading.Visible = true;
            c.sendHTTPRequest(url, requestXML, false);
        }

        /// <summary>
        /// Appends the seconds to the button label, so a value of 25 shows the label followed by
        /// "25"; at 0 it restores the plain label and re-enables the button.
        /// </summary>
        private void setCounterText()
        {
            if (this.TimeNum != 0)
            {
                getMsgNum.Text = "免费获取短信密码" + this.TimeNum.ToString();
                return;
            }

            getMsgNum.Text = "免费获取短信密码";
            this.getMsgNum.Enabled = true;
        }

        /// <summary>
        /// Runs on the background thread and marshals each UI change through Invoke. With TimeNum
        /// starting at 30, the label shows 30 down to 0, one step per second, about 31 updates in
        /// all; at 0 the thread aborts itself. The abort is raised again at the end of the inner
        /// catch and absorbed by the outer catch, which also absorbs Invoke failures.
        /// </summary>
        public void Counter()
        {
            try
            {
                this.TimeNum = 30;
                base.Invoke(new Action(() => this.getMsgNum.Enabled = false));
                while (this.TimeNum >= 0)
                {
                    if (this.InvokeRequired)
                    {
                        base.Invoke(new Action(this.setCounterText));
                    }
                    else
                    {
                        this.setCounterText();
                    }
                    if (TimeNum == 0)
                    {                      
                        try
                        {
                            Thread thread = Thread.CurrentThread;
                            thread.Abort();
                        }
                        catch (ThreadAbortException)
                        {                            
                        }
                    }
                    this.TimeNum--;
                    Thread.Sleep(1000);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Index 0 shows the account panel and makes fxLogin the Enter button. Any other index
        /// moves panel2 onto panel1's position, shows it and makes button1 the Enter button. Both
        /// cases clear the message and mark the active mode button white on its background image
        /// while the other turns dim grey with no image.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedIndex == 0)
            {
                this.panel1.Show();
                this.panel2.Hide();
                base.AcceptButton = this.fxLogin;
                this.description.Text = "";
                this.button2.ForeColor = Color.FromName("White");
                this.button2.BackgroundImage = CommonWindow.Properties.Resources.bt_1;
                this.button3.BackgroundImage = null;
                this.button3.ForeColor = Color.FromName("dimgray");
                return;
            }

            this.panel2.Location = this.panel1.Location;
            this.panel2.Show();
            this.panel1.Hide();
            base.AcceptButton = this.button1;
            this.description.Text = "";
            this.button3.ForeColor = Color.FromName("White");
            this.button3.BackgroundImage = CommonWindow.Properties.Resources.bt_1;
            this.button2.BackgroundImage = null;
            this.button2.ForeColor = Color.FromName("dimgray");
        }

        /// <summary>
        /// The visible mode buttons only set the index; tabControl1_SelectedIndexChanged applies
        /// the change.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.tabControl1.SelectedIndex = 0;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            this.tabControl1.SelectedIndex = 1;
        }

        private void description_Click(object sender, EventArgs e)
        {

        }
    }
}
