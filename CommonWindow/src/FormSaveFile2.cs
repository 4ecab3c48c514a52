/*
 * A save dialog for browsing a remote folder tree page by page, choosing a target folder, and
 * requesting an upload location for a local file. The constructor swaps the designer list view for
 * a MyListView. Load cuts icons out of embedded image sheets and starts the first listing,
 * reopening the last folder saved for this file or user. Every navigation (double-click,
 * breadcrumb click, return, scroll to end) builds a new httpReqAndRes with callbacks, shows the
 * loading image and sends a catalog request; the response callback fills the list and may add a
 * breadcrumb. State is shared through the static page counters on httpReqAndRes,
 * m_currentFolderID/m_currentFolderName, and the folderPaths LinkLabels, whose Tag holds each
 * folder ID. Saving sends an upload request whose callback sets DialogResult and the m_filePost*
 * fields for the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CommonWindow.XMLData;

namespace CommonWindow
{
    public partial class FormSaveFile2 : Form
    {
        //显示多个分页
        private MyListView m_listView;
        /// <summary>
        /// Folder ID sent for the top of the tree, and used whenever no current folder is known (no
        /// saved path, an empty saved ID, an empty breadcrumb or no selection when saving).
        /// </summary>
        public const string ROOT = "00019700101000000001";

        /// <summary>
        /// Passed as the second argument of getTreetoXml in every listing request made here.
        /// </summary>
        public const string FOLDER = "1";

        /// <summary>
        /// ID of the folder whose contents are listed. folderPathReturn_Click sets it to null at
        /// the root, and saveBtn_Click then uses ROOT.
        /// </summary>
        private string m_currentFolderID;

        private string m_currentFolderName;

        /// <summary>
        /// Kept in the hidden preSavePath text box rather than a field. The constructors set it to
        /// "无", and InitializePreFolder sets it to the name part of a saved path.
        /// </summary>
        private string m_folderPath
        {
            get
            {
                return preSavePath.Text;
            }
            set
            {
                preSavePath.Text = value;
            }
        }

        /// <summary>
        /// Read by appendFolderPath after each listing response. It is true only when going one
        /// level deeper (double-click) or while restoring a saved path. It is false for paging,
        /// breadcrumb jumps and return, so those responses add no breadcrumb.
        /// </summary>
        private bool m_enablePathDirection;

        /// <summary>
        /// Hands the response text from the request callback to callback_CatalogAndContentResponse,
        /// which takes no arguments so it can be run through Invoke.
        /// </summary>
        public string m_responseXML = "";

        private httpReqAndRes m_HttpReqAndRes;

        private TreeNode m_treeTemp;

        private TreeNode m_root;

        private bool m_bFlagAheadFolder = false;

        /// <summary>
        /// Local file to save. It is the key for GlobalData lookups and is passed to
        /// getTreetoXmlUp.
        /// </summary>
        public string m_filePath;

        public int m_deepIndex;

        /// <summary>
        /// Output for the caller: on DialogResult.OK it holds the upload URL from the response; in
        /// the share path it is set to "".
        /// </summary>
        public string m_filePostURL;

        /// <summary>
        /// Output for the caller: element 0 of the upload response when the dialog closes with OK.
        /// </summary>
        public string m_filePostUploadTaskId;

        /// <summary>
        /// Output for the caller: element 2 of the upload response, set for both OK and Yes
        /// results.
        /// </summary>
        public string m_filePostUploadId;

        /// <summary>
        /// When true, Load shows label2, and a save that does not return the upload flag "1" closes
        /// the dialog with DialogResult.Yes.
        /// </summary>
        public bool m_bForShare;

        /// <summary>
        /// The whole image sheet from the designer's returnIcon image, kept so the hover and leave
        /// handlers can cut new crops from it.
        /// </summary>
        private Bitmap m_returnIconImage;
        private ColumnHeader m_columnHeaderFolderName;
        private ColumnHeader m_columnHeaderFileSize;
        private ColumnHeader m_columnHeaderDate;

        /// <summary>
        /// InitializeComponent must run first: InitCustomListView hides and replaces listView1, and
        /// the m_folderPath setter writes to preSavePath.
        /// </summary>
        public FormSaveFile2(string filePath)
        {
            InitializeComponent();
            InitCustomListView();
            m_filePath = filePath;
            m_folderPath = "无";
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// Same setup as the other constructor, plus the share flag that Load and
        /// callback_toUpResponse read.
        /// </summary>
        public FormSaveFile2(string filePath, bool bForShare)
        {
            InitializeComponent();
            InitCustomListView();
            m_filePath = filePath;
            m_folderPath = "无";
            Control.CheckForIllegalCrossThreadCalls = false;
            m_bForShare = bForShare;
        }

        /// <summary>
        /// Wires the return handlers, replaces designer images with 36x36 crops, rebuilds the icon
        /// list, then starts the first listing. The icon list is filled before InitializeFolderList
        /// attaches it to the list view.
        /// </summary>
        private void FormSaveFile2_Load(object sender, EventArgs e)
        {
            description.Text = "";
            if (m_bForShare)
            {
                label2.Show();
            }
            this.returnIcon.Click += new EventHandler(folderPathReturn_Click);
            this.returnLabel.Click += new EventHandler(folderPathReturn_Click);
            // The designer image is used as a sheet. The normal return icon is the 36x36 crop at
            // (41,572), the same rectangle the MouseLeave handler uses.
            this.m_returnIconImage = (Bitmap)this.returnIcon.Image;
            Rectangle returnRect = new Rectangle(41, 572, 36, 36);
            Bitmap returnImage = this.m_returnIconImage.Clone(returnRect, this.m_returnIconImage.PixelFormat);
            this.returnIcon.Image = returnImage;
            this.returnIcon.MouseHover += new EventHandler(returnIcon_MouseHover);
            this.returnIcon.MouseLeave += new EventHandler(returnIcon_MouseLeave);
            Rectangle pictureRect = new Rectangle(112, 522, 36, 36);
            // pictureBox1's designer image is also the sheet for the folder and file icons below.
            // The sheet is read before pictureBox1.Image is replaced with the crop.
            Bitmap iconSheet = (Bitmap)this.pictureBox1.Image;
            Bitmap pictureImage = iconSheet.Clone(pictureRect, iconSheet.PixelFormat);
            this.pictureBox1.Image = pictureImage;
            // Clear also drops the designer's key names, so the rebuilt images are reached by
            // index only: 7 folder crops take indexes 0–6 and the 24 file crops take 7–30, in
            // array order.
            this.folderImages.Images.Clear();//刷新一下
            // Set after Clear and before adding, so every crop added below is stored at 20x20
            // whatever its cut size.
            this.folderImages.ImageSize = new Size(20, 20);
            int[] folderIconRows = new int[]
            {
                4,
                5,
                6,
                7,
                8,
                9,
                10
            };
            int[] fileIconRows = new int[]
            {
                11,
                12,
                14,
                15,
                17,
                21,
                40,
                42,
                43,
                48,
                49,
                52,
                53,
                55,
                13,
                16,
                21,
                22,
                23,
                27,
                29,
                30,
                31,
                34
            };
            int index;
            for (index = 0; index < folderIconRows.Length; index++)
            {
                // Each row is 114 pixels apart. For the first entry (row 4): y = 69 + 4*114 - 2 =
                // 523, and that crop is cut 37 high instead of 42. For row 5: y = 637.
                Rectangle folderIconRect = new Rectangle(113, 69 + folderIconRows[index] * 114 - 2, 46, 42);
                if (index == 0)
                {
                    folderIconRect = new Rectangle(113, 69 + folderIconRows[index] * 114 - 2, 46, 37);
                }
                Bitmap folderIcon = iconSheet.Clone(folderIconRect, iconSheet.PixelFormat);
                this.folderImages.Images.Add(folderIcon);
            }
            for (index = 0; index < fileIconRows.Length; index++)
            {
                // File rows use a base of 59 instead of 69. For row 11: y = 59 + 11*114 - 2 =
                // 1311.
                Rectangle fileIconRect = new Rectangle(113, 59 + fileIconRows[index] * 114 - 2, 46, 42);
                Bitmap fileIcon = iconSheet.Clone(fileIconRect, iconSheet.PixelFormat);
                this.folderImages.Images.Add(fileIcon);
            }
            InitializeFolderList();
        }

        /// <summary>
        /// 鼠标悬停时切换返回图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void returnIcon_MouseHover(object sender, EventArgs e)
        {
            // Cuts the hover icon from the kept sheet and disposes the crop it replaces. The sheet
            // itself is not disposed, so later crops keep working.
            Rectangle hoverRect = new Rectangle(91, 572, 36, 36);
            Bitmap hoverImage = this.m_returnIconImage.Clone(hoverRect, this.m_returnIconImage.PixelFormat);
            Image old = this.returnIcon.Image;
            this.returnIcon.Image = hoverImage;
            old.Dispose();
        }

        /// <summary>
        /// 鼠标离开时恢复返回图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void returnIcon_MouseLeave(object sender, EventArgs e)
        {
            // Restores the normal crop used in Load and disposes the hover crop it replaces.
            Rectangle normalRect = new Rectangle(41, 572, 36, 36);
            Bitmap normalImage = this.m_returnIconImage.Clone(normalRect, this.m_returnIconImage.PixelFormat);
            Image old = this.returnIcon.Image;
            this.returnIcon.Image = normalImage;
            old.Dispose();
        }

        /// <summary>
        /// Builds a MyListView with its own column headers and puts it in place of the designer
        /// list. The m_columnHeader* fields point at this view's columns, so the width handler
        /// works on them.
        /// </summary>
        public void InitCustomListView()
        {
            this.m_listView = new MyListView();
            this.m_columnHeaderFolderName = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            // 
            // columnHeaderFolderName
            // 
            this.m_columnHeaderFolderName.Text = "文件名";
            // The widths set here are defaults: InitializeFolderList later sets column 0 from the
            // list width, and m_listView_ColumnWidthChanged brings back 240/50/140 when a column
            // is dragged too narrow.
            this.m_columnHeaderFolderName.Width = 240;
            // 
            // columnHeaderFileSize
            // 
            this.m_columnHeaderFileSize.Text = "大小";
            this.m_columnHeaderFileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeaderDate
            // 
            this.m_columnHeaderDate.Text = "修改时间";
            this.m_columnHeaderDate.Width = 140;
            // 
            // listView1
            // 
            this.m_listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_columnHeaderFolderName,
            this.m_columnHeaderFileSize,
            this.m_columnHeaderDate});
            this.m_listView.FullRowSelect = true;
            this.m_listView.GridLines = false;
            this.m_listView.Location = new System.Drawing.Point(12, 113);
            this.m_listView.MultiSelect = false;
            this.m_listView.Name = "m_listView";
            this.m_listView.Size = new System.Drawing.Size(611, 413);
            this.m_listView.TabIndex = 18;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Details;
            // Overrides the Y given in Location above; the Size is also replaced in
            // InitializeFolderList.
            this.m_listView.Top = 76;
            // ScrollToEnd is raised by MyListView and drives loading of the next page.
            this.m_listView.ScrollToEnd += new System.Windows.Forms.ScrollEventHandler(this.m_listView_ScrollToEnd);
            this.m_listView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.m_listView_ColumnWidthChanged);
            this.Controls.Add(this.m_listView);
            // The designer list is hidden before the field is reassigned. After the reassignment
            // every use of listView1 in this class reaches the custom view, while the designer
            // control stays in Controls, hidden.
            this.listView1.Visible = false;
            this.listView1 = this.m_listView;
        }

        /// <summary>
        /// 修改时自动调整列宽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_listView_ColumnWidthChanged(object sender, EventArgs e)
        {
            // Example: dragging the name column to 10 pixels sets it back to 240. Setting Width
            // raises this event again, but the new value is above the threshold, so it does not
            // repeat.
            if (this.m_columnHeaderFolderName.Width < 30)
            {
                this.m_columnHeaderFolderName.Width = 240;
            }
            if (this.m_columnHeaderFileSize.Width < 20)
            {
                this.m_columnHeaderFileSize.Width = 50;
            }
            if (this.m_columnHeaderDate.Width < 20)
            {
                this.m_columnHeaderDate.Width = 140;
            }
        }

        //加载第2页
        private void m_listView_ScrollToEnd(Object sender, ScrollEventArgs e)
        {
            // Only scroll types whose text equals one of these four strings are handled, and only
            // while the static current page is below the total page count. The list is not cleared
            // and the path flag is off, so no breadcrumb is added for the next page.
            if (e.Type.ToString().Equals("EndScroll") || e.Type.ToString().Equals("34") || e.Type.ToString().Equals("40") || e.Type.ToString().Equals("SmallDecrement"))
            {
                if (httpReqAndRes.m_currentPage < httpReqAndRes.m_totalPage)
                {
                    httpReqAndRes.m_currentPage++;
                    this.m_enablePathDirection = false;
                    m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                    m_HttpReqAndRes.m_isViewFolder = true;
                    XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(this.m_currentFolderID, FOLDER);
                    string url = CommonURLs.getcataAndCont();
                    description.Text = "";
                    loading.Visible = true;
                    m_HttpReqAndRes.httpReq(url, xmlContentDoc);
                }
            }
        }

        /// <summary>
        /// 初始化文件夹
        /// </summary>
        private bool InitializePreFolder()
        {
            // The saved path has the form "names;ids", with levels split by backslashes. Example:
            // "A\B;id1\id2" adds breadcrumbs "A" and ">B" tagged id1 and id2, then lists id2. A
            // path cached in GlobalData for this file is used before the user's stored folderPath.
            // With neither, ROOT is listed. It returns true unless something throws, such as a
            // missing ";" or fewer IDs than names; InitializeFolderList catches that.
            string PreFolder = null;
            m_currentFolderID = ROOT;

            if (GlobalData.GetFolderNameByFilePath(m_filePath) != null)
            {
                PreFolder = GlobalData.GetFolderNameByFilePath(m_filePath);
            }
            else
            {
                UserInfo _userInfo = UserInfoTools.readFile();
                PreFolder = _userInfo.info.folderPath;
            }

            if (PreFolder != null && !PreFolder.Equals(""))
            {
                string[] FolderNameTree = PreFolder.Split(';');
                string[] FolderNameList = FolderNameTree[0].Split('\\');
                m_folderPath = FolderNameTree[0];
                string[] FolderIDList = FolderNameTree[1].Split('\\');

                this.folderPaths.Controls.Clear();
                // Turned on only while the loop rebuilds the breadcrumb, and off again below, so
                // the response to the request that follows does not add the last folder a second
                // time.
                this.m_enablePathDirection = true;
                for (int i = 0; i < FolderNameList.Length; i++)
                {
                    this.m_currentFolderID = FolderIDList[i];
                    this.m_currentFolderName = FolderNameList[i];
                    appendFolderPath();
                }
                // Example: "A;" gives the single ID "", so appendFolderPath adds no breadcrumb and
                // the listing falls back to ROOT.
                if (this.m_currentFolderID.Equals(""))
                {
                    this.m_currentFolderID = ROOT;
                }
            }

            this.m_enablePathDirection = false;
            // The page counter is static on httpReqAndRes and shared with the paging handler, so
            // every fresh listing resets it to 1.
            httpReqAndRes.m_currentPage = 1;
            m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
            m_HttpReqAndRes.m_isViewFolder = true;
            XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(this.m_currentFolderID, FOLDER);
            string url = CommonURLs.getcataAndCont();
            description.Text = "";
            this.loading.Visible = true;
            this.listView1.Items.Clear();
            m_HttpReqAndRes.httpReq(url, xmlContentDoc);
            return true;
        }

        /// <summary>
        /// Sizes the list from the form size and gives the name column all but 220 pixels of the
        /// list width. Opening folders is handled on DoubleClick rather than ItemActivate.
        /// </summary>
        private void InitializeFolderList()
        {
            this.listView1.Width = this.Width - 30;
            this.listView1.Height = this.Height - 200;
            this.listView1.SmallImageList = this.folderImages;
            this.listView1.Columns[0].Width = this.listView1.Width - 210 - 10;
            this.listView1.DoubleClick += new System.EventHandler(listView1_ItemActivate);

            bool bIsPreFolderInitFinished = false;
            try
            {
                bIsPreFolderInitFinished = InitializePreFolder();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            // Reached only when InitializePreFolder threw, because otherwise it returns true.
            // After the message box the root folder is listed.
            if (!bIsPreFolderInitFinished)
            {
                httpReqAndRes.m_currentPage = 1;

                TreeNodeTag _tag = new TreeNodeTag(); //创建一个用于存放树节点信息的对象
                _tag.ID = ROOT;
                _tag.isFolder = true;

                m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                m_HttpReqAndRes.m_isViewFolder = true;

                XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(ROOT, FOLDER);
                string url = CommonURLs.getcataAndCont();
                description.Text = "";
                this.loading.Visible = true;
                m_HttpReqAndRes.httpReq(url, xmlContentDoc);
            }
        }

        /// <summary>
        /// listview双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            // Items are expected to carry a TreeNodeTag. Only folders whose update flag is false
            // open. The path flag is set so the response adds a breadcrumb for the opened folder.
            TreeNodeTag _tag = this.listView1.SelectedItems[0].Tag as TreeNodeTag;

            // As in the open dialog, a folder's listing must come back before another request.
            if (loading.Visible)
            {
                description.Text = "请等待前一个请求返回！";
            }
            else if (_tag.isFolder && !_tag.update)
            {
                m_currentFolderID = _tag.ID.Trim();
                m_currentFolderName = this.listView1.SelectedItems[0].Text;
                m_enablePathDirection = true;
                httpReqAndRes.m_currentPage = 1;
                m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                m_HttpReqAndRes.m_isViewFolder = true;
                XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(_tag.ID.Trim(), FOLDER);

                string url = CommonURLs.getcataAndCont();
                description.Text = "";
                this.loading.Visible = true;
                this.listView1.Items.Clear();
                m_HttpReqAndRes.httpReq(url, xmlContentDoc);
            }
        }

        /// <summary>
        /// 列举文件夹失败
        /// </summary>
        /// <param name="errorMsg"></param>
        private void callback_reqHttpError(string errorMsg)
        {
            // Shared error callback for listing and saving: hides the loading image, shows the
            // message, and re-enables the save button that saveBtn_Click disabled.
            loading.Visible = false;
            description.Text = errorMsg;
            this.saveBtn.Enabled = true;
        }

        /// <summary>
        /// 获取目录和文件接口响应
        /// </summary>
        /// <param name="responseXML"></param>
        private void callback_sys_CatalogAndContentResponse(string responseXML)
        {
            // The response may come in on another thread. Invoke runs both steps on the UI thread
            // and waits for each, so the list is drawn before the breadcrumb is added. The
            // breadcrumb step runs whether or not drawing succeeded.
            m_responseXML = responseXML;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(callback_CatalogAndContentResponse));
                this.Invoke(new Action(appendFolderPath));
            }
            else
            {
                callback_CatalogAndContentResponse();
                appendFolderPath();
            }
        }

        /// <summary>
        /// If drawing fails, the error text is shown, and an exact match with the login-failure
        /// message closes the dialog with Abort. On success the count assumes 200 items per earlier
        /// page. Example: page 3 with 12 folders and 30 files shows 2*200+42 = 442 loaded.
        /// </summary>
        private void callback_CatalogAndContentResponse()
        {
            loading.Visible = false;
            string rtnXml = m_responseXML;
            if (!m_HttpReqAndRes.transRtnXmlAndDraw2ListView(rtnXml, listView1, null))
            {
                description.Text = m_HttpReqAndRes.m_error;
                if (description.Text.Equals("用户鉴权失败，请重新登录:"))
                {
                    this.DialogResult = DialogResult.Abort;
                    this.Close();
                }
            }
            else
            {
                currentPageLabel.Text = "已加载" + ((httpReqAndRes.m_currentPage - 1) * 200 + httpReqAndRes.m_currentFolderCount
                    + httpReqAndRes.m_currentFileCount) + "项,共" + httpReqAndRes.m_totalCount + "项";
                totalPageLabel.Visible = false;
            }
        }


        /// <summary>
        /// 父文件夹跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void folderPathReturn_Click(object sender, EventArgs e)
        {
            // With two or more breadcrumbs this behaves as a click on the second-to-last one,
            // going up one level. With zero or one breadcrumb it clears the breadcrumb, sets the
            // current folder to null and lists ROOT.
            if (this.folderPaths.Controls.Count - 2 >= 0)
            {
                LinkLabel folderLb = (LinkLabel)this.folderPaths.Controls[this.folderPaths.Controls.Count - 2];
                this.folderPath_Click(folderLb, null);
            }
            else
            {
                this.m_currentFolderID = null;
                this.m_currentFolderName = null;
                this.m_enablePathDirection = false;
                httpReqAndRes.m_currentPage = 1;
                m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                m_HttpReqAndRes.m_isViewFolder = true;
                XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(ROOT, FOLDER);
                string url = CommonURLs.getcataAndCont();
                description.Text = "";

                this.loading.Visible = true;
                this.folderPaths.Controls.Clear();
                this.listView1.Items.Clear();
                m_HttpReqAndRes.httpReq(url, xmlContentDoc);
            }
        }

        /// <summary>
        /// 文件夹路径点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void folderPath_Click(object sender, EventArgs e)
        {
            // Removes every breadcrumb after the clicked one, then shows the last four again.
            // Example: with 6 crumbs, clicking index 4 removes index 5, shows indexes 1–4 and
            // leaves index 0 hidden. The path flag is off so the response does not add the clicked
            // folder again.
            LinkLabel folderLb = (LinkLabel)sender;
            int index = this.folderPaths.Controls.IndexOf(folderLb);
            while (this.folderPaths.Controls.Count > index + 1)
            {
                this.folderPaths.Controls.RemoveAt(index + 1);
            }
            for (int i = folderPaths.Controls.Count - 4; i < folderPaths.Controls.Count; i++)
            {
                if (i >= 0)
                    folderPaths.Controls[i].Visible = true;
            }
            this.m_currentFolderID = (String)folderLb.Tag;
            this.m_currentFolderName = folderLb.Text;
            this.m_enablePathDirection = false;
            httpReqAndRes.m_currentPage = 1;
            m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
            m_HttpReqAndRes.m_isViewFolder = true;
            XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXml(m_currentFolderID, FOLDER);
            string url = CommonURLs.getcataAndCont();
            description.Text = "";
            this.loading.Visible = true;
            this.listView1.Items.Clear();
            m_HttpReqAndRes.httpReq(url, xmlContentDoc);
        }

        /// <summary>
        /// 文件夹路径显示
        /// </summary>
        private void appendFolderPath()
        {
            // Adds a breadcrumb only when the path flag is set and the current ID is not empty.
            // Every crumb after the first gets a ">" prefix, which the path builders trim off
            // again. The tooltip shows the full name.
            if (m_enablePathDirection && m_currentFolderID != null && !m_currentFolderID.Equals(""))
            {
                LinkLabel appendLink = new System.Windows.Forms.LinkLabel();

                if (this.folderPaths.Controls.Count > 0)
                {
                    appendLink.Text = ">" + m_currentFolderName;
                }
                else
                {
                    appendLink.Text = m_currentFolderName;
                }
                ToolTip tool = new System.Windows.Forms.ToolTip(this.components);
                tool.SetToolTip(appendLink, m_currentFolderName);
                appendLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                // The Tag holds the folder ID as a string; folderPath_Click casts it back to get
                // the ID it lists.
                appendLink.Tag = m_currentFolderID;
                appendLink.AutoSize = true;
                appendLink.AutoEllipsis = true;
                // Hides earlier crumbs so only the newest four stay visible. Example: with 4
                // crumbs, index 0 is hidden and the new one becomes index 4, leaving 1–4 shown.
                if (this.folderPaths.Controls.Count >= 4)
                {
                    for (int i = 0; i <= this.folderPaths.Controls.Count - 4; i++)
                    {
                        this.folderPaths.Controls[i].Visible = false;
                    }
                }
                appendLink.Left = 3 + this.folderPaths.Controls.Count * appendLink.Width;
                appendLink.Click += new System.EventHandler(folderPath_Click);
                this.folderPaths.Controls.Add(appendLink);

                // The width is checked after Add, once AutoSize has measured the text. Longer
                // names are cut to 55 pixels and end in an ellipsis, with the tooltip giving the
                // full name.
                if (appendLink.Width > 55)
                {
                    appendLink.AutoSize = false;
                    appendLink.Width = 55;
                }
            }
        }

        /// <summary>
        /// 取出文件夹路径附加当前选择文件夹
        /// </summary>
        /// <returns></returns>
        private string getFolderPathAppendCurrentSelect(string folder, string folderID)
        {
            // Builds the same "names;ids" text that InitializePreFolder parses, with the selected
            // subfolder added at the end. Example: crumbs "Docs", ">Work" tagged d1 and w2, plus
            // "Q3"/q3, give "Docs\Work\Q3;d1\w2\q3". With no crumbs it gives "Q3;q3".
            string result = "";
            string ids = "";
            for (int i = 0; i < this.folderPaths.Controls.Count; i++)
            {
                if (i == 0)
                {
                    result += this.folderPaths.Controls[i].Text.Trim('>');
                    ids += this.folderPaths.Controls[i].Tag;
                }
                else
                {
                    result = result + "\\" + this.folderPaths.Controls[i].Text.Trim('>');
                    ids += "\\" + this.folderPaths.Controls[i].Tag;
                }
            }
            if (result.Equals(""))
            {
                return folder + ";" + folderID;
            }
            else
            {
                return result + "\\" + folder + ";" + ids + "\\" + folderID;
            }
        }

        /// <summary>
        /// 取出文件夹路径
        /// </summary>
        /// <returns></returns>
        private string getFolderPath()
        {
            // Same format, but only for the breadcrumb. With no crumbs it returns ";", which
            // InitializePreFolder turns into an empty ID and then ROOT.
            string result = "";
            string ids = "";
            for (int i = 0; i < this.folderPaths.Controls.Count; i++)
            {
                if (i == 0)
                {
                    result += this.folderPaths.Controls[i].Text.Trim('>');
                    ids += this.folderPaths.Controls[i].Tag;
                }
                else
                {
                    result = result + "\\" + this.folderPaths.Controls[i].Text.Trim('>');
                    ids += "\\" + this.folderPaths.Controls[i].Tag;
                }
            }
            return result + ";" + ids;
        }
        
        /// <summary>
        /// 点击保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, EventArgs e)
        {
            // A selected row is the target; with no selection the current folder is the target, or
            // ROOT. The button stays disabled until a callback re-enables it. The chosen path is
            // stored in GlobalData and the user settings right after the request is sent, without
            // waiting for the response.
            TreeNodeTag _tag = null;
            string currentID = null;
            string folderPath = null;
            try
            {
                if (this.listView1.SelectedItems.Count == 0)
                {
                    if (this.m_currentFolderID == null)
                    {
                        this.m_currentFolderID = ROOT;
                    }
                    currentID = this.m_currentFolderID;
                }
                else
                {
                    _tag = (TreeNodeTag)this.listView1.SelectedItems[0].Tag;
                    folderPath = this.listView1.SelectedItems[0].Text;
                    currentID = _tag.ID.Trim();
                }
                m_HttpReqAndRes = new httpReqAndRes(callback_toUpResponse, callback_reqHttpError);
                XmlDocument xmlContentDoc = m_HttpReqAndRes.getTreetoXmlUp(currentID, m_filePath);
                string url = CommonURLs.getUpAndDownURL();
                description.Text = "";
                this.loading.Visible = true;
                this.saveBtn.Enabled = false;
                m_HttpReqAndRes.httpReq(url, xmlContentDoc);

                GlobalData.AddPathAndFolderID(m_filePath, currentID);
                if (folderPath == null)
                {
                    GlobalData.AddFolderIDAndName(currentID, getFolderPath());
                    UserInfoTools.setFolderPath(getFolderPath());
                }
                else
                {
                    GlobalData.AddFolderIDAndName(currentID, getFolderPathAppendCurrentSelect(folderPath, currentID));
                    UserInfoTools.setFolderPath(getFolderPathAppendCurrentSelect(folderPath, currentID));
                }
            }
            catch
            {
                description.Text = "抱歉，保存文件碰到问题！";
            }
        }

        /// <summary>
        /// 文件路径响应事件
        /// </summary>
        /// <param name="responseXML"></param>
        private void callback_toUpResponse(string responseXML)
        {
            // Element 0 of the parsed response is checked against the codes below. Otherwise it is
            // the task ID, with 1 the URL, 2 the upload ID and 3 a flag. When the flag is "1" and
            // there is a URL, the fields are filled and the dialog closes with OK. Any other flag
            // shows success, and in share mode closes with Yes, giving only the upload ID. Every
            // path ends by hiding the loading image and re-enabling save.
            string[] rtnString = m_HttpReqAndRes.transRtnXmltoUp(responseXML);
            if (rtnString[0].Equals("200000401"))
            {
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
            else if (rtnString[0].Equals("-1"))
            {
                description.Text = "获取文件上传路径失败" + m_HttpReqAndRes.m_error;
            }
            else if (rtnString[0].Equals("200000400"))
            {
                description.Text = m_HttpReqAndRes.m_error;
            }
            else
            {
                if (rtnString[3].Equals("1"))
                {
                    if (rtnString[1] != null && rtnString[1] != "")
                    {
                        m_filePostURL = rtnString[1];
                        m_filePostUploadTaskId = rtnString[0];
                        m_filePostUploadId = rtnString[2];
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                    else
                    {
                        description.Text = m_HttpReqAndRes.m_error;
                    }
                }
                else
                {
                    description.Text = "保存成功！";
                    if (m_bForShare)
                    {
                        m_filePostURL = "";
                        m_filePostUploadTaskId = "";
                        m_filePostUploadId = rtnString[2];
                        this.DialogResult = DialogResult.Yes;
                        this.Close();
                    }
                }
            }
            loading.Visible = false;
            this.saveBtn.Enabled = true;
        }

        private void preSavePath_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to the hidden path box's TextChanged in the designer and does nothing, so setting
        /// m_folderPath has no side effects.
        /// </summary>
        private void preSavePath_TextChanged_1(object sender, EventArgs e)
        {

        }
    }
}
