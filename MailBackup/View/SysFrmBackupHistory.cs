/*
 * A user control that lists past backup runs from the view data's history list in a four-column
 * table of destination, time, progress and item counts. On load it applies the theme colours and
 * lets the presenter initialise resources. It then adds the first history row, or, for a missing
 * or empty list, shows a no-history panel with a product-specific image. The View Past Info link
 * adds one more row per click until every entry, or five rows, are shown. When a row's progress
 * control reports a resume, the handler reads that row's time cell back and passes it to the
 * presenter's GetSerializePath.
 */
#region

using System;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;
using PelneFen;

#endregion

namespace MailBackup.View
{
    public partial class SysFrmBackupHistory : UserControl
    {
        /// <summary>
        /// Holds the history list; each new row reads m_HistoryDto at the next index, so rows
        /// appear in list order.
        /// </summary>
        private ViewDTO m_ViewDTO;
        /// <summary>
        /// Created in both constructors with this control passed in; the load and resume handlers
        /// call it.
        /// </summary>
        private SysFrmBackupHistoryPresenter m_SysFrmBackupHistoryPresenter;

        #region Property Declaration;

        internal string DestinationPath
        {
            set { lblDestination.Text = value; }
        }

        internal string StatusHeaderText
        {
            set { lblStatus.Text = value; }
        }

        internal string DateTimeHeaderText
        {
            set { lblDateTime.Text = value; }
        }

        internal string CountHeaderText
        {
            set { lblCount.Text = value; }
        }
        
        /// <summary>
        /// Prefixes five spaces so the header text sits indented over the stretched strip image.
        /// </summary>
        internal string Lbl_HeaderText
        {
            set { lblRecentHistory.Text = "     " + value; }
        }

