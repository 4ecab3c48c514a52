namespace CommonWindow
{
    partial class FormSaveFile2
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSaveFile2));
            this.currentPageLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.totalPageLabel = new System.Windows.Forms.Label();
            this.returnLabel = new System.Windows.Forms.LinkLabel();
            this.returnIcon = new System.Windows.Forms.PictureBox();
            this.folderPaths = new System.Windows.Forms.FlowLayoutPanel();
            this.description = new System.Windows.Forms.Label();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderFolderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.folderImages = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.preSavePath = new System.Windows.Forms.TextBox();
            this.loading = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loading)).BeginInit();
            this.SuspendLayout();
            // 
            // currentPageLabel
            // 
            this.currentPageLabel.AutoSize = true;
            this.currentPageLabel.Location = new System.Drawing.Point(2, 0);
            this.currentPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.currentPageLabel.Name = "currentPageLabel";
            this.currentPageLabel.Size = new System.Drawing.Size(35, 12);
            this.currentPageLabel.TabIndex = 27;
            this.currentPageLabel.Text = "     ";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.currentPageLabel);
            this.flowLayoutPanel1.Controls.Add(this.totalPageLabel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 440);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(132, 28);
            this.flowLayoutPanel1.TabIndex = 39;
            // 
            // totalPageLabel
            // 
            this.totalPageLabel.AutoSize = true;
            this.totalPageLabel.Location = new System.Drawing.Point(41, 0);
            this.totalPageLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.totalPageLabel.Name = "totalPageLabel";
            this.totalPageLabel.Size = new System.Drawing.Size(0, 12);
            this.totalPageLabel.TabIndex = 26;
            // 
            // returnLabel
            // 
            this.returnLabel.AutoSize = true;
            this.returnLabel.Location = new System.Drawing.Point(46, 38);
            this.returnLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.returnLabel.Name = "returnLabel";
            this.returnLabel.Size = new System.Drawing.Size(29, 12);
            this.returnLabel.TabIndex = 38;
            this.returnLabel.TabStop = true;
            this.returnLabel.Text = "返回";
            // 
            // returnIcon
            // 
            this.returnIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            this.returnIcon.Image = ((System.Drawing.Image)(resources.GetObject("returnIcon.Image")));
            this.returnIcon.Location = new System.Drawing.Point(9, 28);
            this.returnIcon.Margin = new System.Windows.Forms.Padding(2);
            this.returnIcon.Name = "returnIcon";
            this.returnIcon.Size = new System.Drawing.Size(33, 33);
            this.returnIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.returnIcon.TabIndex = 36;
            this.returnIcon.TabStop = false;
            // 
            // folderPaths
            // 
            this.folderPaths.Location = new System.Drawing.Point(80, 38);
            this.folderPaths.Margin = new System.Windows.Forms.Padding(2);
            this.folderPaths.Name = "folderPaths";
            this.folderPaths.Size = new System.Drawing.Size(262, 22);
            this.folderPaths.TabIndex = 37;
            // 
            // description
            // 
            this.description.AutoSize = true;
            this.description.ForeColor = System.Drawing.Color.Red;
            this.description.Location = new System.Drawing.Point(157, 438);
            this.description.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.description.Name = "description";
            this.description.Size = new System.Drawing.Size(71, 12);
            this.description.TabIndex = 35;
            this.description.Text = "description";
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(398, 450);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(62, 23);
            this.cancelBtn.TabIndex = 34;
            this.cancelBtn.Text = "取消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // saveBtn
            // 
            this.saveBtn.Location = new System.Drawing.Point(328, 450);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(62, 23);
            this.saveBtn.TabIndex = 33;
            this.saveBtn.Text = "保存";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFolderName,
            this.columnHeaderFileSize,
            this.columnHeaderDate});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(9, 67);
            this.listView1.Margin = new System.Windows.Forms.Padding(2);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(459, 303);
            this.listView1.TabIndex = 32;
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
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(8, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1, 1);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 30;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(5, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 12);
            this.label1.TabIndex = 29;
            this.label1.Text = " 保存文件：";
            // 
            // preSavePath
            // 
            this.preSavePath.Location = new System.Drawing.Point(70, 4);
            this.preSavePath.Name = "preSavePath";
            this.preSavePath.Size = new System.Drawing.Size(67, 21);
            this.preSavePath.TabIndex = 44;
            this.preSavePath.Visible = false;
            this.preSavePath.TextChanged += new System.EventHandler(this.preSavePath_TextChanged_1);
            // 
            // loading
            // 
            this.loading.BackColor = System.Drawing.Color.White;
            this.loading.Image = global::CommonWindow.Properties.Resources.loading;
            this.loading.Location = new System.Drawing.Point(222, 203);
            this.loading.Margin = new System.Windows.Forms.Padding(2);
            this.loading.Name = "loading";
            this.loading.Size = new System.Drawing.Size(42, 36);
            this.loading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.loading.TabIndex = 42;
            this.loading.TabStop = false;
            this.loading.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(142, 13);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(185, 12);
            this.label2.TabIndex = 43;
            this.label2.Text = "亲，保存以后才能进行分享哦 : )";
            this.label2.Visible = false;
            // 
            // FormSaveFile2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 478);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.loading);
            this.Controls.Add(this.preSavePath);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.returnLabel);
            this.Controls.Add(this.returnIcon);
            this.Controls.Add(this.folderPaths);
            this.Controls.Add(this.description);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSaveFile2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "欢迎使用和彩云-保存";
            this.Load += new System.EventHandler(this.FormSaveFile2_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.returnIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label currentPageLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label totalPageLabel;
        private System.Windows.Forms.LinkLabel returnLabel;
        private System.Windows.Forms.PictureBox returnIcon;
        private System.Windows.Forms.FlowLayoutPanel folderPaths;
        private System.Windows.Forms.Label description;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeaderFolderName;
        private System.Windows.Forms.ColumnHeader columnHeaderFileSize;
        private System.Windows.Forms.ColumnHeader columnHeaderDate;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ImageList folderImages;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox preSavePath;
        private System.Windows.Forms.PictureBox loading;
        private System.Windows.Forms.Label label2;
    }
}
