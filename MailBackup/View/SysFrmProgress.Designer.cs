namespace MailBackup.View
{
    partial class SysFrmProgress
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.btnResume = new MailBackup.SysControls.SysButton();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(6, 8);
            this.pbProgress.Size = new System.Drawing.Size(100, 20);
            this.pbProgress.Name = "pbProgress";
            // 
            // lblPercentage
            // 
            this.lblPercentage.Location = new System.Drawing.Point(110, 8);
            this.lblPercentage.Size = new System.Drawing.Size(50, 20);
            this.lblPercentage.Name = "lblPercentage";
            // 
            // btnResume
            // 
            this.btnResume.Location = new System.Drawing.Point(6, 36);
            this.btnResume.Size = new System.Drawing.Size(100, 30);
            this.btnResume.Name = "btnResume";
            this.btnResume.Click += new System.EventHandler(this.btnResume_Click);
            // 
            // SysFrmProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblPercentage);
            this.Controls.Add(this.btnResume);
            this.Name = "SysFrmProgress";
            this.Size = new System.Drawing.Size(160, 74);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblPercentage;
        private MailBackup.SysControls.SysButton btnResume;
    }
}
