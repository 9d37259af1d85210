/*
 * White user control that shows an image above a centered "No History Available" label. Both are
 * anchored on all four sides, so they stay in place as the control resizes.
 */
#region Namespaces
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion
namespace MailBackup.View
{
    public class SysNoHistory : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public SysNoHistory()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblNoHistory = new DevComponents.DotNetBar.LabelX();
            this.ImgHistory = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.ImgHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // lblNoHistory
            // 
            this.lblNoHistory.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            // 
            // 
            // 
            this.lblNoHistory.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNoHistory.Font = new System.Drawing.Font("Segoe UI Semibold", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNoHistory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.lblNoHistory.Location = new System.Drawing.Point(254, 81);
            this.lblNoHistory.Name = "lblNoHistory";
            this.lblNoHistory.Size = new System.Drawing.Size(333, 44);
            this.lblNoHistory.TabIndex = 1;
            this.lblNoHistory.Text = "No History Available";
            this.lblNoHistory.TextAlignment = StringAlignment.Center;
            // 
            // ImgHistory
            // 
            this.ImgHistory.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.ImgHistory.BackgroundImage = global::MailBackup.Properties.Resources.No_History;
            this.ImgHistory.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ImgHistory.Location = new System.Drawing.Point(254, 3);
            this.ImgHistory.Name = "ImgHistory";
            this.ImgHistory.Size = new System.Drawing.Size(333, 72);
            this.ImgHistory.TabIndex = 0;
            this.ImgHistory.TabStop = false;
            // 
            // SysNoHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblNoHistory);
            this.Controls.Add(this.ImgHistory);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(92)))), ((int)(((byte)(92)))));
            this.Name = "SysNoHistory";
            this.Size = new System.Drawing.Size(801, 128);
            ((System.ComponentModel.ISupportInitialize)(this.ImgHistory)).EndInit();
            this.ResumeLayout(false);
        }

        internal PictureBox ImgHistory;

        internal DevComponents.DotNetBar.LabelX lblNoHistory;
    }
}