        internal string LblViewPastInfo
        {
            set { lblPastInfo.Text = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the presenter with null navigator, manager and view data; m_ViewDTO is left
        /// unset.
        /// </summary>
        public SysFrmBackupHistory()
        {
            InitializeComponent();
            m_SysFrmBackupHistoryPresenter = new SysFrmBackupHistoryPresenter(null, null, null, this);
        }

        internal SysFrmBackupHistory(Navigator p_Navigator, ViewDTO p_ViewDTO, Manager p_Manager)
        {
            InitializeComponent();
            m_ViewDTO = p_ViewDTO;
            m_SysFrmBackupHistoryPresenter = new SysFrmBackupHistoryPresenter(p_Navigator, p_Manager, m_ViewDTO, this);
        }

        #endregion

        #region TableLayoutPanel Create And Add History

        /// <summary>
        /// SysFrmBackupHistory_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SysFrmBackupHistory_Load(object sender, EventArgs e)
        {
            var l_Utility = m_ViewDTO.m_HistoryDto;
            lblRecentHistory.BackgroundImage = Common.Constants.StripImage;
            lblPastInfo.ForeColor = Common.Constants.ThemeColor;
            lblRecentHistory.ForeColor = Common.Constants.ThemeColor;
            lblStatus.ForeColor = Common.Constants.ThemeColor;
            lblDestination.ForeColor = Common.Constants.ThemeColor;
            lblDateTime.ForeColor = Common.Constants.ThemeColor;
            lblCount.ForeColor = Common.Constants.ThemeColor;
            m_SysFrmBackupHistoryPresenter.InitializeResource();

            if (m_ViewDTO.m_HistoryDto != null && m_ViewDTO.m_HistoryDto.Count > 0)
            {                
                lblPastInfo.Visible = true;
                tableHistory.Visible = true;
                // Starts the table at header height; each added row grows it by 76 pixels.
                tableHistory.Height = 44;
                AddRowToGridView();
                // RowStyles holds the header style plus one per added row, so Count - 1 is the
                // number of rows shown; with a single entry this is 1 == 1, and the link hides.
                if (m_ViewDTO.m_HistoryDto.Count == (tableHistory.RowStyles.Count - 1))
                {
                    lblPastInfo.Visible = false;
                }
            }
            else
            {
                // Sized to this control's width and added to the body panel, where the table stays
                // hidden.
                var l_SysFrmNoBackup = new SysNoHistory();
                l_SysFrmNoBackup.Width = Width;
                l_SysFrmNoBackup.lblNoHistory.Text = Common.Common.NO_HISTORY_AVAILABLE;

                // Only these two products set an image here.
                if (Common.Constants.ProductName == Product.HotMailBackup)
                {
                    l_SysFrmNoBackup.ImgHistory.BackgroundImage = Properties.Resources.No_HistoryHotMail;
                }
                else if (Common.Constants.ProductName == Product.YahooBackup)
                {
                    l_SysFrmNoBackup.ImgHistory.BackgroundImage = Properties.Resources.No_HistoryYahoo;
                }
                pnlHistoryBody.Visible = true;
                pnlHistoryBody.Controls.Add(l_SysFrmNoBackup);
            }
            
        }

        /// <summary>
        /// ViewPastInfo Label Click 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblPastInfo_Click(object sender, EventArgs e)
        {
            try
            {
                AddRowToGridView();
                // Hides the link once there are six row styles (the header plus five data rows) or
                // every entry is shown; for example, a seven-entry list stops after its fifth row.
                if (tableHistory.RowStyles.Count > 5 || m_ViewDTO.m_HistoryDto.Count ==  (tableHistory.RowStyles.Count - 1))
                {
                    lblPastInfo.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the class and method names and are not shown to the
                // user.
                Common.MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistory", "lblPastInfo_Click", ex);
            }

        }

        /// <summary>
        /// AddRowToGridView
        /// </summary>
        private void AddRowToGridView()
        {
            try
            {
                // The header is row style 0, so Count - 1 is both the next history index and the
                // number of rows already shown; the new row goes at table row l_RowCount + 1.
                int l_RowCount = tableHistory.RowStyles.Count - 1;

                // Starts at 1 to leave the header row untouched, and sets each earlier data row to
                // 74.
                for (int l_Counter = 1; l_Counter < tableHistory.RowStyles.Count; l_Counter++)
                {
                    tableHistory.RowStyles[l_Counter].Height = 74;
                }
                // Grows the table and moves the link down by the new row's 76 pixels so the link
                // stays below the last row; for example, Load's 44 becomes 120 after the first
                // row.
                tableHistory.Height += 76;
                lblPastInfo.SetBounds(lblPastInfo.Location.X, lblPastInfo.Location.Y + 76, lblPastInfo.Width, lblPastInfo.Height);
                tableHistory.RowStyles.Add(new RowStyle(SizeType.Absolute, 76));

                var l_Dest = new Label();
                l_Dest.Margin = new Padding(0);
                l_Dest.Dock = DockStyle.Fill;
                l_Dest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                l_Dest.Text = m_ViewDTO.m_HistoryDto[l_RowCount].DestinationPath;

                var l_DateTime = new Label();
                l_DateTime.Margin = new Padding(0);
                l_DateTime.Dock = DockStyle.Fill;
                l_DateTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // The resume handler parses this text back with Convert.ToDateTime, so any change
                // to this format must stay readable by that call.
                l_DateTime.Text = m_ViewDTO.m_HistoryDto[l_RowCount].DateTime.ToString("dd MMMM, yyyy HH:mm:ss.FFF");

                var l_Panel = new Panel();
                l_Panel.Margin = new Padding(0);
                l_Panel.Dock = DockStyle.Fill;
                // The second argument is the table row this control lands in, and the resume event
                // hands it back as p_RowIndex.
                var l_ObjFrmProgress = new SysFrmProgress(m_ViewDTO.m_HistoryDto[l_RowCount].Percentage, l_RowCount + 1);
                l_ObjFrmProgress.OnResumeClick += new SysFrmProgress.BtnResumeClick(f_ObjFrmProgress_OnResumeClick);
                l_ObjFrmProgress.Dock = DockStyle.Fill;
                l_Panel.Controls.Add(l_ObjFrmProgress);

                var l_PnlCount = new Panel();
                l_PnlCount.Margin = new Padding(0);
                l_PnlCount.Dock = DockStyle.Fill;
                // Google products get four counts, Yahoo, Hotmail and Aol get only the email count
                // with zeros for the rest, and any other product leaves the count cell empty.
                if ((Constants.ProductName == Product.GmailBackup) || (Constants.ProductName == Product.SingleUserGoogleApps))
                {                    
                    var l_ObjFrmCount = new SysFrmGoogleCount(m_ViewDTO.m_HistoryDto[l_RowCount].EmailCount,
                        m_ViewDTO.m_HistoryDto[l_RowCount].CalendarCount,
                        m_ViewDTO.m_HistoryDto[l_RowCount].ContactCount,
                       m_ViewDTO.m_HistoryDto[l_RowCount].DocumentCount);

                    l_ObjFrmCount.Dock = DockStyle.Fill;
                    l_PnlCount.Controls.Add(l_ObjFrmCount);
                }

                else if (Constants.ProductName == Product.YahooBackup || Constants.ProductName == Product.HotMailBackup || Constants.ProductName == Product.AolBackup)
                {
                    var l_ObjFrmCount = new SysFrmCount(m_ViewDTO.m_HistoryDto[l_RowCount].EmailCount, 0, 0, 0);
                    l_ObjFrmCount.Dock = DockStyle.Fill;
                    l_PnlCount.Controls.Add(l_ObjFrmCount);
                }

                // The column order matches the header labels: destination, time, progress, counts.
                tableHistory.Controls.Add(l_Dest, 0, l_RowCount + 1);
                tableHistory.Controls.Add(l_DateTime, 1, l_RowCount + 1);
                tableHistory.Controls.Add(l_Panel, 2, l_RowCount + 1);
                tableHistory.Controls.Add(l_PnlCount, 3, l_RowCount + 1);
            }
            catch (Exception ex)
            {
                Common.MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistory", "AddRowToGridView", ex);
            }
        }

        /// <summary>
        /// f_ObjFrmProgress_OnResumeClick
        /// </summary>
        /// <param name="p_RowIndex"></param>
        private void f_ObjFrmProgress_OnResumeClick(int p_RowIndex)
        {
            String l_DateTime = String.Empty;
            try
            {
                // Clears the pause flag and sets the exporting flag before the row is looked up.
                Constants.IsPause = false;                
                // Column 1 holds the time label added for that row; if it is not a Label, the
                // presenter is not called.
                Control l_Control = tableHistory.GetControlFromPosition(1, p_RowIndex);
                Constants.IsExporting = true;
                if (l_Control is Label)
                {
                    // Reparses the displayed time and reformats it to whole seconds, dropping the
                    // fractional part, before passing it to the presenter.
                    l_DateTime = Convert.ToDateTime(l_Control.Text).ToString("yyyy-MM-dd HH:mm:ss");
                    m_SysFrmBackupHistoryPresenter.GetSerializePath(l_DateTime);
                }
            }
            catch (Exception ex)
            {
                Common.MessageConst.m_ExceptionLogger.LogError("SysFrmBackupHistory", "f_ObjFrmProgress_OnResumeClick", ex);
            }
        }
        #endregion
    }
}
