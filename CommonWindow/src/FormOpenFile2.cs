/*
 * Lets the user browse a remote folder tree one page at a time and pick a file whose download
 * address is handed back to the caller. The constructor swaps the designer's list for a MyListView
 * that raises ScrollToEnd. Load cuts icons from two sprite-sheet images, then starts the root
 * listing. Each navigation step resets the page counter and builds a fresh httpReqAndRes with this
 * form's callbacks. It shows the loading picture, which doubles as the busy flag that blocks the
 * next folder or back request. The response callback fills the list and appends a breadcrumb.
 * Activating a file requests its download address, and that callback sets the public result fields
 * and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

namespace CommonWindow
{
    public partial class FormOpenFile2 : Form
    {
        /// <summary>
        /// Replaced by a new instance for every request; the response handlers read results and
        /// errors through this field, not through the instance that sent the request.
        /// </summary>
        private httpReqAndRes m_HttpReqAndRes;
        private string m_filter;
        /// <summary>
        /// ID of the folder being listed: it is resent for each further page, stored as the Tag of
        /// a new breadcrumb, and copied to m_strSelectFolerID when a file is chosen.
        /// </summary>
        private string m_currentFolderID;
        private string m_currentFolderName;

        /// <summary>
        /// 文件夹目录可用标识
        /// </summary>
        private Boolean m_enablePathDirection;

        /// <summary>
        /// Carries the response text from the request callback to the parameterless UI-thread
        /// handler invoked through an Action.
        /// </summary>
        private String m_responseXML = "";
        private MyListView m_listView;
        private ColumnHeader m_columnHeaderFolderName;
        private ColumnHeader m_columnHeaderFileSize;
        private ColumnHeader m_columnHeaderDate;

        /// <summary>
        /// Set only when a download address comes back, to the text of the activated list item.
        /// </summary>
        public string m_selectedFileName;//保存文件名
        public string m_selectedFileURL;

        /// <summary>
        /// 保存选择文件夹名
        /// </summary>
        public string m_strSelectFolderName;

        /// <summary>
        /// 保存选择文件夹ID
        /// </summary>
        public string m_strSelectFolerID;

        /// <summary>
        /// 返回文件目录图标
        /// </summary>
        Bitmap m_returnIconImage;

        /// <summary>
        /// filter is kept and passed to every request object and to the list-drawing call.
        /// </summary>
        public FormOpenFile2(string filter)
        {
            InitializeComponent();

            m_filter = filter;

            //通过此方法可以介入onScrollEnd()方法，可在该方法实现目录的分页       
            m_listView = new MyListView();
            // Fresh headers are needed because the designer's headers already belong to the hidden
            // designer list.
            this.m_columnHeaderFolderName = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
            this.m_columnHeaderDate = new System.Windows.Forms.ColumnHeader();

            this.m_columnHeaderFolderName.Text = "文件名";
            this.m_columnHeaderFolderName.Width = 240;
            this.m_columnHeaderFileSize.Text = "大小";
            this.m_columnHeaderFileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_columnHeaderDate.Text = "修改时间";
            this.m_columnHeaderDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_columnHeaderDate.Width = 140;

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
            // Overrides the Y of 113 set by Location above, so the list sits at Y 76.
            this.m_listView.Top = 76;
            // Scrolling events from the custom list drive the paging request in
            // m_listView_ScrollToEnd.
            this.m_listView.ScrollToEnd += new System.Windows.Forms.ScrollEventHandler(this.m_listView_ScrollToEnd);
            this.m_listView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.m_listView_ColumnWidthChanged);
            this.Controls.Add(m_listView);
            // The designer list stays in Controls but is hidden; reassigning the field makes every
            // later use of listView1 hit m_listView instead.
            listView1.Visible = false;
            listView1 = m_listView;
        }

        /// <summary>
        /// Icons must be cut before InitializeFolderList, which assigns folderImages as the list's
        /// SmallImageList and starts the first request.
        /// </summary>
        private void FormOpenFile2_Load(object sender, EventArgs e)
        {
            description.Text = "";
            
            returnIcon.Click += new EventHandler(folderPathReturn_Click);
            returnLabel.Click += new EventHandler(folderPathReturn_Click);
            //裁剪上一级目录图标
            m_returnIconImage = (Bitmap)returnIcon.Image;
            // m_returnIconImage keeps the whole sheet so the hover and leave handlers can cut other
            // 36x36 regions from it; Bitmap.Clone throws if the rectangle falls outside the image.
            Rectangle returnRect = new Rectangle(41, 572, 36,36);//选择上一级图标位置
            // From here on returnIcon only ever shows clones, so the hover and leave handlers can
            // dispose the old image without touching the sheet kept in m_returnIconImage.
            Bitmap returnImage = m_returnIconImage.Clone(returnRect, m_returnIconImage.PixelFormat);
            returnIcon.Image = returnImage;

            returnIcon.MouseHover += new EventHandler(returnIcon_MouseHover);
            returnIcon.MouseLeave += new EventHandler(returnIcon_MouseLeave);

            //Rectangle
            //(int x, int y, int width, int height)
            //x：左上角点的横坐标
            //y：左上角点的纵坐标

            Bitmap iconSheet = (Bitmap)pictureBox1.Image;
            // pictureBox1 is hidden at 1x1 and serves only as the source sheet; iconSheet still
            // references the whole sheet after pictureBox1.Image is replaced below.
            Rectangle pictureRect = new Rectangle(112, 522, 36, 36);//选择文件夹图标位置
            Bitmap pictureImage = iconSheet.Clone(pictureRect, iconSheet.PixelFormat);
            pictureBox1.Image = pictureImage;

            // Drops the images loaded by the designer; every image added afterwards is stored at
            // the 20x20 ImageSize.
            folderImages.Images.Clear();
            folderImages.ImageSize = new Size(20, 20);

            //获取不同类型文件夹图标
            int[] folderIconRows = {4, 5, 6, 7, 8, 9, 10};//存储行数，来自类型为文件夹类别
            // Image positions in folderImages follow these arrays: the seven folder icons take
            // indices 0 to 6, and the 24 file icons follow from index 7 in array order.
            int[] fileIconRows = {11,12,14,15,17,21,40,42,43,48,49,52,53,55,13,16,21,22,23,27,29,30,31,34 };//存储行数，文件类别
            int index;
            for (index = 0; index < folderIconRows.Length; index++)
            {
                //获取列表中不同文件夹类型的图片内容
                Rectangle folderIconRect = new Rectangle(113, 69 + folderIconRows[index] * 114 - 2, 46, 42);
                if(index==0)
                {
                    folderIconRect = new Rectangle(113, 69 + folderIconRows[index] * 114 - 2, 46, 37);
                }
                
                System.Drawing.Bitmap folderIcon = iconSheet.Clone(folderIconRect, iconSheet.PixelFormat);
                folderImages.Images.Add(folderIcon);
            }
            for (index = 0; index < fileIconRows.Length; index++)
            {
                // File rows use a base of 59 instead of 69: row 11 gives y = 59 + 1254 - 2 = 1311.
                Rectangle fileIconRect = new Rectangle(113, 59 + fileIconRows[index] * 114 - 2, 46, 42);
                System.Drawing.Bitmap fileIcon = iconSheet.Clone(fileIconRect, iconSheet.PixelFormat);
                folderImages.Images.Add(fileIcon);
            }

            InitializeFolderList();
        }

        /// <summary>
        /// 鼠标经过返回上一级图标时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void returnIcon_MouseHover(object sender, EventArgs e)
        {
            // Swaps in the hover region of the sheet and disposes the clone it replaces; the sheet
            // itself must never be put into returnIcon.Image, or that Dispose would break later
            // clones.
            Rectangle hoverRect = new Rectangle(91, 572, 36, 36);//选择上一级图标位置
            Bitmap hoverImage = m_returnIconImage.Clone(hoverRect, m_returnIconImage.PixelFormat);
            Image old = returnIcon.Image;
            returnIcon.Image = hoverImage;
            old.Dispose();
        }

        /// <summary>
        /// 鼠标离开返回上一级图标时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void returnIcon_MouseLeave(object sender, EventArgs e)
        {
            // Restores the normal region cut in Load, again disposing only the replaced clone.
            Rectangle normalRect = new Rectangle(41, 572, 36,36);//选择上一级图标位置
            Bitmap normalImage = m_returnIconImage.Clone(normalRect, m_returnIconImage.PixelFormat);
            Image old = returnIcon.Image;
            returnIcon.Image = normalImage;
            old.Dispose();
        }

        //解决最小化显示失真问题
        
        private void m_listView_ColumnWidthChanged(object sender, EventArgs e)
        {
            // Any column dragged or squeezed below the threshold is restored to a fixed width: 240
            // for name, 50 for size, 140 for date.
            if (m_columnHeaderFolderName.Width < 30)
            {
                m_columnHeaderFolderName.Width = 240;
            }
            if (m_columnHeaderFileSize.Width < 20)
            {
                m_columnHeaderFileSize.Width = 50;
            }
            if (m_columnHeaderDate.Width < 20)
            {
                m_columnHeaderDate.Width = 140;
            }
        }



        private void m_listView_ScrollToEnd(object sender, ScrollEventArgs e)
        {
            // ScrollEventType.ToString() yields the member name for defined values and plain
            // digits for values without a name, which is why numeric strings are compared
            // alongside names.
            if (e.Type.ToString().Equals("EndScroll")||e.Type.ToString().Equals("34")||e.Type.ToString().Equals("40") ||e.Type.ToString().Equals("SmallDecrement"))
            {
                // The page counters are static on httpReqAndRes, so they are shared by every
                // request object; the counter is advanced before the request and is only reset
                // when a folder is entered or the root is reloaded.
                if (httpReqAndRes.m_currentPage < httpReqAndRes.m_totalPage)
                {
                    httpReqAndRes.m_currentPage++;
                    // Stops appendFolderPath from adding a breadcrumb for what is only another
                    // page of the same folder.
                    m_enablePathDirection = false;
                    m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                    m_HttpReqAndRes.m_filter = m_filter;
                    XmlDocument bodyDoc = m_HttpReqAndRes.getTreetoXml(m_currentFolderID);

                    string url = CommonURLs.getcataAndCont();
                    // The list is not cleared here, unlike folder navigation, so each page is
                    // drawn into the existing items.
                    description.Text ="";
                    loading.Visible = true;
                    m_HttpReqAndRes.httpReq(url, bodyDoc);
                }
            }
        }


        #region 树型目录

        /// <summary>
        /// 初始化文件夹树
        /// </summary>
        public void InitializeFolderList()
        {
            // Sizes follow the form size; the name column takes whatever width is left after 220
            // pixels are set aside for the other columns.
            listView1.Width = this.Width - 30;
            listView1.Height = this.Height - 190;
            listView1.SmallImageList = folderImages;
            listView1.Columns[0].Width = listView1.Width - 210 - 10;

            // 查询云盘根节点
            httpReqAndRes.m_currentPage = 1;
            m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
            m_HttpReqAndRes.m_filter = m_filter;
            m_HttpReqAndRes.m_isViewFolder = false;
            m_currentFolderID = FormSaveFile2.ROOT;//和彩云根目录
            XmlDocument bodyDoc = m_HttpReqAndRes.getTreetoXml(m_currentFolderID);

            string url = CommonURLs.getcataAndCont();

            loading.Visible = true;
            m_HttpReqAndRes.httpReq(url, bodyDoc);

            // Attaches the activation handler each time this method runs.
            listView1.DoubleClick += listView1_ItemActivate;
        }

        /// <summary>
        /// 获取目录路径
        /// </summary>
        /// <returns></returns>
        private String getFolderPath()
        {
            // Joins breadcrumb names and IDs: labels "A" and ">B" tagged 1 and 2 give "A\B;1\2";
            // an empty breadcrumb gives ";".
            string path = "";
            string pathID = "";
            for (int i = 0; i < folderPaths.Controls.Count; i++)
            {
                if (i == 0)
                {
                    path += folderPaths.Controls[i].Text.Trim(new char[] { '>' });

                    pathID += folderPaths.Controls[i].Tag;
                }
                else
                {
                    path += "\\" + folderPaths.Controls[i].Text.Trim(new char[] { '>' });
                    pathID += "\\" + folderPaths.Controls[i].Tag;
                }
            }
            return path + ";" + pathID;
        }

        /// <summary>
        /// 响应双击目录事件,打开文件列表或下载文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void listView1_ItemActivate(object sender, EventArgs e)
        {
            // As with the back button, a folder's listing must come back before another request.
            if (loading.Visible)
            {
                // loading is visible while a listing request is outstanding; refusing here keeps
                // two listings from being drawn into the same list.
                description.Text = "请等待前一个请求返回！";
            }
            else if (listView1.SelectedItems.Count > 0)
            {
                TreeNodeTag node = listView1.SelectedItems[0].Tag as TreeNodeTag;
                // Remembered before the request because the response handler names the new
                // breadcrumb, or the chosen file, from this field.
                m_currentFolderName = listView1.SelectedItems[0].Text;

                if (node.isFolder) //文件夹
                {
                    // Folders whose update flag is set are ignored: nothing is requested and no
                    // message is shown.
                    if (!node.update)
                    {
                        m_currentFolderID = node.ID.Trim();
                        // Tells the response path to add a breadcrumb for this folder once its
                        // listing arrives.
                        m_enablePathDirection = true;
                        httpReqAndRes.m_currentPage = 1;
                        m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                        m_HttpReqAndRes.m_filter = m_filter;
                        XmlDocument bodyDoc = m_HttpReqAndRes.getTreetoXml(node.ID.Trim());

                        string url = CommonURLs.getcataAndCont();

                        description.Text = "";
                        loading.Visible = true;
                        listView1.Items.Clear();
                        m_HttpReqAndRes.httpReq(url, bodyDoc);
                    }
                }
                else
                {
                    // A file gets a download-address request with its own callback; loading is not
                    // shown for this request.
                    m_HttpReqAndRes = new httpReqAndRes(callback_toDownResponse, callback_reqHttpError);
                    m_HttpReqAndRes.m_filter = m_filter;
                    XmlDocument bodyDoc = m_HttpReqAndRes.getDownLoadXml(node.ID.Trim());

                    string url = CommonURLs.getUpAndDownURL();

                    //记录选择文件夹名称
                    m_strSelectFolderName = getFolderPath();
                    // For a file, m_currentFolderID is still the folder being shown.
                    m_strSelectFolerID = m_currentFolderID;
                    m_HttpReqAndRes.httpReq(url, bodyDoc);
                }
            }
            else
            {
                description.Text = "请选择文件或文件夹！";
            }
        }



        /// <summary>
        /// 响应获取文件下载地址
        /// </summary>
        private void callback_toDownResponse(String responseXML)
        {
            // The first element holds either a status code or the download address; the
            // comparisons below pick the case.
            string[] s = m_HttpReqAndRes.transRtnXmlAndDown(responseXML);


            // String.Equals on a null argument returns false, so a null first element falls
            // through the first two checks to the "获取URI失败" branch.
            if ("200000401".Equals(s[0]))
            {
                // Abort tells the caller the form closed on this code rather than on a choice.
                DialogResult = DialogResult.Abort;
                this.Close();
            }
            else if ("9438".Equals(s[0]))
            {
                MessageBox.Show("内容不存在或已删除", "文件打开提醒");
            }
            else if (s[0] == null)
            {
                description.Text = "获取URI失败";
            }
            else
            {
                // Any other value is taken as the download address, the form closes with OK, and
                // the caller reads the public fields.
                m_selectedFileURL = s[0];//下载地址
                m_selectedFileName = m_currentFolderName;
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// 文件目录返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void folderPathReturn_Click(object sender, EventArgs e)
        {
            if (loading.Visible)
            {
                description.Text = "请等待前一个请求返回！";
            }
            else
            {
                LinkLabel lbl;

                // The second-to-last breadcrumb is the parent: with A>B>C (count 3) it clicks B.
                // With one label or none, the root is reloaded instead.
                if ((folderPaths.Controls.Count - 2) >= 0)
                {
                    lbl = (LinkLabel)folderPaths.Controls[folderPaths.Controls.Count - 2];
                    folderPath_Click(lbl, null);
                }
                else
                {
                    // Clearing state; m_currentFolderID is then set to the root ID below, and
                    // disabling the breadcrumb flag keeps the root from being added as a label.
                    m_currentFolderID = null;
                    m_currentFolderName = null;
                    m_enablePathDirection = false;

                    //将当前页赋值为1，便于请求分页
                    httpReqAndRes.m_currentPage = 1;
                    m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
                    m_HttpReqAndRes.m_filter = m_filter;

                    m_currentFolderID = FormSaveFile2.ROOT; //和彩云根目录
                    XmlDocument bodyDoc = m_HttpReqAndRes.getTreetoXml(m_currentFolderID);

                    string url = CommonURLs.getcataAndCont();

                    description.Text = "";
                    loading.Visible = true;
                    // The root has no breadcrumb, so the whole path bar is emptied.
                    folderPaths.Controls.Clear();
                    listView1.Items.Clear();
                    m_HttpReqAndRes.httpReq(url, bodyDoc);
                }
            }
        }

        /// <summary>
        /// 从树型目录跳转到指定目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void folderPath_Click(object sender, EventArgs e)
        {
            LinkLabel lbl = (LinkLabel)sender;
            // Every label after the clicked one is removed, so the clicked label becomes the last.
            int index = folderPaths.Controls.IndexOf(lbl);
            while (folderPaths.Controls.Count > index + 1)
            {
                folderPaths.Controls.RemoveAt(index + 1);

            }

            //将页面最后四个label显示
            int i;
            // Re-shows the last four labels: with five left, indices 1 to 4 become visible and
            // index 0 stays hidden.
            for (i = folderPaths.Controls.Count - 4; i < folderPaths.Controls.Count; i++)
            {
                if (i >= 0)
                {
                    folderPaths.Controls[i].Visible = true;
                }

            }

            m_currentFolderID = (string)lbl.Tag;
            m_currentFolderName = lbl.Text;

            // The clicked label already exists, so no new breadcrumb is added when the listing
            // returns.
            m_enablePathDirection = false;
            //将当前目录赋值为1
            httpReqAndRes.m_currentPage = 1;

            m_HttpReqAndRes = new httpReqAndRes(callback_sys_CatalogAndContentResponse, callback_reqHttpError);
            m_HttpReqAndRes.m_filter = m_filter;
            XmlDocument bodyDoc = m_HttpReqAndRes.getTreetoXml(m_currentFolderID);

            string url = CommonURLs.getcataAndCont();
           
            description.Text = "";
            loading.Visible = true;

            listView1.Items.Clear();
            m_HttpReqAndRes.httpReq(url, bodyDoc);

        }

        /// <summary>
        /// 添加节点
        /// </summary>
        private void appendFolderPath()
        {
            // Runs after each listing response, but adds a label only after a folder was entered
            // by activation.
            if (m_enablePathDirection && (m_currentFolderID != null))
            {
                LinkLabel lbl = new LinkLabel();
                if (folderPaths.Controls.Count > 0)
                {
                    // Labels after the first get a ">" prefix, which getFolderPath trims off
                    // again.
                    lbl.Text = ">" + m_currentFolderName;
                }
                else
                {
                    lbl.Text = m_currentFolderName;
                }
                // The tooltip belongs to components, so it is disposed with the form and shows the
                // full name that the ellipsis may cut.
                ToolTip toolTip = new ToolTip(this.components);
                toolTip.SetToolTip(lbl, m_currentFolderName);
                //去掉超链接下划线
                lbl.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                lbl.Tag = m_currentFolderID;
                lbl.AutoSize = true;
                lbl.AutoEllipsis = true;

                //有超过4列的目录，隐藏超出列
                if (folderPaths.Controls.Count >= 4)
                {
                    // Hides the oldest labels so at most four remain visible after the add: with
                    // four labels, index 0 is hidden and the fifth is appended.
                    for (int i = 0; i <= (folderPaths.Controls.Count - 4); i++)
                    {
                        folderPaths.Controls[i].Visible = false;
                    }
                }
                lbl.Left = 3 + folderPaths.Controls.Count * lbl.Width;

                lbl.Click += new EventHandler(folderPath_Click);
                folderPaths.Controls.Add(lbl);
                // AutoSize is switched off before narrowing, so the label keeps the 55-pixel cap
                // and AutoEllipsis shortens the text.
                if (lbl.Width > 55)
                {
                    lbl.AutoSize = false;
                    lbl.Width = 55;
                }
            }
        }

        /// <summary>
        /// 响应显示目录和文树列表
        /// </summary>
        /// <param name="responseXML"></param>
        private void callback_sys_CatalogAndContentResponse(String responseXML)
        {
            // Stored in a field so the parameterless Action can read it; Invoke waits for each
            // call, so the list is drawn before the breadcrumb is added.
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
        /// Errors from a request land here, possibly off the UI thread, and are marshalled like
        /// responses.
        /// </summary>
        void callback_reqHttpError(String errorMsg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string>(setLoadingAndErr), errorMsg);
            }
            else
            {
                setLoadingAndErr(errorMsg);
            }
        }



        private void callback_CatalogAndContentResponse()
        {
            // Hidden first, so the busy flag clears whether drawing succeeds or fails.
            loading.Visible = false;
            String responseXML = m_responseXML;

            if (!m_HttpReqAndRes.transRtnXmlAndDraw2ListView(responseXML, listView1, m_filter))
            {
                description.Text = m_HttpReqAndRes.m_error;
                // Only this exact message text, trailing colon included, closes the form with
                // Abort.
                if (description.Text.Equals("用户鉴权失败，请重新登录:"))
                {
                    DialogResult = DialogResult.Abort;
                    this.Close();
                }
            }
            else
            {
                // Assumes 200 items per page: on page 3 with 150 folders and files drawn, it shows
                // 2 * 200 + 150 = 550 loaded.
                currentPageLabel.Text = "已加载" + ((httpReqAndRes.m_currentPage - 1) * 200 + httpReqAndRes.m_currentFolderCount + httpReqAndRes.m_currentFileCount) + "项,共" + httpReqAndRes.m_totalCount.ToString() + "项";
                totalPageLabel.Visible = false;
            }
        }


        private void setLoadingAndErr(string errorMsg)
        {
            // Clears the busy flag so the user can retry navigation after an error.
            loading.Visible = false;
            description.Text = errorMsg;
        }

        #endregion

        private void openBtn_Click(object sender, EventArgs e)
        {
            // The Open button reuses the double-click path; the handler uses neither sender nor e,
            // so nulls are fine.
            listView1_ItemActivate(null, null);
        }

    }
}
