namespace MailBackup.View
{
    partial class SysFrmBackupHistory
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.pnlMainBackupHistory = new DevComponents.DotNetBar.PanelEx();
            this.tlpMainBkpHistory = new System.Windows.Forms.TableLayoutPanel();
            this.lblRecentHistory = new DevComponents.DotNetBar.LabelX();
            this.pnlHistoryBody = new System.Windows.Forms.Panel();
            this.lblPastInfo = new DevComponents.DotNetBar.LabelX();
            this.tableHistory = new System.Windows.Forms.TableLayoutPanel();
            this.lblCount = new DevComponents.DotNetBar.LabelX();
            this.lblDateTime = new DevComponents.DotNetBar.LabelX();
            this.lblDestination = new DevComponents.DotNetBar.LabelX();
            this.lblStatus = new DevComponents.DotNetBar.LabelX();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.explorerBar1 = new DevComponents.DotNetBar.ExplorerBar();
            this.pnlMainBackupHistory.SuspendLayout();
            this.tlpMainBkpHistory.SuspendLayout();
            this.pnlHistoryBody.SuspendLayout();
            this.tableHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.explorerBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelItem1
            // 
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.Text = "labelItem1";
            // 
            // pnlMainBackupHistory
            // 
            this.pnlMainBackupHistory.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlMainBackupHistory.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlMainBackupHistory.Controls.Add(this.tlpMainBkpHistory);
            this.pnlMainBackupHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMainBackupHistory.Location = new System.Drawing.Point(0, 0);
            this.pnlMainBackupHistory.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMainBackupHistory.Name = "pnlMainBackupHistory";
            this.pnlMainBackupHistory.Size = new System.Drawing.Size(790, 564);
            this.pnlMainBackupHistory.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMainBackupHistory.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMainBackupHistory.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlMainBackupHistory.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMainBackupHistory.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMainBackupHistory.Style.GradientAngle = 90;
            this.pnlMainBackupHistory.TabIndex = 0;
            this.pnlMainBackupHistory.Text = "panelEx1";
            // 
            // tlpMainBkpHistory
            // 
            this.tlpMainBkpHistory.BackColor = System.Drawing.Color.White;
            this.tlpMainBkpHistory.ColumnCount = 1;
            this.tlpMainBkpHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMainBkpHistory.Controls.Add(this.lblRecentHistory, 0, 0);
            this.tlpMainBkpHistory.Controls.Add(this.pnlHistoryBody, 0, 1);
            this.tlpMainBkpHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMainBkpHistory.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tlpMainBkpHistory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.tlpMainBkpHistory.Location = new System.Drawing.Point(0, 0);
            this.tlpMainBkpHistory.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMainBkpHistory.Name = "tlpMainBkpHistory";
            this.tlpMainBkpHistory.RowCount = 2;
            this.tlpMainBkpHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5.673759F));
            this.tlpMainBkpHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 94.32624F));
            this.tlpMainBkpHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMainBkpHistory.Size = new System.Drawing.Size(790, 564);
            this.tlpMainBkpHistory.TabIndex = 0;
            // 
            // lblRecentHistory
            // 
            this.lblRecentHistory.BackColor = System.Drawing.Color.White;
            this.lblRecentHistory.BackgroundImage = global::MailBackup.Properties.Resources.Strip_3;
            this.lblRecentHistory.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.lblRecentHistory.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblRecentHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecentHistory.Font = new System.Drawing.Font("Segoe UI", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRecentHistory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblRecentHistory.Location = new System.Drawing.Point(0, 0);
            this.lblRecentHistory.Margin = new System.Windows.Forms.Padding(0);
            this.lblRecentHistory.Name = "lblRecentHistory";
            this.lblRecentHistory.Size = new System.Drawing.Size(790, 32);
            this.lblRecentHistory.TabIndex = 0;
            this.lblRecentHistory.Text = "    Recent History";
            // 
            // pnlHistoryBody
            // 
            this.pnlHistoryBody.AutoScroll = true;
            this.pnlHistoryBody.AutoScrollMargin = new System.Drawing.Size(0, 5);
            this.pnlHistoryBody.Controls.Add(this.lblPastInfo);
            this.pnlHistoryBody.Controls.Add(this.tableHistory);
            this.pnlHistoryBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHistoryBody.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlHistoryBody.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.pnlHistoryBody.Location = new System.Drawing.Point(0, 42);
            this.pnlHistoryBody.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.pnlHistoryBody.Name = "pnlHistoryBody";
            this.pnlHistoryBody.Size = new System.Drawing.Size(790, 522);
            this.pnlHistoryBody.TabIndex = 1;
            // 
            // lblPastInfo
            // 
            this.lblPastInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPastInfo.AutoSize = true;
            this.lblPastInfo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPastInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblPastInfo.Location = new System.Drawing.Point(691, 55);
            this.lblPastInfo.Name = "lblPastInfo";
            this.lblPastInfo.Size = new System.Drawing.Size(96, 22);
            this.lblPastInfo.TabIndex = 0;
            this.lblPastInfo.Text = "View Past Info";
            this.lblPastInfo.Visible = false;
            this.lblPastInfo.Click += new System.EventHandler(this.lblPastInfo_Click);
            // 
            // tableHistory
            // 
            this.tableHistory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableHistory.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableHistory.ColumnCount = 4;
            this.tableHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableHistory.Controls.Add(this.lblCount, 3, 0);
            this.tableHistory.Controls.Add(this.lblDateTime, 1, 0);
            this.tableHistory.Controls.Add(this.lblDestination, 0, 0);
            this.tableHistory.Controls.Add(this.lblStatus, 2, 0);
            this.tableHistory.Location = new System.Drawing.Point(0, 0);
            this.tableHistory.Margin = new System.Windows.Forms.Padding(0);
            this.tableHistory.Name = "tableHistory";
            this.tableHistory.RowCount = 1;
            this.tableHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableHistory.Size = new System.Drawing.Size(790, 40);
            this.tableHistory.TabIndex = 1;
            this.tableHistory.Visible = false;
            // 
            // lblCount
            // 
            this.lblCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.lblCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblCount.Location = new System.Drawing.Point(474, 1);
            this.lblCount.Margin = new System.Windows.Forms.Padding(0);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(315, 52);
            this.lblCount.TabIndex = 7;
            this.lblCount.Text = "Counts";
            this.lblCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblDateTime
            // 
            this.lblDateTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.lblDateTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDateTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDateTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblDateTime.ImageTextSpacing = 0;
            this.lblDateTime.Location = new System.Drawing.Point(198, 1);
            this.lblDateTime.Margin = new System.Windows.Forms.Padding(0);
            this.lblDateTime.Name = "lblDateTime";
            this.lblDateTime.Size = new System.Drawing.Size(117, 52);
            this.lblDateTime.TabIndex = 1;
            this.lblDateTime.Text = "DateTime";
            this.lblDateTime.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblDestination
            // 
            this.lblDestination.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.lblDestination.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDestination.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDestination.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblDestination.Location = new System.Drawing.Point(1, 1);
            this.lblDestination.Margin = new System.Windows.Forms.Padding(0);
            this.lblDestination.Name = "lblDestination";
            this.lblDestination.Size = new System.Drawing.Size(196, 52);
            this.lblDestination.TabIndex = 2;
            this.lblDestination.Text = "Destination";
            this.lblDestination.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.lblStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(168)))), ((int)(((byte)(236)))));
            this.lblStatus.Location = new System.Drawing.Point(316, 1);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(157, 52);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "Status";
            this.lblStatus.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1});
            this.bar1.Location = new System.Drawing.Point(13, 12);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(774, 19);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // explorerBar1
            // 
            this.explorerBar1.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.explorerBar1.BackColor = System.Drawing.SystemColors.Control;
            this.explorerBar1.BackStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.ExplorerBarBackground2;
            this.explorerBar1.BackStyle.BackColorGradientAngle = 90;
            this.explorerBar1.BackStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ExplorerBarBackground;
            this.explorerBar1.BackStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.explorerBar1.GroupImages = null;
            this.explorerBar1.Images = null;
            this.explorerBar1.Location = new System.Drawing.Point(125, 205);
            this.explorerBar1.Name = "explorerBar1";
            this.explorerBar1.Size = new System.Drawing.Size(75, 23);
            this.explorerBar1.StockStyle = DevComponents.DotNetBar.eExplorerBarStockStyle.SystemColors;
            this.explorerBar1.TabIndex = 1;
            this.explorerBar1.Text = "explorerBar1";
            // 
            // SysFrmBackupHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMainBackupHistory);
            this.Name = "SysFrmBackupHistory";
            this.Size = new System.Drawing.Size(790, 564);
            this.Load += new System.EventHandler(this.SysFrmBackupHistory_Load);
            this.pnlMainBackupHistory.ResumeLayout(false);
            this.tlpMainBkpHistory.ResumeLayout(false);
            this.pnlHistoryBody.ResumeLayout(false);
            this.pnlHistoryBody.PerformLayout();
            this.tableHistory.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.explorerBar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.PanelEx pnlMainBackupHistory;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ExplorerBar explorerBar1;
        private System.Windows.Forms.TableLayoutPanel tlpMainBkpHistory;
        private System.Windows.Forms.Panel pnlHistoryBody;
        private System.Windows.Forms.TableLayoutPanel tableHistory;
        private DevComponents.DotNetBar.LabelX lblPastInfo;
        private DevComponents.DotNetBar.LabelX lblDateTime;
        private DevComponents.DotNetBar.LabelX lblDestination;
        private DevComponents.DotNetBar.LabelX lblStatus;
        private DevComponents.DotNetBar.LabelX lblCount;
        internal DevComponents.DotNetBar.LabelX lblRecentHistory;
    }
}
