namespace CommonWindow
{
    partial class FormDownload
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
            downloadprogressbar = new System.Windows.Forms.ProgressBar();
            label1 = new System.Windows.Forms.Label();
            downloadpercent = new System.Windows.Forms.Label();
            button1 = new System.Windows.Forms.Button();
            description = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // downloadprogressbar
            // 
            downloadprogressbar.Location = new System.Drawing.Point(15, 66);
            downloadprogressbar.Name = "downloadprogressbar";
            downloadprogressbar.Size = new System.Drawing.Size(514, 24);
            downloadprogressbar.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 21);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(87, 15);
            label1.TabIndex = 1;
            label1.Text = "下载进度：";
            // 
            // downloadpercent
            // 
            downloadpercent.AutoSize = true;
            downloadpercent.Location = new System.Drawing.Point(267, 102);
            downloadpercent.Name = "downloadpercent";
            downloadpercent.Size = new System.Drawing.Size(25, 15);
            downloadpercent.TabIndex = 2;
            downloadpercent.Text = "0%";
            // 
            // button1
            // 
            button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button1.Location = new System.Drawing.Point(232, 123);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(97, 34);
            button1.TabIndex = 3;
            button1.Text = "取消下载";
            button1.UseVisualStyleBackColor = true;
            // 
            // description
            // 
            description.AutoSize = true;
            description.ForeColor = System.Drawing.Color.Red;
            description.Location = new System.Drawing.Point(116, 20);
            description.Name = "description";
            description.Size = new System.Drawing.Size(0, 15);
            description.TabIndex = 4;
            // 
            // FormDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = button1;
            this.ClientSize = new System.Drawing.Size(541, 169);
            this.Controls.Add(description);
            this.Controls.Add(button1);
            this.Controls.Add(downloadpercent);
            this.Controls.Add(label1);
            this.Controls.Add(downloadprogressbar);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDownload";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "欢迎使用云盘-下载";
            this.Load += new System.EventHandler(this.FormDownload_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar downloadprogressbar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label downloadpercent;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label description;
    }
}
