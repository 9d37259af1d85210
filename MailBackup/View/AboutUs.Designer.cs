namespace MailBackup.View
{
    partial class AboutUs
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
            this.lblAboutUs = new System.Windows.Forms.Label();
            this.lblAppName = new System.Windows.Forms.Label();
            this.lnklblAppName = new System.Windows.Forms.LinkLabel();
            this.lblBlog = new System.Windows.Forms.Label();
            this.lnkLblBlog = new System.Windows.Forms.LinkLabel();
            this.lblFaqs = new System.Windows.Forms.Label();
            this.lnkLblFaqs = new System.Windows.Forms.LinkLabel();
            this.lblSupport = new System.Windows.Forms.Label();
            this.lnklblSupport = new System.Windows.Forms.LinkLabel();
            this.lblTicket = new System.Windows.Forms.Label();
            this.lnkLblCoreData = new System.Windows.Forms.LinkLabel();
            this.lnkLblPrinovex = new System.Windows.Forms.LinkLabel();
            this.lblWarningContent = new System.Windows.Forms.Label();
            this.lblCopyRights = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblAboutUs
            // 
            this.lblAboutUs.Location = new System.Drawing.Point(20, 15);
            this.lblAboutUs.Size = new System.Drawing.Size(500, 30);
            this.lblAboutUs.Text = "About us";
            this.lblAboutUs.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblAboutUs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblAboutUs.Name = "lblAboutUs";
            // 
            // lblAppName
            // 
            this.lblAppName.Location = new System.Drawing.Point(30, 60);
            this.lblAppName.Size = new System.Drawing.Size(300, 24);
            this.lblAppName.Name = "lblAppName";
            // 
            // lnklblAppName
            // 
            this.lnklblAppName.Location = new System.Drawing.Point(340, 60);
            this.lnklblAppName.Size = new System.Drawing.Size(430, 24);
            this.lnklblAppName.Name = "lnklblAppName";
            this.lnklblAppName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lblBlog
            // 
            this.lblBlog.Location = new System.Drawing.Point(30, 95);
            this.lblBlog.Size = new System.Drawing.Size(300, 24);
            this.lblBlog.Name = "lblBlog";
            // 
            // lnkLblBlog
            // 
            this.lnkLblBlog.Location = new System.Drawing.Point(340, 95);
            this.lnkLblBlog.Size = new System.Drawing.Size(430, 24);
            this.lnkLblBlog.Name = "lnkLblBlog";
            this.lnkLblBlog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lblFaqs
            // 
            this.lblFaqs.Location = new System.Drawing.Point(30, 130);
            this.lblFaqs.Size = new System.Drawing.Size(300, 24);
            this.lblFaqs.Name = "lblFaqs";
            // 
            // lnkLblFaqs
            // 
            this.lnkLblFaqs.Location = new System.Drawing.Point(340, 130);
            this.lnkLblFaqs.Size = new System.Drawing.Size(430, 24);
            this.lnkLblFaqs.Name = "lnkLblFaqs";
            this.lnkLblFaqs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lblSupport
            // 
            this.lblSupport.Location = new System.Drawing.Point(30, 165);
            this.lblSupport.Size = new System.Drawing.Size(300, 24);
            this.lblSupport.Name = "lblSupport";
            // 
            // lnklblSupport
            // 
            this.lnklblSupport.Location = new System.Drawing.Point(340, 165);
            this.lnklblSupport.Size = new System.Drawing.Size(430, 24);
            this.lnklblSupport.Name = "lnklblSupport";
            this.lnklblSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lblTicket
            // 
            this.lblTicket.Location = new System.Drawing.Point(30, 200);
            this.lblTicket.Size = new System.Drawing.Size(740, 24);
            this.lblTicket.Name = "lblTicket";
            // 
            // lnkLblCoreData
            // 
            this.lnkLblCoreData.Location = new System.Drawing.Point(30, 240);
            this.lnkLblCoreData.Size = new System.Drawing.Size(370, 24);
            this.lnkLblCoreData.Name = "lnkLblCoreData";
            this.lnkLblCoreData.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lnkLblPrinovex
            // 
            this.lnkLblPrinovex.Location = new System.Drawing.Point(400, 240);
            this.lnkLblPrinovex.Size = new System.Drawing.Size(370, 24);
            this.lnkLblPrinovex.Name = "lnkLblPrinovex";
            this.lnkLblPrinovex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLbl_LinkClicked);
            // 
            // lblWarningContent
            // 
            this.lblWarningContent.Location = new System.Drawing.Point(30, 290);
            this.lblWarningContent.Size = new System.Drawing.Size(740, 150);
            this.lblWarningContent.Name = "lblWarningContent";
            // 
            // lblCopyRights
            // 
            this.lblCopyRights.Location = new System.Drawing.Point(30, 460);
            this.lblCopyRights.Size = new System.Drawing.Size(740, 44);
            this.lblCopyRights.Name = "lblCopyRights";
            // 
            // AboutUs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.lblAboutUs);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.lnklblAppName);
            this.Controls.Add(this.lblBlog);
            this.Controls.Add(this.lnkLblBlog);
            this.Controls.Add(this.lblFaqs);
            this.Controls.Add(this.lnkLblFaqs);
            this.Controls.Add(this.lblSupport);
            this.Controls.Add(this.lnklblSupport);
            this.Controls.Add(this.lblTicket);
            this.Controls.Add(this.lnkLblCoreData);
            this.Controls.Add(this.lnkLblPrinovex);
            this.Controls.Add(this.lblWarningContent);
            this.Controls.Add(this.lblCopyRights);
            this.Name = "AboutUs";
            this.Size = new System.Drawing.Size(790, 564);
            this.Load += new System.EventHandler(this.AboutUs_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblAboutUs;
        private System.Windows.Forms.Label lblAppName;
        private System.Windows.Forms.LinkLabel lnklblAppName;
        private System.Windows.Forms.Label lblBlog;
        private System.Windows.Forms.LinkLabel lnkLblBlog;
        private System.Windows.Forms.Label lblFaqs;
        private System.Windows.Forms.LinkLabel lnkLblFaqs;
        private System.Windows.Forms.Label lblSupport;
        private System.Windows.Forms.LinkLabel lnklblSupport;
        private System.Windows.Forms.Label lblTicket;
        private System.Windows.Forms.LinkLabel lnkLblCoreData;
        private System.Windows.Forms.LinkLabel lnkLblPrinovex;
        private System.Windows.Forms.Label lblWarningContent;
        private System.Windows.Forms.Label lblCopyRights;
    }
}
