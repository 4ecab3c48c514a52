namespace CommonWindow
{
    public partial class FormOpenFile2 : System.Windows.Forms.Form
    {

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOpenFile2));
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderFolderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.openBtn = new System.Windows.Forms.Button();
            this.folderImages = new System.Windows.Forms.ImageList(this.components);
            this.description = new System.Windows.Forms.Label();
            this.folderPaths = new System.Windows.Forms.FlowLayoutPanel();
            this.returnLabel = new System.Windows.Forms.LinkLabel();
            this.totalPageLabel = new System.Windows.Forms.Label();
            this.currentPageLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.returnIcon = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.loading = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loading)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 15);
            this.label1.TabIndex = 15;
            this.label1.Text = " 从云盘选择：";
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFolderName,
            this.columnHeaderFileSize,
            this.columnHeaderDate});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(12, 84);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(611, 413);
            this.listView1.TabIndex = 18;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderFolderName
            // 
            this.columnHeaderFolderName.Text = "文件";
            this.columnHeaderFolderName.Width = 240;
            // 
            // columnHeaderFileSize
            // 
            this.columnHeaderFileSize.Text = "大小";
            this.columnHeaderFileSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeaderDate
            // 
            this.columnHeaderDate.Text = "修改时间";
            this.columnHeaderDate.Width = 150;
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(531, 562);
            this.cancelBtn.Margin = new System.Windows.Forms.Padding(4);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(83, 29);
            this.cancelBtn.TabIndex = 20;
            this.cancelBtn.Text = "取消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // openBtn
            // 
            this.openBtn.Location = new System.Drawing.Point(437, 562);
            this.openBtn.Margin = new System.Windows.Forms.Padding(4);
            this.openBtn.Name = "openBtn";
            this.openBtn.Size = new System.Drawing.Size(83, 29);
            this.openBtn.TabIndex = 19;
            this.openBtn.Text = "打开";
            this.openBtn.UseVisualStyleBackColor = true;
            this.openBtn.Click += new System.EventHandler(this.openBtn_Click);
            // 
            // folderImages
            // 
            this.folderImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("folderImages.ImageStream")));
            this.folderImages.TransparentColor = System.Drawing.Color.Transparent;
            this.folderImages.Images.SetKeyName(0, "文件夹.png");
            this.folderImages.Images.SetKeyName(1, "EXCEL.png");
            this.folderImages.Images.SetKeyName(2, "PPT.png");
            this.folderImages.Images.SetKeyName(3, "WORD.png");
            this.folderImages.Images.SetKeyName(4, "folder64.png");
            // 
            // description
            // 
            this.description.AutoSize = true;
            this.description.ForeColor = System.Drawing.Color.Red;
            this.description.Location = new System.Drawing.Point(211, 547);
            this.description.Name = "description";
            this.description.Size = new System.Drawing.Size(95, 15);
            this.description.TabIndex = 21;
            this.description.Text = "description";
            // 
            // folderPaths
            // 
            this.folderPaths.Location = new System.Drawing.Point(106, 47);
            this.folderPaths.Name = "folderPaths";
            this.folderPaths.Size = new System.Drawing.Size(351, 28);
            this.folderPaths.TabIndex = 24;
            // 
            // returnLabel
            // 
            this.returnLabel.AutoSize = true;
            this.returnLabel.Location = new System.Drawing.Point(62, 47);
            this.returnLabel.Name = "returnLabel";
            this.returnLabel.Size = new System.Drawing.Size(37, 15);
            this.returnLabel.TabIndex = 25;
            this.returnLabel.TabStop = true;
            this.returnLabel.Text = "返回";
            // 
            // totalPageLabel
            // 
            this.totalPageLabel.AutoSize = true;
            this.totalPageLabel.Location = new System.Drawing.Point(64, 0);
            this.totalPageLabel.Name = "totalPageLabel";
            this.totalPageLabel.Size = new System.Drawing.Size(0, 15);
            this.totalPageLabel.TabIndex = 26;
            // 
            // currentPageLabel
            // 
            this.currentPageLabel.AutoSize = true;
            this.currentPageLabel.Location = new System.Drawing.Point(3, 0);
            this.currentPageLabel.Name = "currentPageLabel";
            this.currentPageLabel.Size = new System.Drawing.Size(55, 15);
            this.currentPageLabel.TabIndex = 27;
            this.currentPageLabel.Text = "      ";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.currentPageLabel);
            this.flowLayoutPanel1.Controls.Add(this.totalPageLabel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(7, 550);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(178, 35);
            this.flowLayoutPanel1.TabIndex = 28;
            // 
            // returnIcon
            // 
            this.returnIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.returnIcon.Image = ((System.Drawing.Image)(resources.GetObject("returnIcon.Image")));
            this.returnIcon.Location = new System.Drawing.Point(12, 35);
            this.returnIcon.Name = "returnIcon";
            this.returnIcon.Size = new System.Drawing.Size(44, 41);
            this.returnIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.returnIcon.TabIndex = 22;
            this.returnIcon.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(11, 11);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1, 1);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // loading
            // 
            this.loading.BackColor = System.Drawing.Color.White;
            this.loading.Image = global::CommonWindow.Properties.Resources.loading;
            this.loading.Location = new System.Drawing.Point(296, 254);
            this.loading.Name = "loading";
            this.loading.Size = new System.Drawing.Size(56, 45);
            this.loading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.loading.TabIndex = 29;
            this.loading.TabStop = false;
            this.loading.Visible = false;
            // 
            // FormOpenFile2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(635, 598);
            this.Controls.Add(this.loading);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.returnLabel);
            this.Controls.Add(this.folderPaths);
            this.Controls.Add(this.returnIcon);
            this.Controls.Add(this.description);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.openBtn);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOpenFile2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "欢迎使用和彩云-打开";
            this.Load += new System.EventHandler(this.FormOpenFile2_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button openBtn;
        private System.Windows.Forms.ImageList folderImages;
        private System.Windows.Forms.Label description;
        private System.Windows.Forms.ColumnHeader columnHeaderFolderName;
        private System.Windows.Forms.ColumnHeader columnHeaderFileSize;
        private System.Windows.Forms.ColumnHeader columnHeaderDate;
        private System.Windows.Forms.PictureBox returnIcon;
        private System.Windows.Forms.FlowLayoutPanel folderPaths;
        private System.Windows.Forms.LinkLabel returnLabel;
        private System.Windows.Forms.Label totalPageLabel;
        private System.Windows.Forms.Label currentPageLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.PictureBox loading;
    }
}
