namespace MailBackup.View
{
    partial class SysFrmLoginInfo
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
            this.lblLoginHeader = new System.Windows.Forms.Label();
            this.lblSingleUser = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.ckbRememberCredential = new System.Windows.Forms.CheckBox();
            this.btnLogin = new MailBackup.SysControls.SysButton();
            this.lblError = new System.Windows.Forms.Label();
            this.lblSelectLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblLoginHeader
            // 
            this.lblLoginHeader.Location = new System.Drawing.Point(220, 60);
            this.lblLoginHeader.Size = new System.Drawing.Size(350, 32);
            this.lblLoginHeader.Text = "Login";
            this.lblLoginHeader.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblLoginHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblLoginHeader.Name = "lblLoginHeader";
            // 
            // lblSingleUser
            // 
            this.lblSingleUser.Location = new System.Drawing.Point(220, 95);
            this.lblSingleUser.Size = new System.Drawing.Size(350, 36);
            this.lblSingleUser.Visible = false;
            this.lblSingleUser.Name = "lblSingleUser";
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(220, 140);
            this.lblUserName.Size = new System.Drawing.Size(350, 22);
            this.lblUserName.Text = "User name";
            this.lblUserName.Name = "lblUserName";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(220, 164);
            this.txtUserName.Size = new System.Drawing.Size(350, 25);
            this.txtUserName.Name = "txtUserName";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(220, 200);
            this.lblPassword.Size = new System.Drawing.Size(350, 22);
            this.lblPassword.Text = "Password";
            this.lblPassword.Name = "lblPassword";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(220, 224);
            this.txtPassword.Size = new System.Drawing.Size(350, 25);
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Name = "txtPassword";
            // 
            // ckbRememberCredential
            // 
            this.ckbRememberCredential.Location = new System.Drawing.Point(220, 260);
            this.ckbRememberCredential.Size = new System.Drawing.Size(350, 24);
            this.ckbRememberCredential.Text = "Remember me";
            this.ckbRememberCredential.Name = "ckbRememberCredential";
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(220, 295);
            this.btnLogin.Size = new System.Drawing.Size(120, 34);
            this.btnLogin.Text = "Login";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblError
            // 
            this.lblError.Location = new System.Drawing.Point(220, 340);
            this.lblError.Size = new System.Drawing.Size(350, 44);
            this.lblError.ForeColor = System.Drawing.Color.Firebrick;
            this.lblError.Name = "lblError";
            // 
            // lblSelectLanguage
            // 
            this.lblSelectLanguage.Location = new System.Drawing.Point(220, 420);
            this.lblSelectLanguage.Size = new System.Drawing.Size(150, 24);
            this.lblSelectLanguage.Text = "Select language";
            this.lblSelectLanguage.Name = "lblSelectLanguage";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Location = new System.Drawing.Point(380, 418);
            this.cmbLanguage.Size = new System.Drawing.Size(190, 25);
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Items.AddRange(new object[] {
            "English",
            "Deutsch",
            "日本の",
            "português",
            "español",
            "français"});
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // SysFrmLoginInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.lblLoginHeader);
            this.Controls.Add(this.lblSingleUser);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.ckbRememberCredential);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.lblSelectLanguage);
            this.Controls.Add(this.cmbLanguage);
            this.Name = "SysFrmLoginInfo";
            this.Size = new System.Drawing.Size(790, 564);
            this.Load += new System.EventHandler(this.SysFrmLoginInfo_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblLoginHeader;
        private System.Windows.Forms.Label lblSingleUser;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox ckbRememberCredential;
        private MailBackup.SysControls.SysButton btnLogin;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Label lblSelectLanguage;
        private System.Windows.Forms.ComboBox cmbLanguage;
    }
}
