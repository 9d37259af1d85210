namespace MailBackup.View
{
    partial class SysFrmBackupOption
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
            this.tabBackup = new System.Windows.Forms.TabControl();
            this.tabItemOptions = new System.Windows.Forms.TabPage();
            this.lblSlectCategory = new System.Windows.Forms.Label();
            this.btnMails = new System.Windows.Forms.CheckBox();
            this.btnCalendars = new System.Windows.Forms.CheckBox();
            this.btnContacts = new System.Windows.Forms.CheckBox();
            this.btnDocument = new System.Windows.Forms.CheckBox();
            this.lblNoteSelectCategory = new System.Windows.Forms.Label();
            this.lblSelectFormat = new System.Windows.Forms.Label();
            this.btnEML = new System.Windows.Forms.RadioButton();
            this.btnMSG = new System.Windows.Forms.RadioButton();
            this.btnPst = new System.Windows.Forms.RadioButton();
            this.btnMbox = new System.Windows.Forms.RadioButton();
            this.lblSelectDestination = new System.Windows.Forms.Label();
            this.txtDestination = new System.Windows.Forms.TextBox();
            this.btnBrowse = new MailBackup.SysControls.SysButton();
            this.btnDeleteAfterDownload = new System.Windows.Forms.CheckBox();
            this.tabItemFilter = new System.Windows.Forms.TabPage();
            this.lblSelectFolders = new System.Windows.Forms.Label();
            this.tvFolders = new System.Windows.Forms.TreeView();
            this.grpDateFilters = new System.Windows.Forms.GroupBox();
            this.btnApplyFilter = new System.Windows.Forms.CheckBox();
            this.btnTimeInterval = new System.Windows.Forms.CheckBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.lblTo = new System.Windows.Forms.Label();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnStart = new MailBackup.SysControls.SysButton();
            this.SuspendLayout();
            // 
            // tabBackup
            // 
            this.tabBackup.Location = new System.Drawing.Point(20, 15);
            this.tabBackup.Size = new System.Drawing.Size(750, 470);
            this.tabBackup.Controls.Add(this.tabItemOptions);
            this.tabBackup.Controls.Add(this.tabItemFilter);
            this.tabBackup.Name = "tabBackup";
            // 
            // tabItemOptions
            // 
            this.tabItemOptions.Text = "Options";
            this.tabItemOptions.BackColor = System.Drawing.Color.White;
            this.tabItemOptions.Controls.Add(this.lblSlectCategory);
            this.tabItemOptions.Controls.Add(this.btnMails);
            this.tabItemOptions.Controls.Add(this.btnCalendars);
            this.tabItemOptions.Controls.Add(this.btnContacts);
            this.tabItemOptions.Controls.Add(this.btnDocument);
            this.tabItemOptions.Controls.Add(this.lblNoteSelectCategory);
            this.tabItemOptions.Controls.Add(this.lblSelectFormat);
            this.tabItemOptions.Controls.Add(this.btnEML);
            this.tabItemOptions.Controls.Add(this.btnMSG);
            this.tabItemOptions.Controls.Add(this.btnPst);
            this.tabItemOptions.Controls.Add(this.btnMbox);
            this.tabItemOptions.Controls.Add(this.lblSelectDestination);
            this.tabItemOptions.Controls.Add(this.txtDestination);
            this.tabItemOptions.Controls.Add(this.btnBrowse);
            this.tabItemOptions.Controls.Add(this.btnDeleteAfterDownload);
            this.tabItemOptions.Name = "tabItemOptions";
            // 
            // lblSlectCategory
            // 
            this.lblSlectCategory.Location = new System.Drawing.Point(15, 12);
            this.lblSlectCategory.Size = new System.Drawing.Size(300, 24);
            this.lblSlectCategory.Text = "Select category";
            this.lblSlectCategory.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblSlectCategory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblSlectCategory.Name = "lblSlectCategory";
            // 
            // btnMails
            // 
            this.btnMails.Location = new System.Drawing.Point(25, 42);
            this.btnMails.Size = new System.Drawing.Size(160, 26);
            this.btnMails.Text = "Emails";
            this.btnMails.Checked = true;
            this.btnMails.Name = "btnMails";
            // 
            // btnCalendars
            // 
            this.btnCalendars.Location = new System.Drawing.Point(195, 42);
            this.btnCalendars.Size = new System.Drawing.Size(160, 26);
            this.btnCalendars.Text = "Calendars";
            this.btnCalendars.Name = "btnCalendars";
            // 
            // btnContacts
            // 
            this.btnContacts.Location = new System.Drawing.Point(365, 42);
            this.btnContacts.Size = new System.Drawing.Size(160, 26);
            this.btnContacts.Text = "Contacts";
            this.btnContacts.Name = "btnContacts";
            // 
            // btnDocument
            // 
            this.btnDocument.Location = new System.Drawing.Point(535, 42);
            this.btnDocument.Size = new System.Drawing.Size(160, 26);
            this.btnDocument.Text = "Documents";
            this.btnDocument.Name = "btnDocument";
            // 
            // lblNoteSelectCategory
            // 
            this.lblNoteSelectCategory.Location = new System.Drawing.Point(25, 72);
            this.lblNoteSelectCategory.Size = new System.Drawing.Size(680, 22);
            this.lblNoteSelectCategory.Name = "lblNoteSelectCategory";
            // 
            // lblSelectFormat
            // 
            this.lblSelectFormat.Location = new System.Drawing.Point(15, 110);
            this.lblSelectFormat.Size = new System.Drawing.Size(300, 24);
            this.lblSelectFormat.Text = "Select format";
            this.lblSelectFormat.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblSelectFormat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblSelectFormat.Name = "lblSelectFormat";
            // 
            // btnEML
            // 
            this.btnEML.Location = new System.Drawing.Point(25, 140);
            this.btnEML.Size = new System.Drawing.Size(120, 26);
            this.btnEML.Text = "EML";
            this.btnEML.Checked = true;
            this.btnEML.Name = "btnEML";
            // 
            // btnMSG
            // 
            this.btnMSG.Location = new System.Drawing.Point(155, 140);
            this.btnMSG.Size = new System.Drawing.Size(120, 26);
            this.btnMSG.Text = "MSG";
            this.btnMSG.Name = "btnMSG";
            // 
            // btnPst
            // 
            this.btnPst.Location = new System.Drawing.Point(285, 140);
            this.btnPst.Size = new System.Drawing.Size(120, 26);
            this.btnPst.Text = "PST";
            this.btnPst.Name = "btnPst";
            // 
            // btnMbox
            // 
            this.btnMbox.Location = new System.Drawing.Point(415, 140);
            this.btnMbox.Size = new System.Drawing.Size(120, 26);
            this.btnMbox.Text = "MBOX";
            this.btnMbox.Name = "btnMbox";
            // 
            // lblSelectDestination
            // 
            this.lblSelectDestination.Location = new System.Drawing.Point(15, 185);
            this.lblSelectDestination.Size = new System.Drawing.Size(300, 24);
            this.lblSelectDestination.Text = "Select destination";
            this.lblSelectDestination.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblSelectDestination.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblSelectDestination.Name = "lblSelectDestination";
            // 
            // txtDestination
            // 
            this.txtDestination.Location = new System.Drawing.Point(25, 217);
            this.txtDestination.Size = new System.Drawing.Size(520, 25);
            this.txtDestination.Name = "txtDestination";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(560, 213);
            this.btnBrowse.Size = new System.Drawing.Size(120, 32);
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnDeleteAfterDownload
            // 
            this.btnDeleteAfterDownload.Location = new System.Drawing.Point(25, 260);
            this.btnDeleteAfterDownload.Size = new System.Drawing.Size(500, 26);
            this.btnDeleteAfterDownload.Text = "Delete after download";
            this.btnDeleteAfterDownload.Name = "btnDeleteAfterDownload";
            // 
            // tabItemFilter
            // 
            this.tabItemFilter.Text = "Filters";
            this.tabItemFilter.BackColor = System.Drawing.Color.White;
            this.tabItemFilter.Controls.Add(this.lblSelectFolders);
            this.tabItemFilter.Controls.Add(this.tvFolders);
            this.tabItemFilter.Controls.Add(this.grpDateFilters);
            this.tabItemFilter.Name = "tabItemFilter";
            // 
            // lblSelectFolders
            // 
            this.lblSelectFolders.Location = new System.Drawing.Point(15, 12);
            this.lblSelectFolders.Size = new System.Drawing.Size(300, 24);
            this.lblSelectFolders.Text = "Select folders";
            this.lblSelectFolders.Font = new System.Drawing.Font("Segoe UI", 12.75F);
            this.lblSelectFolders.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblSelectFolders.Name = "lblSelectFolders";
            // 
            // tvFolders
            // 
            this.tvFolders.Location = new System.Drawing.Point(25, 42);
            this.tvFolders.Size = new System.Drawing.Size(330, 380);
            this.tvFolders.CheckBoxes = true;
            this.tvFolders.Name = "tvFolders";
            // 
            // grpDateFilters
            // 
            this.grpDateFilters.Location = new System.Drawing.Point(375, 36);
            this.grpDateFilters.Size = new System.Drawing.Size(350, 170);
            this.grpDateFilters.Text = "Date filter";
            this.grpDateFilters.Controls.Add(this.btnApplyFilter);
            this.grpDateFilters.Controls.Add(this.btnTimeInterval);
            this.grpDateFilters.Controls.Add(this.lblFrom);
            this.grpDateFilters.Controls.Add(this.dtpFrom);
            this.grpDateFilters.Controls.Add(this.lblTo);
            this.grpDateFilters.Controls.Add(this.dtpTo);
            this.grpDateFilters.Name = "grpDateFilters";
            // 
            // btnApplyFilter
            // 
            this.btnApplyFilter.Location = new System.Drawing.Point(15, 25);
            this.btnApplyFilter.Size = new System.Drawing.Size(320, 26);
            this.btnApplyFilter.Text = "Apply filter";
            this.btnApplyFilter.Name = "btnApplyFilter";
            // 
            // btnTimeInterval
            // 
            this.btnTimeInterval.Location = new System.Drawing.Point(15, 55);
            this.btnTimeInterval.Size = new System.Drawing.Size(320, 26);
            this.btnTimeInterval.Text = "Time intervals";
            this.btnTimeInterval.Name = "btnTimeInterval";
            // 
            // lblFrom
            // 
            this.lblFrom.Location = new System.Drawing.Point(15, 92);
            this.lblFrom.Size = new System.Drawing.Size(60, 24);
            this.lblFrom.Text = "From";
            this.lblFrom.Name = "lblFrom";
            // 
            // dtpFrom
            // 
            this.dtpFrom.Location = new System.Drawing.Point(80, 90);
            this.dtpFrom.Size = new System.Drawing.Size(250, 25);
            this.dtpFrom.Name = "dtpFrom";
            // 
            // lblTo
            // 
            this.lblTo.Location = new System.Drawing.Point(15, 130);
            this.lblTo.Size = new System.Drawing.Size(60, 24);
            this.lblTo.Text = "To";
            this.lblTo.Name = "lblTo";
            // 
            // dtpTo
            // 
            this.dtpTo.Location = new System.Drawing.Point(80, 128);
            this.dtpTo.Size = new System.Drawing.Size(250, 25);
            this.dtpTo.Name = "dtpTo";
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(20, 495);
            this.lblMessage.Size = new System.Drawing.Size(600, 44);
            this.lblMessage.ForeColor = System.Drawing.Color.Firebrick;
            this.lblMessage.Name = "lblMessage";
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(650, 495);
            this.btnStart.Size = new System.Drawing.Size(120, 34);
            this.btnStart.Text = "Start";
            this.btnStart.Name = "btnStart";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // SysFrmBackupOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Controls.Add(this.tabBackup);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnStart);
            this.Name = "SysFrmBackupOption";
            this.Size = new System.Drawing.Size(790, 564);
            this.Load += new System.EventHandler(this.SysFrmBackupOption_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabBackup;
        private System.Windows.Forms.TabPage tabItemOptions;
        private System.Windows.Forms.Label lblSlectCategory;
        private System.Windows.Forms.CheckBox btnMails;
        private System.Windows.Forms.CheckBox btnCalendars;
        private System.Windows.Forms.CheckBox btnContacts;
        private System.Windows.Forms.CheckBox btnDocument;
        private System.Windows.Forms.Label lblNoteSelectCategory;
        private System.Windows.Forms.Label lblSelectFormat;
        private System.Windows.Forms.RadioButton btnEML;
        private System.Windows.Forms.RadioButton btnMSG;
        private System.Windows.Forms.RadioButton btnPst;
        private System.Windows.Forms.RadioButton btnMbox;
        private System.Windows.Forms.Label lblSelectDestination;
        private System.Windows.Forms.TextBox txtDestination;
        private MailBackup.SysControls.SysButton btnBrowse;
        private System.Windows.Forms.CheckBox btnDeleteAfterDownload;
        private System.Windows.Forms.TabPage tabItemFilter;
        private System.Windows.Forms.Label lblSelectFolders;
        private System.Windows.Forms.TreeView tvFolders;
        private System.Windows.Forms.GroupBox grpDateFilters;
        private System.Windows.Forms.CheckBox btnApplyFilter;
        private System.Windows.Forms.CheckBox btnTimeInterval;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.Label lblMessage;
        private MailBackup.SysControls.SysButton btnStart;
    }
}
