namespace MailBackup.View
{
    partial class SysFrmThrottlingOption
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
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblFromTime = new System.Windows.Forms.Label();
            this.dtpFromTime = new System.Windows.Forms.DateTimePicker();
            this.lblToTime = new System.Windows.Forms.Label();
            this.dtpToTime = new System.Windows.Forms.DateTimePicker();
            this.lblInternalBW = new System.Windows.Forms.Label();
            this.nudInternalBW = new System.Windows.Forms.NumericUpDown();
            this.lblThrottleVal = new System.Windows.Forms.Label();
            this.nudThrottleVal = new System.Windows.Forms.NumericUpDown();
            this.btnAdd = new MailBackup.SysControls.SysButton();
            this.dgvTimeSlots = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.nudInternalBW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudThrottleVal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeSlots)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Location = new System.Drawing.Point(20, 15);
            this.lblHeader.Size = new System.Drawing.Size(600, 30);
            this.lblHeader.Text = "Throttling";
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblHeader.Name = "lblHeader";
            // 
            // lblFromTime
            // 
            this.lblFromTime.Location = new System.Drawing.Point(30, 60);
            this.lblFromTime.Size = new System.Drawing.Size(170, 24);
            this.lblFromTime.Text = "From time";
            this.lblFromTime.Name = "lblFromTime";
            // 
            // dtpFromTime
            // 
            this.dtpFromTime.Location = new System.Drawing.Point(210, 58);
            this.dtpFromTime.Size = new System.Drawing.Size(150, 25);
            this.dtpFromTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpFromTime.ShowUpDown = true;
            this.dtpFromTime.Name = "dtpFromTime";
            // 
            // lblToTime
            // 
            this.lblToTime.Location = new System.Drawing.Point(400, 60);
            this.lblToTime.Size = new System.Drawing.Size(170, 24);
            this.lblToTime.Text = "To time";
            this.lblToTime.Name = "lblToTime";
            // 
            // dtpToTime
            // 
            this.dtpToTime.Location = new System.Drawing.Point(580, 58);
            this.dtpToTime.Size = new System.Drawing.Size(150, 25);
            this.dtpToTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpToTime.ShowUpDown = true;
            this.dtpToTime.Name = "dtpToTime";
            // 
            // lblInternalBW
            // 
            this.lblInternalBW.Location = new System.Drawing.Point(30, 100);
            this.lblInternalBW.Size = new System.Drawing.Size(170, 24);
            this.lblInternalBW.Text = "Bandwidth (kbps)";
            this.lblInternalBW.Name = "lblInternalBW";
            // 
            // nudInternalBW
            // 
            this.nudInternalBW.Location = new System.Drawing.Point(210, 98);
            this.nudInternalBW.Size = new System.Drawing.Size(150, 25);
            this.nudInternalBW.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            this.nudInternalBW.Name = "nudInternalBW";
            // 
            // lblThrottleVal
            // 
            this.lblThrottleVal.Location = new System.Drawing.Point(400, 100);
            this.lblThrottleVal.Size = new System.Drawing.Size(170, 24);
            this.lblThrottleVal.Text = "Throttle value (%)";
            this.lblThrottleVal.Name = "lblThrottleVal";
            // 
            // nudThrottleVal
            // 
            this.nudThrottleVal.Location = new System.Drawing.Point(580, 98);
            this.nudThrottleVal.Size = new System.Drawing.Size(150, 25);
            this.nudThrottleVal.Name = "nudThrottleVal";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(610, 140);
            this.btnAdd.Size = new System.Drawing.Size(120, 34);
            this.btnAdd.Text = "Add";
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // dgvTimeSlots
            // 
            this.dgvTimeSlots.Location = new System.Drawing.Point(30, 190);
            this.dgvTimeSlots.Size = new System.Drawing.Size(700, 340);
            this.dgvTimeSlots.AllowUserToAddRows = false;
            this.dgvTimeSlots.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTimeSlots.BackgroundColor = System.Drawing.Color.White;
            this.dgvTimeSlots.Name = "dgvTimeSlots";
            // 
            // SysFrmThrottlingOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.lblFromTime);
            this.Controls.Add(this.dtpFromTime);
            this.Controls.Add(this.lblToTime);
            this.Controls.Add(this.dtpToTime);
            this.Controls.Add(this.lblInternalBW);
            this.Controls.Add(this.nudInternalBW);
            this.Controls.Add(this.lblThrottleVal);
            this.Controls.Add(this.nudThrottleVal);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.dgvTimeSlots);
            this.Name = "SysFrmThrottlingOption";
            this.Size = new System.Drawing.Size(790, 564);
            ((System.ComponentModel.ISupportInitialize)(this.nudInternalBW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudThrottleVal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeSlots)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblFromTime;
        private System.Windows.Forms.DateTimePicker dtpFromTime;
        private System.Windows.Forms.Label lblToTime;
        private System.Windows.Forms.DateTimePicker dtpToTime;
        private System.Windows.Forms.Label lblInternalBW;
        private System.Windows.Forms.NumericUpDown nudInternalBW;
        private System.Windows.Forms.Label lblThrottleVal;
        private System.Windows.Forms.NumericUpDown nudThrottleVal;
        private MailBackup.SysControls.SysButton btnAdd;
        private System.Windows.Forms.DataGridView dgvTimeSlots;
    }
}
