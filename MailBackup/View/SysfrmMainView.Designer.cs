namespace MailBackup
{
    partial class SysfrmMainView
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnHome = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnBackup = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnPref = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnAboutUs = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnSupport = new System.Windows.Forms.ToolStripButton();
            this.toolStripBuy = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnBuy = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnLogout = new System.Windows.Forms.ToolStripButton();
            this.toolStripLblUserName = new System.Windows.Forms.ToolStripLabel();
            this.pnlViewHost = new System.Windows.Forms.Panel();
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMain
            // 
            this.toolStripMain.BackColor = System.Drawing.Color.White;
            this.toolStripMain.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnHome,
            this.toolStripBtnBackup,
            this.toolStripBtnPref,
            this.toolStripBtnAboutUs,
            this.toolStripBtnHelp,
            this.toolStripBtnSupport,
            this.toolStripBuy,
            this.toolStripBtnBuy,
            this.toolStripBtnLogout,
            this.toolStripLblUserName});
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Padding = new System.Windows.Forms.Padding(6);
            // 
            // toolStripBtnHome
            // 
            this.toolStripBtnHome.Name = "toolStripBtnHome";
            this.toolStripBtnHome.Text = "Home";
            this.toolStripBtnHome.Click += new System.EventHandler(this.toolStripBtnHome_Click);
            // 
            // toolStripBtnBackup
            // 
            this.toolStripBtnBackup.Name = "toolStripBtnBackup";
            this.toolStripBtnBackup.Text = "Backup";
            this.toolStripBtnBackup.Click += new System.EventHandler(this.toolStripBtnBackup_Click);
            // 
            // toolStripBtnPref
            // 
            this.toolStripBtnPref.Name = "toolStripBtnPref";
            this.toolStripBtnPref.Text = "Preferences";
            this.toolStripBtnPref.Click += new System.EventHandler(this.toolStripBtnPref_Click);
            // 
            // toolStripBtnAboutUs
            // 
            this.toolStripBtnAboutUs.Name = "toolStripBtnAboutUs";
            this.toolStripBtnAboutUs.Text = "About us";
            this.toolStripBtnAboutUs.Click += new System.EventHandler(this.toolStripBtnAboutUs_Click);
            // 
            // toolStripBtnHelp
            // 
            this.toolStripBtnHelp.Name = "toolStripBtnHelp";
            this.toolStripBtnHelp.Text = "Help";
            this.toolStripBtnHelp.Click += new System.EventHandler(this.toolStripBtnHelp_Click);
            // 
            // toolStripBtnSupport
            // 
            this.toolStripBtnSupport.Name = "toolStripBtnSupport";
            this.toolStripBtnSupport.Text = "Support";
            this.toolStripBtnSupport.Click += new System.EventHandler(this.toolStripBtnSupport_Click);
            // 
            // toolStripBuy
            // 
            this.toolStripBuy.Name = "toolStripBuy";
            this.toolStripBuy.Text = "Buy";
            this.toolStripBuy.Click += new System.EventHandler(this.toolStripBuy_Click);
            // 
            // toolStripBtnBuy
            // 
            this.toolStripBtnBuy.Name = "toolStripBtnBuy";
            this.toolStripBtnBuy.Text = "Activate";
            this.toolStripBtnBuy.Click += new System.EventHandler(this.toolStripBtnBuy_Click);
            // 
            // toolStripBtnLogout
            // 
            this.toolStripBtnLogout.Name = "toolStripBtnLogout";
            this.toolStripBtnLogout.Text = "Logout";
            this.toolStripBtnLogout.Click += new System.EventHandler(this.toolStripBtnLogout_Click);
            // 
            // toolStripLblUserName
            // 
            this.toolStripLblUserName.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLblUserName.Name = "toolStripLblUserName";
            // 
            // pnlViewHost
            // 
            this.pnlViewHost.BackColor = System.Drawing.Color.White;
            this.pnlViewHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlViewHost.Name = "pnlViewHost";
            // 
            // SysfrmMainView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(790, 604);
            this.Controls.Add(this.pnlViewHost);
            this.Controls.Add(this.toolStripMain);
            this.Name = "SysfrmMainView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SysfrmMainView_FormClosing);
            this.Load += new System.EventHandler(this.SysfrmMainView_Load);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolStripBtnHome;
        private System.Windows.Forms.ToolStripButton toolStripBtnBackup;
        private System.Windows.Forms.ToolStripButton toolStripBtnPref;
        private System.Windows.Forms.ToolStripButton toolStripBtnAboutUs;
        private System.Windows.Forms.ToolStripButton toolStripBtnHelp;
        private System.Windows.Forms.ToolStripButton toolStripBtnSupport;
        private System.Windows.Forms.ToolStripButton toolStripBuy;
        private System.Windows.Forms.ToolStripButton toolStripBtnBuy;
        private System.Windows.Forms.ToolStripButton toolStripBtnLogout;
        private System.Windows.Forms.ToolStripLabel toolStripLblUserName;
        private System.Windows.Forms.Panel pnlViewHost;
    }
}
