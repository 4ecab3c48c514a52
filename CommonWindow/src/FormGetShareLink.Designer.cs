namespace CommonWindow
{
    partial class FormGetShareLink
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
            label1 = new System.Windows.Forms.Label();
            linkText = new System.Windows.Forms.TextBox();
            delBtn = new System.Windows.Forms.Button();
            closeBtn = new System.Windows.Forms.Button();
            description = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 21);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(87, 15);
            label1.TabIndex = 0;
            label1.Text = "分享链接：";
            // 
            // linkText
            // 
            linkText.Location = new System.Drawing.Point(15, 50);
            linkText.Name = "linkText";
            linkText.ReadOnly = true;
            linkText.Size = new System.Drawing.Size(514, 25);
            linkText.TabIndex = 1;
            // 
            // delBtn
            // 
            delBtn.Enabled = false;
            delBtn.Location = new System.Drawing.Point(222, 95);
            delBtn.Name = "delBtn";
            delBtn.Size = new System.Drawing.Size(97, 34);
            delBtn.TabIndex = 3;
            delBtn.Text = "取消分享";
            delBtn.UseVisualStyleBackColor = true;
            delBtn.Click += new System.EventHandler(this.delBtn_Click);
            // 
            // closeBtn
            // 
            closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeBtn.Location = new System.Drawing.Point(324, 95);
            closeBtn.Name = "closeBtn";
            closeBtn.Size = new System.Drawing.Size(97, 34);
            closeBtn.TabIndex = 4;
            closeBtn.Text = "关闭";
            closeBtn.UseVisualStyleBackColor = true;
            // 
            // description
            // 
            description.AutoSize = true;
            description.ForeColor = System.Drawing.Color.Red;
            description.Location = new System.Drawing.Point(116, 21);
            description.Name = "description";
            description.Size = new System.Drawing.Size(0, 15);
            description.TabIndex = 5;
            // 
            // FormGetShareLink
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = closeBtn;
            this.ClientSize = new System.Drawing.Size(541, 145);
            this.Controls.Add(description);
            this.Controls.Add(closeBtn);
            this.Controls.Add(delBtn);
            this.Controls.Add(linkText);
            this.Controls.Add(label1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGetShareLink";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "欢迎使用云盘-分享";
            this.Load += new System.EventHandler(this.FormGetShareLink_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox linkText;
        private System.Windows.Forms.Button delBtn;
        private System.Windows.Forms.Button closeBtn;
        private System.Windows.Forms.Label description;
    }
}
