namespace LicenseModule.View
{
    partial class ActivationWindow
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
            this.lblCode = new System.Windows.Forms.Label();
            this.txtActivationCode = new System.Windows.Forms.TextBox();
            this.btnActivate = new System.Windows.Forms.Button();
            this.Validatelabel = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblactivationstatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(12, 15);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(110, 20);
            this.lblCode.Text = "Activation code :";
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.Location = new System.Drawing.Point(125, 12);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.Size = new System.Drawing.Size(260, 20);
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(395, 10);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(80, 24);
            this.btnActivate.Text = "Activate";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // Validatelabel
            // 
            this.Validatelabel.Location = new System.Drawing.Point(12, 45);
            this.Validatelabel.Name = "Validatelabel";
            this.Validatelabel.Size = new System.Drawing.Size(463, 40);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 95);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(110, 20);
            this.lblStatus.Text = "Status :";
            // 
            // lblactivationstatus
            // 
            this.lblactivationstatus.Location = new System.Drawing.Point(125, 95);
            this.lblactivationstatus.Name = "lblactivationstatus";
            this.lblactivationstatus.Size = new System.Drawing.Size(260, 20);
            this.lblactivationstatus.Text = "InActive";
            // 
            // ActivationWindow
            // 
            this.AcceptButton = this.btnActivate;
            this.ClientSize = new System.Drawing.Size(487, 125);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.Validatelabel);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblactivationstatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ActivationWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Activation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox txtActivationCode;
        private System.Windows.Forms.Button btnActivate;
        public System.Windows.Forms.Label Validatelabel;
        private System.Windows.Forms.Label lblStatus;
        public System.Windows.Forms.Label lblactivationstatus;
    }
}
