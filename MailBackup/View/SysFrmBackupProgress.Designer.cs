namespace MailBackup.View
{
    partial class SysFrmBackupProgress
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
            this.lblProgress = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblDestinationHeader = new System.Windows.Forms.Label();
            this.lblDestPath = new System.Windows.Forms.Label();
            this.lblCurrentFolderName = new System.Windows.Forms.Label();
            this.lblCurrentFolderValue = new System.Windows.Forms.Label();
            this.lblCounts = new System.Windows.Forms.Label();
            this.lblCountValue = new System.Windows.Forms.Label();
            this.lblRate = new System.Windows.Forms.Label();
            this.lblRateValue = new System.Windows.Forms.Label();
            this.lblUnit = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.dgvItems = new System.Windows.Forms.DataGridView();
            this.colItemName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colItemCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnPause = new MailBackup.SysControls.SysButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(20, 15);
            this.lblProgress.Size = new System.Drawing.Size(500, 30);
            this.lblProgress.Text = "Backup progress";
            this.lblProgress.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblProgress.Name = "lblProgress";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(20, 50);
            this.lblStatus.Size = new System.Drawing.Size(750, 24);
            this.lblStatus.Text = "Status";
            this.lblStatus.Name = "lblStatus";
            // 
            // lblDestinationHeader
            // 
            this.lblDestinationHeader.Location = new System.Drawing.Point(20, 85);
            this.lblDestinationHeader.Size = new System.Drawing.Size(180, 24);
            this.lblDestinationHeader.Text = "Destination";
            this.lblDestinationHeader.Name = "lblDestinationHeader";
            // 
            // lblDestPath
            // 
            this.lblDestPath.Location = new System.Drawing.Point(210, 85);
            this.lblDestPath.Size = new System.Drawing.Size(560, 24);
            this.lblDestPath.Name = "lblDestPath";
            // 
            // lblCurrentFolderName
            // 
            this.lblCurrentFolderName.Location = new System.Drawing.Point(20, 115);
            this.lblCurrentFolderName.Size = new System.Drawing.Size(180, 24);
            this.lblCurrentFolderName.Text = "Current folder";
            this.lblCurrentFolderName.Name = "lblCurrentFolderName";
            // 
            // lblCurrentFolderValue
            // 
            this.lblCurrentFolderValue.Location = new System.Drawing.Point(210, 115);
            this.lblCurrentFolderValue.Size = new System.Drawing.Size(560, 24);
            this.lblCurrentFolderValue.Name = "lblCurrentFolderValue";
            // 
            // lblCounts
            // 
            this.lblCounts.Location = new System.Drawing.Point(20, 145);
            this.lblCounts.Size = new System.Drawing.Size(180, 24);
            this.lblCounts.Text = "Counts";
            this.lblCounts.Name = "lblCounts";
            // 
            // lblCountValue
            // 
            this.lblCountValue.Location = new System.Drawing.Point(210, 145);
            this.lblCountValue.Size = new System.Drawing.Size(150, 24);
            this.lblCountValue.Name = "lblCountValue";
            // 
            // lblRate
            // 
            this.lblRate.Location = new System.Drawing.Point(400, 145);
            this.lblRate.Size = new System.Drawing.Size(100, 24);
            this.lblRate.Text = "Rate";
            this.lblRate.Name = "lblRate";
            // 
            // lblRateValue
            // 
            this.lblRateValue.Location = new System.Drawing.Point(510, 145);
            this.lblRateValue.Size = new System.Drawing.Size(80, 24);
            this.lblRateValue.Name = "lblRateValue";
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(600, 145);
            this.lblUnit.Size = new System.Drawing.Size(170, 24);
            this.lblUnit.Text = "items/min";
            this.lblUnit.Name = "lblUnit";
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(20, 185);
            this.pbProgress.Size = new System.Drawing.Size(660, 24);
            this.pbProgress.Name = "pbProgress";
            // 
            // lblPercentage
            // 
            this.lblPercentage.Location = new System.Drawing.Point(690, 185);
            this.lblPercentage.Size = new System.Drawing.Size(80, 24);
            this.lblPercentage.Name = "lblPercentage";
            // 
            // dgvItems
            // 
            this.dgvItems.Location = new System.Drawing.Point(20, 225);
            this.dgvItems.Size = new System.Drawing.Size(750, 260);
            this.dgvItems.AllowUserToAddRows = false;
            this.dgvItems.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvItems.BackgroundColor = System.Drawing.Color.White;
            this.dgvItems.ReadOnly = true;
            this.dgvItems.RowHeadersVisible = false;
            this.dgvItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colItemName,
            this.colItemCount});
            this.dgvItems.Name = "dgvItems";
            // 
            // colItemName
            // 
            this.colItemName.HeaderText = "Item";
            this.colItemName.Name = "colItemName";
            // 
            // colItemCount
            // 
            this.colItemCount.HeaderText = "Count";
            this.colItemCount.Name = "colItemCount";
            // 
            // btnPause
            // 
            this.btnPause.Location = new System.Drawing.Point(650, 500);
            this.btnPause.Size = new System.Drawing.Size(120, 34);
            this.btnPause.Text = "Pause";
            this.btnPause.Name = "btnPause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // SysFrmBackupProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblDestinationHeader);
            this.Controls.Add(this.lblDestPath);
            this.Controls.Add(this.lblCurrentFolderName);
            this.Controls.Add(this.lblCurrentFolderValue);
            this.Controls.Add(this.lblCounts);
            this.Controls.Add(this.lblCountValue);
            this.Controls.Add(this.lblRate);
            this.Controls.Add(this.lblRateValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblPercentage);
            this.Controls.Add(this.dgvItems);
            this.Controls.Add(this.btnPause);
            this.Name = "SysFrmBackupProgress";
            this.Size = new System.Drawing.Size(790, 564);
            this.Load += new System.EventHandler(this.SysFrmBackupProgress_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvItems)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblDestinationHeader;
        private System.Windows.Forms.Label lblDestPath;
        private System.Windows.Forms.Label lblCurrentFolderName;
        private System.Windows.Forms.Label lblCurrentFolderValue;
        private System.Windows.Forms.Label lblCounts;
        private System.Windows.Forms.Label lblCountValue;
        private System.Windows.Forms.Label lblRate;
        private System.Windows.Forms.Label lblRateValue;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblPercentage;
        private System.Windows.Forms.DataGridView dgvItems;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItemName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItemCount;
        private MailBackup.SysControls.SysButton btnPause;
    }
}
