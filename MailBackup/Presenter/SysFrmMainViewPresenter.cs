/*
 * Runs the main window's setup and actions: loading settings, creating the shared resource
 * manager, setting localized toolbar text, opening secondary views and saving an unfinished backup
 * to history. ReadAppSetting fills the static AppSettings and Constants from configuration. It
 * also picks the product variant and its theme images by searching the product title. Init creates
 * the shared resource manager once. ReadResources reads toolbar captions through
 * Common.Common.GetResourceManager in AppSettings.AppLanguage, so ReadAppSetting must run first
 * for the language to be set. SaveRecentHisoryDetails inserts the current unfinished backup into
 * the local SQLite History table. That is the row the history presenter later reads, deletes and
 * resumes.
 */
#region "Namespace"

using System;
using MailBackup.View;
using MailBackup.Common;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

#endregion
namespace MailBackup.Presenter
{
    /// <summary>
    /// This Class contains all the business logic of the main form.
    /// Implements the all Button UI functionality
    /// </summary>
    class SysFrmMainViewPresenter
    {
       #region Class Varible Declaration
        /// <summary>
        /// Main window whose toolbar captions ReadResources sets.
        /// </summary>
        SysfrmMainView m_objSysfrmMainView;
        /// <summary>
        /// Opens the about and throttling views and supplies the current history record that
        /// SaveRecentHisoryDetails saves.
        /// </summary>
        Navigator m_ObjNavigator;
        /// <summary>
        /// Passed along on each navigation and asked for the serialize path when history is saved.
        /// </summary>
        Manager m_ObjManager;
        #endregion
        /// <summary>
        /// Constructor initialize class variables
        /// </summary>
        /// <param name="p_objSysfrmMainView"></param>
        /// <param name="p_ObjNavigator"></param>
        /// <param name="p_ObjManager"></param>
        public SysFrmMainViewPresenter(SysfrmMainView p_objSysfrmMainView, Navigator p_ObjNavigator, Manager p_ObjManager)
        {
            m_objSysfrmMainView = p_objSysfrmMainView;
            m_ObjNavigator = p_ObjNavigator;
            m_ObjManager = p_ObjManager;
        }

