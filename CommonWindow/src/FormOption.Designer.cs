namespace CommonWindow
{
    partial class FormOption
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            accountLabel = new System.Windows.Forms.Label();
            diskLabel = new System.Windows.Forms.Label();
            autoUpdateBox = new System.Windows.Forms.CheckBox();
            folderPathBox = new System.Windows.Forms.CheckBox();
            updateBtn = new System.Windows.Forms.Button();
            logoutBtn = new System.Windows.Forms.Button();
            description = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // accountLabel
            // 
            accountLabel.AutoSize = true;
            accountLabel.Location = new System.Drawing.Point(15, 20);
            accountLabel.Name = "accountLabel";
            accountLabel.Size = new System.Drawing.Size(87, 15);
            accountLabel.TabIndex = 0;
            accountLabel.Text = "当前账号：";
            // 
            // diskLabel
            // 
            diskLabel.AutoSize = true;
            diskLabel.Location = new System.Drawing.Point(15, 48);
            diskLabel.Name = "diskLabel";
            diskLabel.Size = new System.Drawing.Size(87, 15);
            diskLabel.TabIndex = 1;
            diskLabel.Text = "可用空间：……";
            // 
            // autoUpdateBox
            // 
            autoUpdateBox.AutoSize = true;
            autoUpdateBox.Location = new System.Drawing.Point(18, 80);
            autoUpdateBox.Name = "autoUpdateBox";
            autoUpdateBox.Size = new System.Drawing.Size(89, 19);
            autoUpdateBox.TabIndex = 2;
            autoUpdateBox.Text = "自动更新";
            autoUpdateBox.UseVisualStyleBackColor = true;
            // 
            // folderPathBox
            // 
            folderPathBox.AutoSize = true;
            folderPathBox.Location = new System.Drawing.Point(18, 108);
            folderPathBox.Name = "folderPathBox";
            folderPathBox.Size = new System.Drawing.Size(119, 19);
            folderPathBox.TabIndex = 3;
            folderPathBox.Text = "记住保存位置";
            folderPathBox.UseVisualStyleBackColor = true;
            // 
            // updateBtn
            // 
            updateBtn.Location = new System.Drawing.Point(18, 145);
            updateBtn.Name = "updateBtn";
            updateBtn.Size = new System.Drawing.Size(97, 34);
            updateBtn.TabIndex = 4;
            updateBtn.Text = "检查更新";
            updateBtn.UseVisualStyleBackColor = true;
            updateBtn.Click += new System.EventHandler(this.updateBtn_Click);
            // 
            // logoutBtn
            // 
            logoutBtn.Location = new System.Drawing.Point(125, 145);
            logoutBtn.Name = "logoutBtn";
            logoutBtn.Size = new System.Drawing.Size(97, 34);
            logoutBtn.TabIndex = 5;
            logoutBtn.Text = "退出登录";
            logoutBtn.UseVisualStyleBackColor = true;
            logoutBtn.Click += new System.EventHandler(this.logoutBtn_Click);
            // 
            // description
            // 
            description.AutoSize = true;
            description.ForeColor = System.Drawing.Color.Red;
            description.Location = new System.Drawing.Point(15, 192);
            description.Name = "description";
            description.Size = new System.Drawing.Size(0, 15);
            description.TabIndex = 6;
            // 
            // FormOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 220);
            this.Controls.Add(description);
            this.Controls.Add(logoutBtn);
            this.Controls.Add(updateBtn);
            this.Controls.Add(folderPathBox);
            this.Controls.Add(autoUpdateBox);
            this.Controls.Add(diskLabel);
            this.Controls.Add(accountLabel);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOption";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "欢迎使用云盘-设置";
            this.Load += new System.EventHandler(this.FormOption_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label accountLabel;
        private System.Windows.Forms.Label diskLabel;
        private System.Windows.Forms.CheckBox autoUpdateBox;
        private System.Windows.Forms.CheckBox folderPathBox;
        private System.Windows.Forms.Button updateBtn;
        private System.Windows.Forms.Button logoutBtn;
        private System.Windows.Forms.Label description;
    }
}
