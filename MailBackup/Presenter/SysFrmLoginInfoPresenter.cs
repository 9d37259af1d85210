/*
 * Runs the login form: it fills the form's labels from localized resources, checks the entered
 * credentials, and lets other code load saved logins, recent history and the UI language.
 * ValidateUser rejects empty input, a failed connectivity probe or a user name outside the
 * product's mail domains. It then logs in over IMAP through AutheticateSigleUserForBackUp and, on
 * success, starts a BackgroundWorker that reads the mailbox through Manager. While that read runs,
 * Manager's OnFolderFound events fill m_HTFolderID, and when the worker completes, that table is
 * passed to OnFolderList subscribers. With remember-me set, the encrypted user name and password
 * are written to the SQLite Login table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using System.ComponentModel;
using MailBackup.View;
using MailBackup.Common;
using MailBackup.Model;
using System.Net;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Net.Mail;
using System.Net.Sockets;
using Chilkat;
using System.IO;
using System.Reflection;
using System.Data.SQLite;
using PelneFen;


namespace MailBackup.Presenter
{
    /// <summary>
    /// Links the login view, the Navigator, the Manager and the shared ViewDTO; ValidateUser writes
    /// the user name into that DTO, and the mailbox read uses the same DTO.
    /// </summary>
    internal class SysFrmLoginInfoPresenter
    {
        #region "Member"

        /// <summary>
        /// Used to switch to the backup option view and the backup history view.
        /// </summary>
        private Navigator m_ObjNavigator;
        /// <summary>
        /// Does the mailbox reading and raises OnFolderFound for each folder it finds.
        /// </summary>
        private Manager m_ObjManager;
        private ViewDTO m_ObjViewDTO;
        private MailBackup.View.SysFrmLoginInfo m_ObjLoginInfoView;
        /// <summary>
        /// Holds the SQLite singleton. It is assigned only by ValidateUser with remember-me,
        /// GetUserNames and GetUserNamePass, so CheckRecentHistory depends on one of those having
        /// run first.
        /// </summary>
        private SqlLiteDataBase m_SqlLiteDataBase;
        /// <summary>
        /// Set to false at the start of IsValidEmail and to true by DomainMapper when the domain
        /// cannot be converted to ASCII, so the two methods must run together in that order.
        /// </summary>
        private bool invalid;
        /// <summary>
        /// Maps folder ID to Folder for every folder Manager reports. It is filled from the
        /// background read and handed whole to OnFolderList subscribers.
        /// </summary>
        private Hashtable m_HTFolderID;

        #endregion

        #region "Constructor"

        /// <summary>
        /// Constructor Method for SysFrmLoginInfoPresenter
        /// </summary>
        /// <param name="p_ObjNavigator"></param>
        /// <param name="p_ObjManager"></param>
        /// <param name="p_ObjLoginInfoView"></param>
        /// <param name="p_ObjViewDTO"></param>
        internal SysFrmLoginInfoPresenter(Navigator p_ObjNavigator,
                                               Manager p_ObjManager,
                                               SysFrmLoginInfo p_ObjLoginInfoView,                                               
                                               ViewDTO p_ObjViewDTO)
        {
            // Assign member variables
            m_ObjNavigator = p_ObjNavigator;
            m_ObjManager = p_ObjManager;
            m_ObjLoginInfoView = p_ObjLoginInfoView;
            m_ObjViewDTO = p_ObjViewDTO;
            // Created before RegisterManagerEvents subscribes to OnFolderFound, so the handler
            // never sees a null table.
            m_HTFolderID = new Hashtable();
            // Create a current history record
            m_ObjViewDTO.m_ObjCurrentRecord = new History();

            // Register events delegate
            RegisterManagerEvents();
        }
        #endregion

        #region "Delegate"

        /// <summary>
        /// Signature for the folder-list notification; its argument is the m_HTFolderID table
        /// itself.
        /// </summary>
        internal delegate void FolderList(Hashtable p_Obj);
        /// <summary>
        /// Raised once per completed background read, after every folder from that read has been
        /// added.
        /// </summary>
        internal event FolderList OnFolderList;
        
        #endregion

        #region "Event Handlers"
        /// <summary>
        /// event handler for m_manager_OnFolderFound
        /// </summary>
        private void m_ObjManager_OnFolderFound(object p_ItemObj)
        {
            // Stays null if the cast fails; the cast exception is then logged and the item is
            // dropped.
            Folder ObjFolder = null;
            try
            {
                ObjFolder = (Folder)p_ItemObj;
                // Hashtable.Add throws on a null or repeated key, so a second folder with the same
                // ID is logged and not stored; the first entry stays.
                m_HTFolderID.Add(ObjFolder.m_objFolderID, ObjFolder);
            }
            catch (Exception ex)
            {
                // Each handler in this class logs the message and the stack trace as two separate
                // entries instead of rethrowing, so a failure never reaches the worker or the
                // Manager.
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, 
                                                        MethodBase.GetCurrentMethod().Name, 
                                                        ex.Message);
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, 
                                                        MethodBase.GetCurrentMethod().Name, 
                                                        ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs after DoWork ends. When the worker was started from the UI thread, this handler
        /// runs back on that thread, so subscribers can update controls.
        /// </summary>
        private void f_objBackWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Reading the event into a local first means a subscriber removed between the null
                // check and the call cannot cause a null invocation.
                FolderList folderList = OnFolderList;
                if (folderList != null)
                {
                    // Sends whatever folders were collected, even when the read stopped early,
                    // because ReadMailBox logs its failures instead of passing them on.
                    folderList(m_HTFolderID);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name,
                                                     MethodBase.GetCurrentMethod().Name,
                                                     ex.Message);
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name,
                                                     MethodBase.GetCurrentMethod().Name,
                                                     ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so anything Manager does during ReadMailBox, including
        /// raising OnFolderFound, happens off the UI thread.
        /// </summary>
        private void f_objBackWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // ReadMailBox catches its own exceptions, so this outer catch only sees errors
                // thrown outside that call.
                ReadMailBox();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name,
                                                     MethodBase.GetCurrentMethod().Name,
                                                     ex.Message);
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name,
                                                     MethodBase.GetCurrentMethod().Name,
                                                     ex.StackTrace);
            }
        }
        #endregion


        #region"Method"

        /// <summary>
        /// Method for registering Manager events
        /// </summary>
        private void RegisterManagerEvents()
        {
            try
            {
                // The only subscription to Manager's events; it is made once, in the constructor.
                m_ObjManager.OnFolderFound += m_ObjManager_OnFolderFound;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, 
                                                       MethodBase.GetCurrentMethod().Name, 
                                                       ex.Message);
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, 
                                                       MethodBase.GetCurrentMethod().Name, 
                                                       ex.StackTrace);
            }
        }
       
        /// <summary>
        /// Method for ReadUserMailBox
        /// </summary>
        private void ReadMailBox()
        {
            try
            {
                // Uses the ViewDTO whose user name ValidateUser set before starting the worker;
                // OnFolderFound events arrive while this call runs.
                m_ObjManager.ReadUserMailBox(m_ObjViewDTO);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, 
                                                       MethodBase.GetCurrentMethod().Name, 
                                                       ex.Message);
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name,
                                                        MethodBase.GetCurrentMethod().Name, 
                                                        ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize method for resource file
        /// </summary>
        internal void InitializeResource()
        {
            try
            {
                // Each string below is looked up in the current AppSettings.AppLanguage, so
                // changing that value and calling again relabels the form.
                ClassResourceManager resourcemanager = Common.Common.GetResourceManager();

                // Only the header depends on the product. If the product matches none of these
                // five cases, the header keeps its current text.
                if (Constants.ProductName == Product.GoogleBackup)
                    m_ObjLoginInfoView.Lbl_LoginHeaderText = resourcemanager.GetString("LOGIN_GMAIL_TITLE", AppSettings.AppLanguage);
                else if (Constants.ProductName == Product.SingleUserGoogleApps)
                    m_ObjLoginInfoView.Lbl_LoginHeaderText = resourcemanager.GetString("LOGIN_SINGLE_USER_GOOGLE_APPS_BACKUP_TITLE", AppSettings.AppLanguage);
                else if (Constants.ProductName == Product.YahooBackup)
                    m_ObjLoginInfoView.Lbl_LoginHeaderText = resourcemanager.GetString("LOGIN_YAHOO_TITLE", AppSettings.AppLanguage);
                else if (Constants.ProductName == Product.HotMailBackup)
                    m_ObjLoginInfoView.Lbl_LoginHeaderText = resourcemanager.GetString("LOGIN_HOTMAIL_TITLE", AppSettings.AppLanguage);
                else if (Constants.ProductName == Product.AolBackup)
                    m_ObjLoginInfoView.Lbl_LoginHeaderText = resourcemanager.GetString("LOGIN_AOL_TITLE", AppSettings.AppLanguage);

                // These labels are set the same way for every product.
                m_ObjLoginInfoView.Lbl_UserNameText = resourcemanager.GetString("LOGININFO_LBL_USERNAME", AppSettings.AppLanguage);
                m_ObjLoginInfoView.Lbl_PasswordText = resourcemanager.GetString("LOGININFO_LBL_PASSWORD", AppSettings.AppLanguage);
                m_ObjLoginInfoView.Ckb_RememberCredentialText = resourcemanager.GetString("LOGININFO_CKB_REMEMBERCREDENDIAL", AppSettings.AppLanguage);
                m_ObjLoginInfoView.BtnLoginText = resourcemanager.GetString("LOGIN_LOGIN_BTN_TEXT", AppSettings.AppLanguage);
                m_ObjLoginInfoView.LblSelectLanguage = resourcemanager.GetString("SELECT_LANGUAGE", AppSettings.AppLanguage);
                m_ObjLoginInfoView.LblSingleUser = resourcemanager.GetString("MESSAGE_SINGLE_USER_GOOGLE_APPS", AppSettings.AppLanguage);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Method for loading backup option view
        /// </summary>
        internal void LoadBackupOptionView()
        {
            try
            {
                // Passes the same Manager on, so the next view works with the account that just
                // logged in.
                m_ObjNavigator.NavigateToView(ViewNames.SysFrmBackupOption, m_ObjManager);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Method for validating user
        /// </summary>
        /// <param name="p_strUserName"></param>
        /// <param name="p_strPassword"></param>
        /// <returns></returns>
        internal bool ValidateUser(string p_strUserName, string p_strPassword, bool p_RememberMe)
        {
            
                // Stays false on every early exit and on any exception thrown before
                // authentication succeeds.
                bool isValidUser = false;
                try
                {
                    // A null user name throws on ToString; the catch below logs it and the method
                    // returns false with no message shown.
                    if (string.IsNullOrEmpty(p_strUserName.ToString()) ||
                       string.IsNullOrEmpty(p_strPassword))
                    {
                        // Each rejection shows its own message on the view before returning, so
                        // the caller only needs to act on true.
                        m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_ENTER_CREDENTIALS);
                        return isValidUser;
                    }

                    // Check Internet Connection.
                    if (!InternetConnectionCheck())
                    {
                        // Runs before any domain or IMAP check, so an offline user sees a
                        // connectivity message instead of a login failure.
                        m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_NO_INTERNET_CONNECTION);
                        return isValidUser;
                    }

                    // Append the default domain if none is given.
                    p_strUserName = DomainCheck(p_strUserName);

                    // Updating username in dto.
                    m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName = p_strUserName;

                    #region "Validate Gmail sync"

                    if (Product.YahooBackup == (Constants.ProductName))
                    {

                        if (!(p_strUserName.ToLower().Contains("@yahoo.")) && !(p_strUserName.ToLower().Contains("@ymail.com")) || (p_strUserName.ToLower().Contains("@yahoo.net")))
                        {
                                m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_NOT_SUPPORTED_DOMAIN);
                                return false;
                        }
                    }
                    else if (Product.GoogleBackup == Constants.ProductName)
                    {
                        if (!(p_strUserName.ToLower().Contains("@gmail.com")))
                        {
                                m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_NOT_SUPPORTED_DOMAIN);
                                return false;
                        }
                    }
                    else if (Product.HotMailBackup == Constants.ProductName)
                    {
                        // "@outlook" has no suffix, so any domain starting with outlook, such as
                        // "@outlook.com" or "@outlook.fr", is accepted.
                        if (!(p_strUserName.ToLower().Contains("@live.com")) && !(p_strUserName.ToLower().Contains("@hotmail.com")) && !(p_strUserName.ToLower().Contains("@outlook")))
                        {
                                m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_NOT_SUPPORTED_DOMAIN);
                                return false;
                        }
                    }
                    else if (Product.AolBackup == Constants.ProductName)
                    {
                        // Any product not named in these branches, such as single-user Google
                        // Apps, skips the domain filter altogether.
                        if (!(p_strUserName.ToLower().Contains("@aol.com")))
                        {
                            m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_NOT_SUPPORTED_DOMAIN);
                            return false;
                        }
                    }
                    #endregion

                    System.ComponentModel.BackgroundWorker objBackWorker;


                    // This call shows its own error messages for connection and credential
                    // failures, so the else branch only sets the result.
                    if (AutheticateSigleUserForBackUp(p_strUserName, p_strPassword))
                    {

                        isValidUser = true;
                        // A new worker is made for each successful login, so IsBusy is false here
                        // and the read always starts. ValidateUser returns before the read ends,
                        // and the folders arrive later through OnFolderList.
                        objBackWorker = new System.ComponentModel.BackgroundWorker();
                        objBackWorker.WorkerReportsProgress = true;
                        objBackWorker.WorkerSupportsCancellation = true;
                        objBackWorker.DoWork += new DoWorkEventHandler(f_objBackWorker_DoWork);
                        objBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_objBackWorker_RunWorkerCompleted);
                        if (!objBackWorker.IsBusy)
                        {
                            objBackWorker.RunWorkerAsync();
                        }

                        // Credentials are saved only after a successful IMAP login, so a rejected
                        // password is never stored.
                        if (p_RememberMe)
                        {
                            m_SqlLiteDataBase = SqlLiteDataBase.GetInstance();
                            // Runs the stored table-creation and delete queries on the singleton's
                            // own connection before inserting the new row.
                            m_SqlLiteDataBase.ExecuteQuery(m_SqlLiteDataBase.m_CreateLoginTable, m_SqlLiteDataBase.m_oSQLiteConnection);
                            m_SqlLiteDataBase.ExecuteQuery(m_SqlLiteDataBase.m_DeleteFromLogin, m_SqlLiteDataBase.m_oSQLiteConnection);
                            string useremail = StringCipher.Encrypt(p_strUserName);
                            string pass = StringCipher.Encrypt(p_strPassword);
                            // Both values are encrypted first, and any single quote in the result
                            // is doubled so it cannot end the SQL string literal.
                            m_SqlLiteDataBase.ExecuteQuery("insert into Login(Username,Password) values('" + useremail.Replace("'", "''") + "','" + pass.Replace("'", "''") + "')", m_SqlLiteDataBase.m_oSQLiteConnection);
                        }
                    }
                    else
                    {
                        isValidUser = false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown after isValidUser was set to true, for example while
                    // saving credentials, is only logged, and the method still returns true.
                    MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
                return isValidUser;
            
        }

        /// <summary>
        /// Navigate to History Information view.
        /// </summary>
        /// <param name="p_Username"></param>
        internal bool CheckRecentHistory(string p_Username, ViewDTO p_ViewDto)
        {
            try
            {
                m_SqlLiteDataBase.ExecuteQuery(m_SqlLiteDataBase.m_CreateHistoryTable, m_SqlLiteDataBase.m_oSQLiteConnection);
                // The user name is lowercased and its quotes doubled before going into the query,
                // so the match depends on History storing names in lowercase.
                List<History> lstHistory = m_SqlLiteDataBase.GetRecentHistory("select * from History where Username ='" + p_Username.ToLower().Replace("'", "''") + "'");
                // Only a non-empty history puts the rows into the DTO and opens the history view.
                // An empty result, or any failure, returns false and leaves the current view open.
                if (lstHistory.Count > 0)
                {
                    p_ViewDto.m_HistoryDto = lstHistory;
                    m_ObjNavigator.NavigateToView(ViewNames.SysFrmBackupHistory, m_ObjManager);
                    return true;
                }
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, e);

            }
            return false;

        }

        /// <summary>
        /// method for checking domain if user does not gives it.
        /// </summary>
        /// <param name="p_strUserName"></param>
        /// <returns></returns>
        private string DomainCheck(string p_strUserName)
        {
            try
            {
                // Any '@' counts as a domain. For example, "alice" becomes "alice" followed by
                // Constants.Domain, while "alice@x" is left unchanged.
                if (!(p_strUserName.Contains("@")))
                {
                    p_strUserName = (p_strUserName) + Constants.Domain;
                }


            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            return p_strUserName;
        }

        /// <summary>
        /// Method for checking internet connection
        /// </summary>
        /// <returns></returns>
        private bool InternetConnectionCheck()
        {
            // Connectivity counts as present when the host of the configured InternetCheckUrl
            // resolves through DNS; no request is made to the host.
            try
            {
                // Resolve a well-known host name.
                Dns.GetHostEntry(new Uri(Settings.GetSettingValue("InternetCheckUrl")).Host);
                return true;
            }
            catch (Exception ex)
            {
                // A missing or malformed URL setting fails in the same way as a DNS failure: it is
                // logged and reported as no connection.
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, "InternetConnectionCheck()", ex);
                return false;
            }
        }
        /// <summary>
        ///The next section validates the email address using regex as specified by RFC2822.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        #region"Email Regular Expression Check"

        private string DomainMapper(Match match)
        {

            // Group 1 is the "@" and group 2 is everything after it. The domain is converted to
            // its ASCII "xn--" form, and the two parts are joined again.
            IdnMapping idn = new IdnMapping();
            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                // Only the flag is set here, because a replacement callback cannot return a
                // failure; IsValidEmail reads the flag after the Replace call.
                invalid = true;
            }
            return match.Groups[1].Value + domainName;
        }
        //true -if email is valid
        //false- if email is invalid
        public bool IsValidEmail(string strIn)
        {
            // Reset on every call, so a failure from an earlier address cannot affect this one.
            invalid = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                // The pattern starts at the first '@' and runs to the end, so DomainMapper is
                // called at most once per address.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);
            }
            catch (Exception)
            {
                return false;
            }

            // An address whose domain could not be converted is rejected even if the regex below
            // would match it.
            if (invalid)
                return false;

            // Return true if strIn is in valid e-mail format.
            try
            {
                return Regex.IsMatch(strIn,
                       @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                       @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,24}))$",
                       RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// IMAP account authentication for backup.
        /// Checks if provided credentials are valid.
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool AutheticateSigleUserForBackUp(string Username, string Password)
        {
            bool valid = false;
            bool success = false;

            // Declared outside the try so the finally block can close whatever session was opened,
            // whichever way the method exits.
            Imap imap = null;
            try
            {
                imap = new Chilkat.Imap();
                imap.ClearSessionLog();
                imap.Ssl = true;
                // The port comes from settings. A non-numeric value makes Convert.ToInt32 throw,
                // which is logged and returns false.
                imap.Port = Convert.ToInt32(AppSettings.PortNumber);
                // PeekMode makes Chilkat fetch messages without setting the Seen flag, so checking
                // does not mark mail as read.
                imap.PeekMode = true;

                // The result of the unlock call is not checked; a failure would only show up later
                // as a failed Connect or Login.
                imap.UnlockComponent("CHILKAT_UNLOCK_CODE");

                // Set the IMAP host
                string HostName = AppSettings.ImapServerName;

                // Connects over SSL to the host and port read from AppSettings.
                success = imap.Connect(HostName);
                if (success != true)
                {
                    // A connection failure is shown as its own message, separate from bad
                    // credentials.
                    m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_UNABLE_TO_CONNECT);
                    return false;
                }
                else
                {
                    // Provide the email userId and Password here in order to login..

                    if (Username != null && Password != null)
                    {
                        // Verify Username with regular expression
                        valid = IsValidEmail(Username);

                        if (valid)
                        {

                            success = false;

                            // log-in to a basic (username/password) account...
                            if ((success = imap.Login(Username, Password)))
                            {
                                return true;
                            }
                            else
                            {

                                // A wrong password and a malformed user name show the same
                                // invalid-credentials message.
                                m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_INVALID_CREDENTIALS);
                                return false;
                            }

                        }
                        else
                        {

                            m_ObjLoginInfoView.ShowLoginError(Common.Common.MESSAGE_INVALID_CREDENTIALS);
                            return false;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns, so this session is used only to
                // check the credentials and is always logged out and disconnected.
                if (imap != null)
                {
                    imap.Logout();
                    imap.Disconnect();
                }
                imap = null;
            }
            return success;
        }

        internal List<string> GetUserNames()
        {
            // Stays null when the database file does not exist yet or an error is logged, so
            // callers must handle null as well as an empty list.
            List<string> lstUserNames = null;
            try
            {
                m_SqlLiteDataBase = SqlLiteDataBase.GetInstance();
                string path = Constants.DatabasePath;
                bool exists = false;
                // Existence is tested before a connection is obtained, so a database file that did
                // not exist beforehand is never queried for Login rows.
                if (File.Exists(path))
                {
                    exists = true;
                }
                SQLiteConnection oConnection = m_SqlLiteDataBase.GetConnection(path);
                m_SqlLiteDataBase.OpenConnection(oConnection);
                if (exists)
                {
                    lstUserNames = m_SqlLiteDataBase.GetUserNames("select * from Login", oConnection);
                }
            }
            catch (Exception e)
            {
                // This is logged under the name "GetDataTable" instead of this method's name.
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, "GetDataTable", e);

            }
            return lstUserNames;
        }

        internal List<string> GetUserNamePass()
        {
            // Null on failure, in the same way as GetUserNames.
            List<string> lstCredentials = null;
            try
            {
                m_SqlLiteDataBase = SqlLiteDataBase.GetInstance();
                SQLiteConnection oConnection = m_SqlLiteDataBase.GetConnection(Constants.DatabasePath);
                m_SqlLiteDataBase.OpenConnection(oConnection);
                // The login-table creation query runs before the select, so a new database can
                // still be read from.
                m_SqlLiteDataBase.ExecuteQuery(m_SqlLiteDataBase.m_CreateLoginTable, oConnection);
                lstCredentials = m_SqlLiteDataBase.GetUserNamePass("select * from Login");
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            return lstCredentials;
        }


        /// <summary>
        /// Assumes the caller has already set AppSettings.AppLanguage to the new language.
        /// </summary>
        internal void ChangeResourceFile()
        {
            try
            {
                // The form labels are refreshed first, then the main form, and the choice is
                // written to Settings last so it persists to the next start.
                InitializeResource();

                // Update Resource defined labels.
                m_ObjNavigator.ChangeMainFormResources();

                // Update the language default language in Settings.config file
                Settings.SetSettingValue("AppLanguage", AppSettings.AppLanguage);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        internal string GetComboBoxText()
        {
            try
            {
                // The marker files are looked for in the folder that contains the running
                // assembly.
                String path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Only the first marker found in the order en, gr, ja, pt, sp, fr is used and
                // deleted, so each marker applies once; any other markers stay for later calls.
                if (File.Exists(path + "\\en.txt"))
                {
                    AppSettings.AppLanguage = "en-US";
                    File.Delete(path + "\\en.txt");
                }
                else if (File.Exists(path + "\\gr.txt"))
                {
                    AppSettings.AppLanguage = "de-de";
                    File.Delete(path + "\\gr.txt");
                }
                else if (File.Exists(path + "\\ja.txt"))
                {
                    AppSettings.AppLanguage = "ja";
                    File.Delete(path + "\\ja.txt");
                }
                else if (File.Exists(path + "\\pt.txt"))
                {
                    AppSettings.AppLanguage = "pt-pt";
                    File.Delete(path + "\\pt.txt");
                }
                else if (File.Exists(path + "\\sp.txt"))
                {
                    AppSettings.AppLanguage = "es-es";
                    File.Delete(path + "\\sp.txt");
                }
                else if (File.Exists(path + "\\fr.txt"))
                {
                    AppSettings.AppLanguage = "fr";
                    File.Delete(path + "\\fr.txt");
                }

                // Matching is done on the lowercased code, so "de-DE" and "de-de" both map to the
                // German name.
                switch (AppSettings.AppLanguage.ToLower())
                {
                    case "fr":
                        {
                            return "français";
                        }
                    case "de-de":
                        {
                            return "Deutsch";
                        }
                    case "ja":
                        {
                            return "日本の";

                        }
                    case "pt-pt":
                        {
                            return "português";

                        }
                    case "es-es":
                        {
                            return "español";

                        }

                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            // Reached for "en-US", for any code not listed above and after any logged exception,
            // so the combo box always gets a name.
            return "English";
        }
        #endregion
    }
}