        /// <summary>
        /// This method read the resouce file and assins the resource to labels
        /// </summary>
        internal void ReadResources()
        {
            try
            {
                // Captions use AppSettings.AppLanguage, so they follow whatever language
                // ReadAppSetting last loaded.
                PelneFen.ClassResourceManager l_objResouceManager = Common.Common.GetResourceManager();

                m_objSysfrmMainView.ToolStripBtnAboutUsText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_ABOUTUS", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnBackupText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_BACKUP", AppSettings.AppLanguage);
                // The button property named Buy takes the ACTIVATE text, while ToolStripBuyText
                // below takes the BUY text.
                m_objSysfrmMainView.ToolStripBtnBuyText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_ACTIVATE", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnHelpText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_HELP", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnLogoutText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_LOGOUT", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnPrefText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_PREFERENCES", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnSupportText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_SUPPPORT", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBtnHomeText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_HOME", AppSettings.AppLanguage);
                m_objSysfrmMainView.ToolStripBuyText = l_objResouceManager.GetString("MAINFORM_TOOLSTRIP_BUY", AppSettings.AppLanguage);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so captions that were set before the error keep their
                // new text.
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "ReadResources", ex);
            }
        }

        /// <summary>
        /// This method load resource manager object
        /// </summary>
        internal void Init()
        {
            try
            {
                // The manager is created only when none exists, so repeated calls reuse one shared
                // instance. The history presenter reads that same instance through
                // m_ResourcesManager.
                if (Common.Common.m_ResourcesManager == null)
                {
                    // The resource base name is the view's namespace plus .MailBackup, looked up
                    // in the assembly that holds SysfrmMainView.
                    Common.Common.m_ResourcesManager = new PelneFen.ClassResourceManager(m_objSysfrmMainView.GetType().Namespace + ".MailBackup", typeof(SysfrmMainView).Assembly);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "Init", ex);
            }
        }

        /// <summary>
        /// This method navigates to HelpAboutUs view
        /// </summary>
        internal void LoadAboutUsView()
        {
            try
            {
                // The Manager is handed to the navigator along with the target view name.
                m_ObjNavigator.NavigateToView(ViewNames.SysFrmAboutUs, m_ObjManager);
            }
            catch (Exception ex)
            {
                // Navigation errors are logged, and the main window stays as it was.
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "LoadAboutUsView", ex);
            }
        }

        /// <summary>
        /// This method navigates to Throttling Options view
        /// </summary>
        internal void LoadThrottlingView()
        {
            try
            {
                m_ObjNavigator.NavigateToView(ViewNames.SysFrmThrottlingOption, m_ObjManager);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "LoadThrottlingView", ex);
            }
        }

        /// <summary>
        /// This method read the app setting details from the app.config file and assigns to class variables
        /// </summary>
        internal void ReadAppSetting()
        {
            try
            {
                // Each value is read from configuration by its key and stored in the static
                // AppSettings.
                AppSettings.AppLanguage = Common.Settings.GetSettingValue("AppLanguage");
                AppSettings.Company = Common.Settings.GetSettingValue("Company");
                AppSettings.Product = Common.Settings.GetSettingValue("Product");
                AppSettings.Version = Common.Settings.GetSettingValue("Version");
                AppSettings.VersionSequence = Common.Settings.GetSettingValue("VersionSequence");
                AppSettings.ProductWebsite = Common.Settings.GetSettingValue("ProductWebsite");
                AppSettings.BuyWebsite = Common.Settings.GetSettingValue("BuyWebsite");
                AppSettings.HelpWebsite = Common.Settings.GetSettingValue("HelpWebsite");
                AppSettings.SupportWebsite = Common.Settings.GetSettingValue("SupportWebsite");
                AppSettings.Username = Common.Settings.GetSettingValue("Username");
                AppSettings.ImapServerName = Common.Settings.GetSettingValue("ServerType");
                AppSettings.PortNumber = Common.Settings.GetSettingValue("Port");
                // The title joins Company and Product with one space. For example, Mail and Gmail
                // Backup give Mail Gmail Backup, which the branches below search.
                AppSettings.ProductTitle = AppSettings.Company + " " + AppSettings.Product;
                // Only the text true, in any letter case, turns test mode on; any other value
                // turns it off. If reading this setting throws, the catch skips all the product
                // and theme setup that follows.
                if (Common.Settings.GetSettingValue("TestBuild").ToLower() == "true")
                {
                    Constants.TestBuild = true;
                }
                else
                {
                    Constants.TestBuild = false;
                }
                // This image is set for every product before the branch, unlike the other images,
                // which differ by product.
                Constants.ProductBtnUncheckedImage = Properties.Resources.Unactive_Checkbox2;

                // Branches are tested in order on the lowercased title, and the first match wins.
                // A title containing both gmail and google is treated as Gmail. If no branch
                // matches, ProductName, Domain and the theme images keep their earlier values.
                if (AppSettings.ProductTitle.ToLower().Contains("gmail"))
                {
                    Constants.ProductName = Product.GmailBackup;
                    Constants.Domain = "@gmail.com";
                    Constants.ThemeColor = ColorTranslator.FromHtml("#00a8ec");
                    Constants.StripImage = Properties.Resources.Strip_3;
                    Constants.CheckBoxCheckedImage = Properties.Resources.Selected_Check_Button1;
                    Constants.CheckBoxUncheckedImage = Properties.Resources.Unchecked_Button1;
                    Constants.ActiveCheckBoxImage = Properties.Resources.Active_Checkbox2;
                    Constants.BtnBgImage = Properties.Resources.B;
                }
                else if (AppSettings.ProductTitle.ToLower().Contains("google"))
                {
                    // This branch sets no Domain, so Constants.Domain keeps whatever value it held
                    // before.
                    Constants.ProductName = Product.SingleUserGoogleApps;
                    Constants.ThemeColor = ColorTranslator.FromHtml("#00a8ec");
                    Constants.StripImage = Properties.Resources.Strip_3;
                    Constants.CheckBoxCheckedImage = Properties.Resources.Selected_Check_Button1;
                    Constants.CheckBoxUncheckedImage = Properties.Resources.Unchecked_Button1;
                    Constants.ActiveCheckBoxImage = Properties.Resources.Active_Checkbox2;
                    Constants.BtnBgImage = Properties.Resources.B;
                }
                else if (AppSettings.ProductTitle.ToLower().Contains("yahoo"))
                {
                    Constants.ProductName = Product.YahooBackup;
                    Constants.Domain = "@yahoo.com";
                    Constants.ThemeColor = ColorTranslator.FromHtml("#8f2ab4");
                    Constants.StripImage = Properties.Resources.yahoo_Strip_3;
                    Constants.CheckBoxCheckedImage = Properties.Resources.yahoo_checked_button;
                    Constants.CheckBoxUncheckedImage = Properties.Resources.yahoo_uncheck_button;
                    Constants.ActiveCheckBoxImage = Properties.Resources.yahoo_Active_Checkbox;
                    Constants.BtnBgImage = Properties.Resources.yahoo_B;
                }
                else if (AppSettings.ProductTitle.ToLower().Contains("hot"))
                {
                    // Matching is on the substring hot, so any title containing those three
                    // letters lands here. This branch uses the @live.com suffix.
                    Constants.ProductName = Product.HotMailBackup;
                    Constants.Domain = "@live.com";
                    Constants.ThemeColor = ColorTranslator.FromHtml("#f67f21");
                    Constants.StripImage = Properties.Resources.hotmail_Strip_3;
                    Constants.CheckBoxCheckedImage = Properties.Resources.hotmail_checked_button;
                    Constants.CheckBoxUncheckedImage = Properties.Resources.hotmail_uncheck_button;
                    Constants.ActiveCheckBoxImage = Properties.Resources.hotmail_Active_Checkbox;
                    Constants.BtnBgImage = Properties.Resources.hotmail_B;
                }
                else if (AppSettings.ProductTitle.ToLower().Contains("aol"))
                {
                    Constants.ProductName = Product.AolBackup;
                    Constants.Domain = "@aol.com";
                    Constants.ThemeColor = ColorTranslator.FromHtml("#00a8ec");
                    Constants.StripImage = Properties.Resources.Strip_3;
                    Constants.CheckBoxCheckedImage = Properties.Resources.Selected_Check_Button1;
                    Constants.CheckBoxUncheckedImage = Properties.Resources.Unchecked_Button1;
                    Constants.ActiveCheckBoxImage = Properties.Resources.Active_Checkbox2;
                    Constants.BtnBgImage = Properties.Resources.B;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and any settings already read stay in place.
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "ReadAppSetting", ex);
            }
        }

        /// <summary>
        /// This method get the details of the backup and stores in the local DB
        /// </summary>
        internal void SaveRecentHisoryDetails()
        {
            // Stays empty unless the Manager returns a path.
            string l_strSerializePath = string.Empty;
            try
            {
                // The current record comes from the navigator's view DTO.
                History l_objHistory = m_ObjNavigator.GetViewDtoHistoryObject();

                // Only an unfinished run is saved. It must have a user name, a DateTime other than
                // DateTime.MinValue, and Percentage below 100. A finished run at 100 writes
                // nothing.
                if ((l_objHistory.UserName != null)
                    && (l_objHistory.DateTime != DateTime.MinValue)
                    && (l_objHistory != null)
                    && (l_objHistory.Percentage < 100))
                {
                    // The record is passed by ref, so the Manager may change it before its fields
                    // are written below.
                    l_strSerializePath = m_ObjManager.getSerializePath(l_objHistory.UserName, ref l_objHistory);
                    Model.SqlLiteDataBase l_objSqlLiteDataBase = Model.SqlLiteDataBase.GetInstance();
                    // There are nineteen placeholders, p0 to p18, filled in order from the
                    // arguments below. No column names are given, so the argument order must
                    // follow the History table's column order.
                    string l_strInsetQuery = "insert into History values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18)";

                    // The user name is lowercased, and DateTime is written as yyyy-MM-dd HH:mm:ss,
                    // the exact text the history presenter later matches in its WHERE clauses.
                    // Booleans are stored as 0 or 1 through Convert.ToInt32.
                    l_objSqlLiteDataBase.ExecuteQuery(l_strInsetQuery, l_objSqlLiteDataBase.m_oSQLiteConnection, l_objHistory.UserName.ToLower(), Convert.ToString(l_objHistory.DestinationPath)
                                             , l_objHistory.DateTime.ToString("yyyy-MM-dd HH:mm:ss"), l_objHistory.Percentage
                                             , l_objHistory.EmailCount, l_objHistory.CalendarCount, l_objHistory.ContactCount
                                             , l_objHistory.DocumentCount, Convert.ToString(l_strSerializePath), l_objHistory.ExportType
                                             , Convert.ToString(l_objHistory.LastCalendarID), Convert.ToString(l_objHistory.LastContactID), Convert.ToString(l_objHistory.LastDocumentID)
                                             , Convert.ToInt32(l_objHistory.IsEmailSelect), Convert.ToInt32(l_objHistory.IsCalendarSelect)
                                             , Convert.ToInt32(l_objHistory.IsContactSelect), Convert.ToInt32(l_objHistory.IsDocumentSelect)
                                             , l_objHistory.IncrementVal, Convert.ToInt32(l_objHistory.IsDeleteAfterDownload));
                }
            }
            catch (Exception ex)
            {
                // A failed insert is logged only, and nothing is retried.
                MessageConst.m_ExceptionLogger.LogError("SysFrmMainViewPresenter", "SaveRecentHisoryDetails", ex);
            }
        }
    }
}
