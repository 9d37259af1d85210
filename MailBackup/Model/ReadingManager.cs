/*
 * Backs up one cloud account to local disk or to PST handler events. Mail goes through a reader
 * object loaded from a library listed in an encrypted XML file; documents, contacts and calendars
 * go through Google GData feeds. ScanFolderItems drives the sequence: mail folders still pending
 * in the FolderId table, then calendars, contacts and documents, skipping a category once its
 * Last*ID on the current record reads "Complete". The reader lives in m_HTUserNameNReaderObj keyed
 * by user name, so an IntializeReader overload must run before Scan, ScanFolderItems or pausing.
 * Every loop polls the static Constants.IsPause, and per-category ID lists plus Last*ID markers
 * let a later run resume.
 */
namespace MailBackup.Model
{
    #region NameSpaces

    // System Level namespaces.
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Reflection;
    using System.Threading;
    using System.Reflection.Emit;
    using System.Diagnostics;
    using System.Configuration;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Data;
    using System.Collections.Generic;
    using System.Xml;

    // GData Namespaces.
    using Google.Contacts;
    using Google.GData.Client;
    using Google.GData.Extensions;
    using Google.GData.Calendar;
    using Google.GData.Documents;
    using Google.GData.Contacts;
    using Google.GData.Spreadsheets;

    // TORTEZA Related Namespaces.
    using TORTEZA.Reader;
    using TORTEZA.Reader.Reader2.ICloudReader;
    using TORTEZA.Reader.Reader2;
    using TORTEZA.ReaderManager;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.Writer;
    using MailBackup.Common;
    using MailBackup.Presenter;
    using TORTEZA.SysMessagingItems;

    // Event Log Related
    using Logger;

    // DDay calendar dll
    using DDay.iCal.Serialization;
    using DDay;
    #endregion

    #region Class Reading
    /// <summary>
    /// Class which contains the logic to read cloud data.
    /// </summary>
    class ReadingManager
    {
        #region Member Variables

        /// <summary>
        /// Path of the reader state file. The resume overload of IntializeReader sets it to the
        /// file it was given, and the credentials overload sets it to a new GUID-named .dat file
        /// under CDTPLTemp. PauseDownloading and StopReader serialize the reader to this path, and
        /// getSerializePath hands it back to its caller.
        /// </summary>
        private string m_StrSerializePath;
        /// <summary>
        /// Maps a user name to its ICloudReader. stop, ScanFolderItems and Logout look readers up
        /// by the current record's user name. PauseDownloading and the resume IntializeReader use
        /// the login user name instead, so both must name the same account for a lookup to succeed.
        /// </summary>
        internal Hashtable m_HTUserNameNReaderObj;
        /// <summary>
        /// Signature of OnLoginFailed, which ProcessAccErrorCode raises when the reader reports
        /// E_WRONG_UNPASS.
        /// </summary>
        public delegate void OnInvalidLogin(string p_userName);
        /// <summary>
        /// Download settings built by the credentials overload of IntializeReader and passed to the
        /// reader by Scan. Scan uses the field as it stands, so it is null when only the resume
        /// overload has run.
        /// </summary>
        private DownloadParams m_ObjDownloadParam;
        public delegate void Status(string p_StatusVal);
        /// <summary>
        /// Set by stop() and cleared on resume in PauseDownloading. While it is set,
        /// ProcessAccErrorCode leaves IsPause alone on E_INTERNAL and skips the DOWNLOAD_PAUSE
        /// status. CheckInternetConnection stops retrying on E_INTERNAL, and SleepForInterval ends
        /// its wait early.
        /// </summary>
        bool m_bStopExplicitly;
        /// <summary>
        /// Maps a reader name to a two-element object array holding the library file name and the
        /// class name. LoadTheReaderDLLFromXML fills it once; CreateReaderObject reads the entry it
        /// needs and gets null when the XML did not list it.
        /// </summary>
        private Hashtable m_objReaderDLLList = null;
        private ViewDTO m_ObjViewDTO;
        /// <summary>
        /// IDs of documents, contacts and calendars already handled by this instance. Each download
        /// loop skips an entry found here, so a resume in the same session does not redo work.
        /// getSerializePath stores the last ID of each list as that category's resume marker.
        /// </summary>
        private ArrayList m_ArrDocumentEntry = null;
        private ArrayList m_ArrContactEntry = null;
        private ArrayList m_ArrCalenderEntry = null;
        /// <summary>
        /// Local documents folder, set by DownloadDocs to the destination plus
        /// Constants.DocumentFolderName. ProcessTheFeedForFindingDocuments builds every path from
        /// it, so DownloadDocs must run first.
        /// </summary>
        string m_strDownloadFolder = string.Empty;
        /// <summary>
        /// Created in DownloadDocs with the login credentials. The documents service lists the feed
        /// and downloads files; the spreadsheet service is tried only when a single download still
        /// fails after its retries.
        /// </summary>
        DocumentsService m_objDocumentService;
        SpreadsheetsService m_objSpredSheetService;
        /// <summary>
        /// Mail fetch settings that ScanFolderItems uses for every folder. The initial value only
        /// sets IsCalculateMD5 from the demo flag; GetFolderItems replaces it with the filter,
        /// delete and throttle settings it builds.
        /// </summary>
        CloudGetParams m_ObjCloudGetParams = new CloudGetParams() { IsCalculateMD5 = MailBackup.Common.Constants.IsDemoVersion };
        /// <summary>
        /// Counter appended to clashing vCard file names by CreateNewPathForFileAlreadyExistFile.
        /// It is never reset, so the suffixes keep growing over the life of the instance.
        /// </summary>
        private int CurrentUserID;
        /// <summary>
        /// Running counts seeded from the current record in the constructor. Because of this, the
        /// demo caps of 25 documents, contacts and calendars apply across resumed runs, not to each
        /// run separately.
        /// </summary>
        int m_objiDocCount = 0;
        int m_objiContactCount = 0;
        int m_objiCalCount = 0;
        /// <summary>
        /// Last code read from the mail reader, int.MinValue until the first read.
        /// ProcessAccErrorCode tests this field rather than its parameter, so callers assign the
        /// field right before calling it.
        /// </summary>
        int m_iErrorCode = int.MinValue;

        /// <summary>
        /// PST folders for contacts and calendars. SaveSingleVCard and WriteCalenderEntry each
        /// build theirs on first use and announce it once through OnUpdatePstFolders; later items
        /// reuse the same Folder object.
        /// </summary>
        private Folder m_ContactFolder = null;
        private Folder m_CalendarFolder = null;
        /// <summary>
        /// Maps a document folder's self URI to the local directory made for it. It is created
        /// lazily and kept across feed pages, so a folder mirrored on one page is not created again
        /// on the next. GetDestinationPath looks up a document's first parent here.
        /// </summary>
        Dictionary<string, string> m_PrevFoldersExportedPath;
        #endregion

        #region Events
        /// <summary>
        /// Event for intimating the UI  current status.
        /// </summary>
        public event Status OnStatus;
        /// <summary>
        /// EventHandler for Login Failed.
        /// </summary>
        public event OnInvalidLogin OnLoginFailed;
        /// <summary>
        /// Event for ItemFound
        /// </summary>
        internal event ItemFound OnItemFound;
        /// <summary>
        /// Event for FolderObjectFound.
        /// </summary>
        internal event FolderObjectFound OnFolderObjectFound;
        /// <summary>
        /// Event for intimationg the UI regarding other item found,
        /// </summary>
        internal event OtherItemFound OnOtherItemFound;
        /// <summary>
        /// Event for Intimating UI regarding folders.
        /// </summary>
        internal event OnUpdatePstFolder OnUpdatePstFolders;

        /// <summary>
        /// Event for Intimating UI regarding items.
        /// </summary>
        internal event OnUpdatePstItem OnUpdatePstItems;
        /// <summary>
        /// Event for intimating current folder.
        /// </summary>
        internal event CurrDownloadFolder OnCurrentFolder;
        /// <summary>
        /// Event for intimating after dowloaded a folder. 
        /// </summary>
        internal event AfterDownloadFolder OnAfterDownloadFolder;
        /// <summary>
        /// Even for intimating when overall dowload gets completed.
        /// </summary>
        internal event DownloadCompleted OnDownloadCompleted;



        #endregion

        #region Delegates
        /// <summary>
        /// Delegate for other item found.
        /// </summary>
        /// <param name="p_iItemCount">which item found.</param>
        /// <param name="p_enmDownload_Type">item type.</param>
        internal delegate void OtherItemFound(int p_iItemCount, DOWNLOAD_TYPE p_enmDownload_Type);
        /// <summary>
        /// Raised through OnItemFound with each mail object the reader reports, after the demo cap
        /// check in f_Reader2Obj_eGetMail.
        /// </summary>
        internal delegate void ItemFound(object p_ItemObj);
        internal delegate void FolderObjectFound(object p_FolderObj);
        /// <summary>
        /// Raised once for each PST folder that SaveSingleVCard or WriteCalenderEntry creates,
        /// before any item is added to it.
        /// </summary>
        internal delegate void OnUpdatePstFolder(Folder p_ObjFolder);
        /// <summary>
        /// Delegate for Item found.
        /// </summary>
        internal delegate bool OnUpdatePstItem(CreateParams p_CreateParams, Folder p_ObjFolder);
        /// <summary>
        /// Delegate for the current folder.
        /// </summary>
        internal delegate void CurrDownloadFolder(object p_objEntry);
        /// <summary>
        /// Delegate for after download a folder.
        /// </summary>
        internal delegate void AfterDownloadFolder();
        /// <summary>
        /// Delegate for when overall process gets completed.
        /// </summary>
        internal delegate void DownloadCompleted();
        #endregion

        #region Constructor
        /// <summary>
        /// Copies the saved counts from the current record into the per-category counters and the
        /// static mail count, then loads the reader library list. m_ObjViewDTO and its
        /// m_ObjCurrentRecord must be non-null, or the constructor throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReadingManager(ViewDTO p_ObjViewDTO)
        {
            m_StrSerializePath = string.Empty;
            m_strDownloadFolder = string.Empty;
            m_ObjViewDTO = p_ObjViewDTO;
            m_ArrDocumentEntry = new ArrayList();
            m_ArrContactEntry = new ArrayList();
            m_ArrCalenderEntry = new ArrayList();
            m_HTUserNameNReaderObj = new Hashtable();
            m_objReaderDLLList = new Hashtable();
            m_objiCalCount = m_ObjViewDTO.m_ObjCurrentRecord.CalendarCount;
            m_objiContactCount = m_ObjViewDTO.m_ObjCurrentRecord.ContactCount;
            m_objiDocCount = m_ObjViewDTO.m_ObjCurrentRecord.DocumentCount;
            // Constants.m_MailCount is static, so this seeds the count that f_Reader2Obj_eGetMail,
            // ProcessAccErrorCode and ScanFolderItems compare against the demo mail cap.
            MailBackup.Common.Constants.m_MailCount = m_ObjViewDTO.m_ObjCurrentRecord.EmailCount;
            // Must run before any IntializeReader, which needs the list. Its result is ignored; on
            // failure the list stays empty and CreateReaderObject returns null.
            LoadTheReaderDLLFromXML();
        }
        #endregion

        #region Method Read

        /// <summary>
        /// Handler for the reader's eGetMail. In the demo build, once the shared mail count reaches
        /// 99 it starts stop() on a new thread, so this handler returns without waiting for the
        /// reader to halt, and it still forwards the current item. With a count of 98 nothing is
        /// stopped; with 99 the stop starts and the item is passed on anyway. Subscriber exceptions
        /// are logged rather than passed back into the reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void f_Reader2Obj_eGetMail(object p_obj)
        {
            try
            {
                if (MailBackup.Common.Constants.IsDemoVersion && MailBackup.Common.Constants.m_MailCount >= 99)
                {
                    System.Threading.Thread stopProcess = new Thread(new ThreadStart(stop));
                    stopProcess.Start();
                    if (OnItemFound != null)
                    {
                        OnItemFound(p_obj);
                    }
                }
                else
                {
                    if (OnItemFound != null)
                    {
                        OnItemFound(p_obj);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eGetMail", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eGetMail", ex.StackTrace);
            }
        }
        /// <summary>
        /// Stops the current record's reader and marks the stop as deliberate, which
        /// ProcessAccErrorCode, CheckInternetConnection and SleepForInterval check. If no reader is
        /// registered for that user name, the null reader throws, the exception is logged and
        /// m_bStopExplicitly is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal void stop()
        {
            string strMethodName = "stop";
            ICloudReader p_ReaderObj = null;

            try
            {
                p_ReaderObj = GetReaderObject(m_ObjViewDTO.m_ObjCurrentRecord.UserName);
                p_ReaderObj.StopProcess();
                // Set only after StopProcess returns, so a stop that throws is not treated as
                // deliberate.
                m_bStopExplicitly = true;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Handler for the reader's eGetFolder. It forwards the folder object to
        /// OnFolderObjectFound and logs any subscriber exception so it does not reach the reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void f_Reader2Obj_eGetFolder(object p_obj)
        {
            try
            {
                if (OnFolderObjectFound != null)
                {
                    OnFolderObjectFound(p_obj);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eGetFolder", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eGetFolder", ex.StackTrace);
            }
        }

        /// <summary>
        /// Stop and Start Download
        /// </summary>
        /// <param name="p_IsPause"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PauseDownloading(object p_IsPause)
        {
            // Pauses or resumes according to the boxed bool argument; a non-bool value fails the
            // cast and is only logged. Pause sets the shared IsPause flag, which every download
            // loop polls, then stops the login user's reader and serializes it to
            // m_StrSerializePath. Resume clears the flags, resets the reader and runs
            // ScanFolderItems on the calling thread. The resume call therefore returns only when
            // the rest of the backup ends or pauses again.
            string p_strMailID = string.Empty;
            string strUserName = string.Empty;
            try
            {
                strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;

                lock (new object())
                {
                    if ((bool)p_IsPause)
                    {
                        MessageConst.m_ExceptionLogger.LogError("", "Status :: ", "Paused.");
                        MailBackup.Common.Constants.IsPause = true;
                        MailBackup.Common.Constants.IsExporting = false;
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_PAUSE);
                        }
                        // The reader is looked up by the login user name. With no entry, pausing
                        // still sets the flags and raises the status but saves nothing.
                        if (m_HTUserNameNReaderObj.ContainsKey(strUserName))
                        {
                            ICloudReader objReader2;
                            objReader2 = (ICloudReader)m_HTUserNameNReaderObj[strUserName];
                            objReader2.StopProcess();
                            // Serialize runs after StopProcess. The file written here is the one
                            // the path-taking IntializeReader overload can later be given to
                            // restore the reader.
                            objReader2.Serialize(m_StrSerializePath);
                        }
                    }
                    else
                    {
                        MessageConst.m_ExceptionLogger.LogError("", "Status :: ", "Resume.");
                        MailBackup.Common.Constants.IsExporting = true;
                        MailBackup.Common.Constants.IsPause = false;
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_STARTED);
                        }
                        // Cleared so the restarted scan treats E_INTERNAL and connection errors as
                        // real pauses again.
                        m_bStopExplicitly = false;
                        if (m_HTUserNameNReaderObj.ContainsKey(strUserName))
                        {
                            ICloudReader objReader2;
                            objReader2 = (ICloudReader)m_HTUserNameNReaderObj[strUserName];
                            // Reset runs before the new scan. ScanFolderItems re-reads only
                            // folders still listed in the FolderId table, because
                            // f_Reader2Obj_eFolderItemsCompletion deletes the rows of finished
                            // folders, and it skips categories already marked Complete.
                            objReader2.Reset();
                            ScanFolderItems();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "PauseDownloading", ex);

            }
        }

        /// <summary>
        /// Appends one comma-joined row (user, item name, reason, folder, ID) to DocumentsError.csv
        /// in the backup destination. When the file does not exist yet, the header line is written
        /// first. DownloadDocs, ProcessTheFeedForFindingDocuments and DumpArrayList use it to
        /// record items that could not be saved. Failures are logged and not rethrown.
        /// </summary>
        internal void writeToFile(string UserName, string DocumentName, string reason, string p_FolderName, string Uid)
        {
            TextWriter tw = null;
            string strFilePath = null;

            try
            {
                // ScanFolderItems sets m_strDestPath before any download starts, so rows land in
                // the current record's destination folder.
                strFilePath = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath;
                strFilePath += "\\DocumentsError.csv";
                if (!File.Exists(strFilePath))
                {
                    tw = new StreamWriter(strFilePath);
                    tw.WriteLine("UserName," + "Document Name," + "Reason");
                }
                else tw = new StreamWriter(strFilePath, true);
                tw.WriteLine(UserName + ',' + DocumentName + ',' + reason + ',' + p_FolderName + ',' + Uid);
                tw.Close();
                tw = null;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "writeToFile", ex);
            }

        }

        /// <summary>
        /// To check wheter Internet connection is available or not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckForInternetConnection()
        {
            // Reports connectivity by opening a stream to the URL in the InternetCheckUrl setting.
            // Success returns true as soon as the stream opens; any exception raises
            // DOWNLOAD_DISCONNECT and returns false. Callers that also raise DOWNLOAD_DISCONNECT
            // after a false result make listeners see that status twice.
            bool bInternet = false;
            try
            {
                DateTime dt = DateTime.Now;
                int TimeIntervel = 0;
                int TimeSpan = 0;
                int TimeOut = 60000;
                // A TimeIntervel or TimeSpan setting that is present but not a whole number throws
                // here. The catch then reports no connection even when the network is up.
                if (ConfigurationManager.AppSettings["TimeIntervel"] != null)
                {
                    TimeIntervel = Convert.ToInt32(ConfigurationManager.AppSettings["TimeIntervel"].ToString());
                }
                if (ConfigurationManager.AppSettings["TimeSpan"] != null)
                {
                    TimeSpan = Convert.ToInt32(ConfigurationManager.AppSettings["TimeSpan"].ToString());
                }
                int rightTime = 0;
                if (TimeIntervel != 0)
                {
                    rightTime = TimeSpan / TimeIntervel;
                }

                // Both using blocks dispose the client and the stream on return. The body runs
                // only when OpenRead succeeded, and nothing is read from the stream.
                using (var client = new WebClient())
                    using (var stream = client.OpenRead(Settings.GetSettingValue("InternetCheckUrl")))
                    {
                        bInternet = true;
                        return true;
                    }
            }
            catch (Exception ex)
            {
                if (OnStatus != null)
                {
                    OnStatus(Common.DOWNLOAD_DISCONNECT);
                }
                bInternet = false;
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "CheckForInternetConnection", ex);
            }
            return bInternet;
        }
        /// <summary>
        /// To Download Document
        /// </summary>
        /// <param name="p_strDestpathWithUser"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DownloadDocs(string p_strDestpathWithUser)
        {
            // Downloads all documents of the login account into
            // <destination>\<DocumentFolderName>. It creates the documents and spreadsheet
            // services with the login credentials and queries the document list, folders included,
            // up to five times. It then walks the feed page by page, handing each page to
            // ProcessTheFeedForFindingDocuments. It returns early when offline or paused, and the
            // finally block raises OnAfterDownloadFolder only when IsPause is clear.
            string strUserName = string.Empty;
            string strPassword = string.Empty;
            DocumentsListQuery Query = null;
            DocumentsFeed feed = null;
            try
            {
                if (OnCurrentFolder != null)
                {
                    // Announces the documents folder to the UI before any network call, so it is
                    // shown even when the listing then fails.
                    OnCurrentFolder(MailBackup.Common.Constants.DocumentFolderName);
                }
                // Shared with ProcessTheFeedForFindingDocuments, which builds every document and
                // folder path from it.
                m_strDownloadFolder = p_strDestpathWithUser + "\\" + Constants.DocumentFolderName;
                try
                {
                    // Creation errors are swallowed here; ProcessTheFeedForFindingDocuments tries
                    // again and logs any failure there.
                    if (!Directory.Exists(m_strDownloadFolder))
                    {
                        Directory.CreateDirectory(m_strDownloadFolder);
                    }
                }
                catch { }
                strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                strPassword = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strPassword;

                m_objDocumentService = new DocumentsService("exampleCo-exampleApp-1");
                if (m_objDocumentService == null)
                {
                    writeToFile(strUserName, "", "DocumentsService object could not be retrieved", "", "");
                }
                // Both services get the same credentials. The spreadsheet service is only the last
                // fallback for a single file download.
                m_objDocumentService.setUserCredentials(strUserName, strPassword);

                m_objSpredSheetService = new SpreadsheetsService("exampleCo-exampleApp-1");
                if (m_objSpredSheetService == null)
                {
                    writeToFile(strUserName, "", "SpreadsheetsService object could not be retrieved", "", "");
                }
                m_objSpredSheetService.setUserCredentials(strUserName, strPassword);
                try
                {
                    // Up to five attempts with no delay between them, leaving the loop on the
                    // first success. Only the fifth failure (count 4) writes a CSV row. For
                    // example, three failures then a success leave feed set from the fourth
                    // attempt, with no row written.
                    for (int count = 0; count < 5; count++)
                    {
                        try
                        {
                            Query = new DocumentsListQuery();
                            Query.ShowFolders = true;
                            Uri Https = new Uri("https://docs.google.com/feeds/default/private/full");
                            Query.Uri = Https;
                            feed = m_objDocumentService.Query(Query);
                            break;
                        }

                        catch (Exception Ex)
                        {
                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", Ex);
                            try
                            {
                                if (count == 4)
                                {
                                    writeToFile(strUserName, "", "Google error Querying documents", "", "");
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", ex);
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {
                    try
                    {
                        writeToFile(strUserName, "", "Google error Querying documents", "", "");
                    }
                    catch (Exception ex)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", ex);
                    }
                }

                // All attempts failed. If the connectivity probe fails too, downloading pauses and
                // the method returns; the finally block then skips OnAfterDownloadFolder because
                // IsPause is set. If the probe succeeds, one more query runs without retries, and
                // an exception there goes to the outer catch.
                if (feed == null)
                {
                    if (!CheckForInternetConnection())
                    {
                        Constants.IsPause = true;
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_DISCONNECT);
                        }
                        MessageConst.m_ExceptionLogger.LogInformation(strUserName + "Documents Feed object could not be retrieved");
                        return;
                    }
                    else
                    {
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_STARTED);
                        }
                        Query = new DocumentsListQuery();
                        Query.ShowFolders = true;
                        Uri Https = new Uri("https://docs.google.com/feeds/default/private/full");
                        Query.Uri = Https;
                        feed = m_objDocumentService.Query(Query);
                    }
                }
                if (feed != null)
                {
                    // flag forces one pass even for a single-page feed. Each pass processes the
                    // current page, fetches the next one, and processes that page at once if it is
                    // the last. With three pages, pass one processes page 1 and fetches page 2.
                    // Pass two processes page 2, fetches page 3 and processes it because it has no
                    // NextChunk, and then the loop condition fails.
                    bool flag = true;
                    while (feed.NextChunk != null || flag)
                    {
                        if (!Constants.IsPause)
                        {
                            // Demo cap: processing stops once 25 documents have been counted,
                            // including those from earlier runs seeded in the constructor.
                            if (MailBackup.Common.Constants.IsDemoVersion && m_objiDocCount >= 25)
                            {
                                break;
                            }
                            ProcessTheFeedForFindingDocuments(feed);
                            if (feed.NextChunk != null)
                            {
                                // Checked again before the next fetch, so a pause raised while a
                                // page was processed stops the paging; the finally block then
                                // skips OnAfterDownloadFolder.
                                if (!Constants.IsPause)
                                {
                                    DocumentsListQuery NextQuery = new DocumentsListQuery();
                                    NextQuery.Uri = new Uri(feed.NextChunk);
                                    NextQuery.BaseAddress = feed.NextChunk;
                                    feed = m_objDocumentService.Query(NextQuery);
                                    if (feed.NextChunk == null)
                                    {
                                        ProcessTheFeedForFindingDocuments(feed);
                                    }

                                }
                                else
                                {
                                    break;
                                }
                            }
                            flag = false;
                        }
                        else
                        {
                            // Paused at the top of a pass, so the method returns. finally still
                            // runs but raises nothing because IsPause is set.
                            return;
                        }

                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", "  All document Downloaded.");
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", Ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", Ex.StackTrace);
                try
                {
                    string exporttype = "";
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", strUserName + "=>" + exporttype + "=>" + Ex.Message);

                }
                catch (Exception ex)
                {
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", ex.Message);
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DownloadDocs", ex.StackTrace);
                }
            }
            finally
            {
                // Runs after success, early returns and caught errors alike. The after-download
                // event is withheld only while IsPause is set.
                if (OnAfterDownloadFolder != null)
                {
                    if (!Constants.IsPause)
                    {
                        OnAfterDownloadFolder();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first path, starting with the one given, that names neither a file nor a
        /// directory, adding (1), (2) and so on before the extension. If D:\Docs\Report.pdf exists
        /// the result is D:\Docs\Report(1).pdf, or Report(2).pdf if that is taken too.
        /// Path.GetExtension treats the text after the last dot as the extension, so a folder named
        /// My.Folder becomes My(1).Folder. Exceptions are logged and the last candidate is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getNewFileSequence(string f_strSrcFilepath)
        {
            int iCounter = 1;
            string f_strDirectory = Path.GetDirectoryName(f_strSrcFilepath);
            string f_stroutFilePath = f_strSrcFilepath;
            string f_strFileName = Path.GetFileName(f_strSrcFilepath);
            string f_strExtension = Path.GetExtension(f_strSrcFilepath);
            try
            {
                while (File.Exists(f_stroutFilePath) || Directory.Exists(f_stroutFilePath))
                {
                    f_stroutFilePath = Path.GetFileNameWithoutExtension(f_strSrcFilepath);
                    f_stroutFilePath = f_stroutFilePath + '(' + iCounter + ')';
                    f_stroutFilePath = f_strDirectory + "\\" + f_stroutFilePath + f_strExtension;
                    iCounter++;

                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getNewFileSequence", Ex);
            }
            finally
            {
                f_strSrcFilepath = null;
                f_strExtension = null;
            }
            return f_stroutFilePath;
        }

        /// <summary>
        /// Adds to p_ParentFolders one relative path for each chain of parent folders from the
        /// entry up to a top-level folder, querying the service once per ancestor. Each sanitized
        /// parent title is put in front of the path passed in, and a parent that has parents of its
        /// own recurses with the longer path. For a file in B whose parent A has no parent,
        /// starting from an empty path gives B\ and then A\B\, which is added. A pause stops the
        /// walk, and a failed query keeps the paths found so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FindParentFolders(DocumentEntry oEntry, string sParentFolderPath, DocumentsService p_objDocServ, ArrayList p_ParentFolders)
        {
            try
            {
                // sTempPath keeps the incoming path, so each parent in the loop starts from the
                // same base rather than from the previous parent's result.
                string sTempPath = sParentFolderPath;
                for (int j = 0; j < oEntry.ParentFolders.Count; j++)
                {
                    if (MailBackup.Common.Constants.IsPause)
                    {
                        break;
                    }
                    string sTitle = oEntry.ParentFolders[j].Title;

                    foreach (char ch in Path.GetInvalidFileNameChars())
                    {
                        sTitle = sTitle.Replace(ch, '_');
                    }
                    sParentFolderPath = sTitle + "\\" + sTempPath;

                    // One query per parent; the first entry of the result is taken as that parent
                    // folder. An empty result throws into the catch, ending the walk for this
                    // entry.
                    DocumentsListQuery oQuery = new DocumentsListQuery(oEntry.ParentFolders[j].HRef.Content);
                    DocumentsFeed docFeed = p_objDocServ.Query(oQuery);

                    //If the parent folder itself has any parent folder then call this function recursively else add the folderpath array
                    DocumentEntry parentEntry = (DocumentEntry)docFeed.Entries[0];
                    if (parentEntry.ParentFolders.Count > 0)
                    {
                        FindParentFolders(parentEntry, sParentFolderPath, p_objDocServ, p_ParentFolders);
                    }
                    else
                    {
                        p_ParentFolders.Add(sParentFolderPath);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "FindParentFolders", Ex);
            }
        }

        /// <summary>
        /// Handles one page of the document list in two phases. Unless a resume marker is set, it
        /// first mirrors the page's folders on disk, recording each folder's local path in
        /// m_PrevFoldersExportedPath. It then downloads every non-folder entry not yet handled,
        /// after skipping entries up to the marker. Each file is exported in a format chosen from
        /// configuration and written under its parent's mapped folder. Each attempted entry's ID
        /// goes into m_ArrDocumentEntry, and each saved file raises OnOtherItemFound with the
        /// running count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessTheFeedForFindingDocuments(DocumentsFeed objFeed)
        {
            string exporttype = string.Empty;
            int count = 0;
            ArrayList objFolders = null;
            string strUserName = string.Empty;
            bool isSearchLastDownload = false;
            try
            {
                strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;
                if (!Directory.Exists(m_strDownloadFolder))
                {
                    Directory.CreateDirectory(m_strDownloadFolder);
                }

                // isSearchLastDownload is set afresh on every call from LastDocumentID. While the
                // record carries a marker, the folder mirroring below is skipped.
                // GetDestinationPath then finds only mappings made earlier in this instance, if
                // any, and otherwise documents are saved straight into m_strDownloadFolder.
                if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID))
                {
                    isSearchLastDownload = true;
                }
                if (!isSearchLastDownload)
                {
                    // Created on first use and kept for the life of the instance, so folders
                    // mirrored on earlier pages or before a pause are not created twice.
                    if (null == m_PrevFoldersExportedPath)
                    {
                        m_PrevFoldersExportedPath = new Dictionary<string, string>();
                    }
                    Dictionary<string, DocumentEntry> folderEntries = new Dictionary<string, DocumentEntry>();
                    Dictionary<string, DocumentEntry> listFolderEntries = null;
                    // Gathers the folders to mirror: folder entries on this page, plus the
                    // first-level parents of every document. Parents are fetched one query each,
                    // so folders listed on other pages are still covered. Keys are self URIs, and
                    // a folder already gathered or already mirrored is not added again.
                    foreach (DocumentEntry entry in objFeed.Entries)
                    {
                        try
                        {
                            if (entry.IsFolder)
                            {
                                if (!folderEntries.ContainsKey(entry.SelfUri.Content)
                                    && !m_PrevFoldersExportedPath.ContainsKey(entry.SelfUri.Content))
                                {
                                    folderEntries.Add(entry.SelfUri.Content, entry);
                                }
                            }
                            else if (entry.ParentFolders.Count > 0)
                            {
                                for (int parentIndex = 0; parentIndex < entry.ParentFolders.Count; parentIndex++)
                                {
                                    DocumentsListQuery oQuery = new DocumentsListQuery(entry.ParentFolders[parentIndex].HRef.Content);
                                    DocumentsFeed docFeed = m_objDocumentService.Query(oQuery);
                                    DocumentEntry oEntry = (DocumentEntry)docFeed.Entries[0];

                                    if (!folderEntries.ContainsKey(oEntry.SelfUri.Content) && !m_PrevFoldersExportedPath.ContainsKey(oEntry.SelfUri.Content))
                                    {
                                        folderEntries.Add(oEntry.SelfUri.Content, oEntry);
                                    }
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            // A failed parent lookup only drops that entry's parents from the
                            // mirror; the remaining entries are still gathered.
                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessTheFeedForFindingDocuments", exp);
                        }
                    }
                    // Iterates over a copy because the loop removes mirrored folders from
                    // folderEntries.
                    listFolderEntries = new Dictionary<string, DocumentEntry>(folderEntries);
                    foreach (DocumentEntry oEntry in listFolderEntries.Values)
                    {
                        if (MailBackup.Common.Constants.IsPause)
                        {
                            break;
                        }
                        try
                        {
                            // Top-level folders go straight under m_strDownloadFolder. When a
                            // directory of that name already exists, getNewFileSequence picks
                            // Name(1), Name(2) and so on. Mapped paths are stored with surrounding
                            // backslashes trimmed.
                            if (oEntry.ParentFolders.Count == 0)
                            {
                                string folderName = RemoveInvalidChar(oEntry.Title.Text);
                                string destinationpath = m_strDownloadFolder + "\\" + folderName;
                                if (Directory.Exists(destinationpath))
                                {
                                    destinationpath = getNewFileSequence(destinationpath.Trim('\\'));
                                }
                                Directory.CreateDirectory(destinationpath);
                                if (!m_PrevFoldersExportedPath.ContainsKey(oEntry.SelfUri.Content))
                                {
                                    m_PrevFoldersExportedPath.Add(oEntry.SelfUri.Content, destinationpath.Trim('\\'));
                                }
                                // Removing the folder leaves only nested folders for the passes
                                // below.
                                folderEntries.Remove(oEntry.SelfUri.Content);
                            }
                        }
                        catch { }
                    }
                    // Each pass creates every remaining folder whose first parent is already
                    // mapped, using the parent's mapped path. A folder mapped during a pass can
                    // serve as a parent later in the same pass, so A\B\C may finish in one or two
                    // passes depending on dictionary order. The loop ends when no folder is left
                    // or a pass creates none, as happens when a parent was never mirrored.
                    int totalfolders = folderEntries.Count;
                    bool isDirectoryCreated = false;
                    while (totalfolders > 0)
                    {
                        isDirectoryCreated = false;
                        listFolderEntries = new Dictionary<string, DocumentEntry>(folderEntries);
                        foreach (KeyValuePair<string, DocumentEntry> item in listFolderEntries)
                        {
                            try
                            {
                                DocumentEntry oEntry = item.Value;
                                string folderName = string.Empty;

                                if (MailBackup.Common.Constants.IsPause)
                                {
                                    break;
                                }
                                // Only ParentFolders[0] is consulted. Its AbsoluteUri must equal
                                // the SelfUri content used as the map key, or the lookup fails.
                                if (oEntry.ParentFolders.Count > 0 && m_PrevFoldersExportedPath.ContainsKey(oEntry.ParentFolders[0].AbsoluteUri))
                                {
                                    string parentFolderFullName = string.Empty;
                                    m_PrevFoldersExportedPath.TryGetValue(oEntry.ParentFolders[0].AbsoluteUri, out parentFolderFullName);
                                    folderName = RemoveInvalidChar(oEntry.Title.Text);
                                    string destinationpath = parentFolderFullName + "\\" + folderName;
                                    if (Directory.Exists(destinationpath))
                                    {
                                        destinationpath = getNewFileSequence(destinationpath.Trim('\\'));
                                    }
                                    Directory.CreateDirectory(destinationpath);
                                    if (!m_PrevFoldersExportedPath.ContainsKey(oEntry.SelfUri.Content))
                                    {
                                        m_PrevFoldersExportedPath.Add(oEntry.SelfUri.Content, destinationpath.Trim('\\'));
                                    }
                                    folderEntries.Remove(oEntry.SelfUri.Content);
                                    totalfolders = folderEntries.Count;
                                    isDirectoryCreated = true;
                                }
                            }
                            catch { }
                        }
                        if (!isDirectoryCreated)
                        {
                            break;
                        }
                    }
                }
                // Second phase: downloads run even on resumed calls, where the folder phase was
                // skipped.
                for (int i = 0; i < objFeed.Entries.Count; i++)
                {
                    try
                    {
                        DocumentEntry oEntry = (DocumentEntry)objFeed.Entries[i];
                        if (MailBackup.Common.Constants.IsPause)
                        {
                            break;
                        }
                        try
                        {
                            // Entries already in m_ArrDocumentEntry were handled earlier in this
                            // instance and are passed over without being counted.
                            if (!m_ArrDocumentEntry.Contains(oEntry.Id.AbsoluteUri))
                            {
                                // Resume skip: entries are passed over up to and including the one
                                // whose ID equals LastDocumentID. With the marker third on the
                                // page, entries one to three are skipped and the fourth is the
                                // first downloaded. Skipped entries are not added to
                                // m_ArrDocumentEntry, because continue bypasses that step.
                                if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID))
                                {
                                    if (isSearchLastDownload && m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID == oEntry.Id.AbsoluteUri)
                                    {
                                        isSearchLastDownload = false;
                                        continue;
                                    }
                                }
                                if (isSearchLastDownload)
                                {
                                    continue;
                                }
                                // Demo cap of 25 documents. break leaves the page, and
                                // DownloadDocs stops paging on the same test.
                                if (MailBackup.Common.Constants.IsDemoVersion && m_objiDocCount >= 25)
                                {
                                    break;
                                }
                                // Folders were handled in the first phase and produce no file.
                                if (oEntry.IsFolder)
                                {
                                    continue;
                                }
                                objFolders = new ArrayList();
                                // Only the number and length of these chain strings are used
                                // below. Each string yields one download, and a string over 240
                                // characters sends the file to LongFolderPath. The target
                                // directory itself comes from GetDestinationPath.
                                FindParentFolders(oEntry, "", m_objDocumentService, objFolders);
                                // The export format is DefaultExportFormat unless the entry type
                                // selects its own setting. Spreadsheets and forms use
                                // SpreadsheetFormat, presentations use PresentationFormat, PDFs
                                // use PDFFormat, drawings use DrawingFormat, and documents use
                                // DocumentFormat. isSpecialFile records that a type matched, so
                                // the file is not renamed to the title's extension after download.
                                exporttype = System.Configuration.ConfigurationSettings.AppSettings["DefaultExportFormat"];
                                bool isSpecialFile = false;
                                if (oEntry.IsSpreadsheet)
                                {
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["SpreadsheetFormat"];
                                    isSpecialFile = true;
                                }
                                else if (oEntry.IsPresentation)
                                {
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["PresentationFormat"];
                                    isSpecialFile = true;
                                }
                                else if (oEntry.IsPDF)
                                {
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["PDFFormat"];
                                    isSpecialFile = true;
                                }
                                else if (oEntry.IsDrawing)
                                {
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["DrawingFormat"];
                                    isSpecialFile = true;
                                }
                                else if (oEntry.IsDocument || (!string.IsNullOrEmpty(oEntry.Title.Text) && (Path.GetExtension(oEntry.Title.Text).ToLower() == ".doc" || Path.GetExtension(oEntry.Title.Text).ToLower() == ".docx")))
                                {
                                    // A document whose title ends in a known extension keeps that
                                    // type: report.doc exports as doc and notes.txt as txt. A
                                    // document titled budget.xlsx exports as xls, because the
                                    // check uses Contains. These comparisons are case-sensitive,
                                    // so Plan.DOCX enters this branch, whose test lowercases, but
                                    // keeps DocumentFormat.
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["DocumentFormat"];
                                    if (oEntry.Title.Text.Contains("."))
                                    {
                                        string strExtension = oEntry.Title.Text.Substring(oEntry.Title.Text.LastIndexOf(".") + 1);
                                        if (strExtension.Equals("doc"))
                                        {
                                            exporttype = "doc";
                                        }
                                        if (strExtension.Equals("docx"))
                                        {
                                            exporttype = "docx";
                                        }
                                        if (strExtension.Contains("txt"))
                                        {
                                            exporttype = "txt";
                                        }
                                        if (strExtension.Contains("xls"))
                                        {
                                            exporttype = "xls";
                                        }
                                    }
                                    isSpecialFile = true;
                                }
                                else if (oEntry.IsForm)
                                {
                                    exporttype = System.Configuration.ConfigurationSettings.AppSettings["SpreadsheetFormat"];
                                    isSpecialFile = true;
                                }
                                string actualExt = "";
                                // Other files keep their own extension in actualExt, and after
                                // download the file is renamed to it. Images request DrawingFormat
                                // and .ppt or .pps files request PresentationFormat; any other
                                // file keeps DefaultExportFormat. For example, photo.JPG gives
                                // actualExt .jpg, is saved as photo.<DrawingFormat> and is then
                                // moved to photo.jpg.
                                if (!isSpecialFile)
                                {
                                    actualExt = Path.GetExtension(oEntry.Title.Text);
                                    if (actualExt == String.Empty)
                                    {
                                        actualExt = "";
                                    }
                                    else
                                    {
                                        actualExt = actualExt.ToLower();
                                        if (actualExt == ".jpg" || actualExt == ".png" || actualExt == ".bmp"
                                            || actualExt == ".jpeg" || actualExt == ".gif" || actualExt == ".tif" ||
                                            actualExt == ".tiff")
                                        {
                                            exporttype = System.Configuration.ConfigurationSettings.AppSettings["DrawingFormat"];
                                        }


                                        if (actualExt == ".ppt" || actualExt == ".pps")
                                        {
                                            exporttype = System.Configuration.ConfigurationSettings.AppSettings["PresentationFormat"];
                                        }
                                    }
                                }

                                // DummyParent stands for "no parent chain", so the loop below
                                // still runs once and the file goes to the top of
                                // m_strDownloadFolder.
                                if (objFolders.Count == 0)
                                {
                                    objFolders.Add("DummyParent");
                                }
                                foreach (String strItem in objFolders)
                                {
                                    if (MailBackup.Common.Constants.IsPause)
                                    {
                                        break;
                                    }
                                    // The export URL adds &exportFormat=<type> to the content
                                    // source, so the source must already carry a query string.
                                    string newEntryUri = oEntry.Content.Src.Content + "&exportFormat=" + exporttype;
                                    Uri newContentUri = new Uri(newEntryUri);

                                    Stream strmDownloadFile = null;
                                    Stopwatch stopwatch = new Stopwatch();
                                    stopwatch.Start();
                                    try
                                    {
                                        strmDownloadFile = null;
                                        strmDownloadFile = m_objDocumentService.Query(newContentUri);
                                    }
                                    catch (Exception Ext)
                                    {
                                        // First download failure. If the probe says offline,
                                        // downloading pauses and return abandons the rest of the
                                        // page. Otherwise up to three more tries follow, each
                                        // after a one-second sleep, and if all of them fail the
                                        // spreadsheet service is tried once. A file that fails
                                        // throughout therefore costs about three seconds of
                                        // waiting before its CSV row is written.
                                        if (!CheckForInternetConnection())
                                        {
                                            Constants.IsPause = true;
                                            if (OnStatus != null)
                                            {
                                                OnStatus(Common.DOWNLOAD_DISCONNECT);
                                            }
                                            MessageConst.m_ExceptionLogger.LogInformation(strUserName + "=>Documents Feed object could not be retrieved");
                                            return;
                                        }
                                        else
                                        {
                                            int counter = 0;
                                            while (counter < 3)
                                            {
                                                try
                                                {
                                                    if (MailBackup.Common.Constants.IsPause)
                                                    {
                                                        break;
                                                    }
                                                    System.Threading.Thread.Sleep(1000);
                                                    strmDownloadFile = null;
                                                    strmDownloadFile = m_objDocumentService.Query(newContentUri);
                                                    break;
                                                }
                                                catch (Exception)
                                                {
                                                    // The counter grows only while no stream has been
                                                    // obtained, which limits the loop to three retries.
                                                    if (strmDownloadFile == null)
                                                    {
                                                        counter++;
                                                    }
                                                }
                                            }

                                            if (strmDownloadFile == null)
                                            {
                                                try
                                                {
                                                    strmDownloadFile = m_objSpredSheetService.Query(newContentUri);
                                                }
                                                catch
                                                { }
                                            }
                                        }
                                    }
                                    // No stream from any service: a CSV row records the title and
                                    // this chain is skipped without counting the file.
                                    if (strmDownloadFile == null)
                                    {
                                        writeToFile(strUserName, oEntry.Title.Text, "=>Rivision Feed Comes Null", "", "");
                                        continue;
                                    }

                                    #region Symbol character is MaxPath issue in Save file as
                                    // The file name is the title without its extension when the
                                    // title contains a dot, cut to 240 characters, with invalid
                                    // file-name characters turned into '_'. The extension is
                                    // removed before sanitizing, so a title such as Q1/Q2.docx
                                    // becomes Q2 because Path reads the slash as a separator.
                                    // Without a dot, the slash would become '_'.
                                    string FileName = oEntry.Title.Text;
                                    if (oEntry.Title.Text.Contains("."))
                                    {
                                        FileName = Path.GetFileNameWithoutExtension(oEntry.Title.Text);
                                    }
                                    if (FileName.Length > 240)
                                    {
                                        FileName = FileName.Substring(0, 240);
                                    }
                                    foreach (char ch in Path.GetInvalidFileNameChars())
                                    {
                                        FileName = FileName.Replace(ch, '_');
                                    }
                                    string destinationpathOne;
                                    // No parent chain: the file goes straight into
                                    // m_strDownloadFolder. If that full path exceeds 240
                                    // characters it moves to a LongFolderPath subfolder. If the
                                    // path is still too long there, the name is cut to its first
                                    // 50 characters plus _LongFileName.
                                    if (strItem == "DummyParent" && objFolders.Count == 1)
                                    {
                                        destinationpathOne = m_strDownloadFolder + @"\" + FileName + "." + exporttype;
                                        if (destinationpathOne.Length > 240)
                                        {
                                            if (!Directory.Exists(m_strDownloadFolder + "\\LongFolderPath"))
                                                Directory.CreateDirectory(m_strDownloadFolder + "\\LongFolderPath");

                                            if (((m_strDownloadFolder + "\\LongFolderPath\\" + FileName + "." + exporttype).Length > 240))
                                            {
                                                FileName = FileName.Substring(0, 50) + "_LongFileName";
                                                destinationpathOne = m_strDownloadFolder + "\\LongFolderPath\\" + FileName + "." + exporttype;
                                            }

                                            destinationpathOne = m_strDownloadFolder + "\\LongFolderPath\\" + FileName + "." + exporttype;
                                        }
                                    }
                                    else
                                    {
                                        // A chain string over 240 characters also sends the file
                                        // to LongFolderPath, with the same 50-character cut when
                                        // the resulting path is still too long.
                                        if (strItem.Length > 240)
                                        {
                                            if (!Directory.Exists(m_strDownloadFolder + "\\LongFolderPath"))
                                                Directory.CreateDirectory(m_strDownloadFolder + "\\LongFolderPath");
                                            destinationpathOne = m_strDownloadFolder + "\\LongFolderPath\\" + FileName + "." + exporttype;
                                            if (destinationpathOne.Length > 240)
                                            {
                                                FileName = FileName.Substring(0, 50) + "_LongFileName";
                                                destinationpathOne = m_strDownloadFolder + "\\LongFolderPath\\" + FileName + "." + exporttype;
                                            }
                                        }
                                        else
                                        {
                                            // The folder comes from the mapping of the entry's
                                            // first parent. With no mapping the file falls back to
                                            // m_strDownloadFolder, which is created if missing.
                                            string destinationPathUser = GetDestinationPath(oEntry, ref m_PrevFoldersExportedPath, m_strDownloadFolder);
                                            if (string.IsNullOrEmpty(destinationPathUser))
                                            {
                                                destinationPathUser = m_strDownloadFolder;
                                            }
                                            if (!Directory.Exists(destinationPathUser))
                                            {
                                                Directory.CreateDirectory(destinationPathUser);
                                            }
                                            destinationpathOne = destinationPathUser + "\\" + FileName + "." + exporttype;

                                            // Shortening keeps the first 50 characters of the
                                            // name, adds _LongFileName and rebuilds the path in
                                            // the same folder.
                                            if (destinationpathOne.Length > 240)
                                            {
                                                FileName = FileName.Substring(0, 50) + "_LongFileName";
                                                destinationpathOne = destinationPathUser + "\\" + FileName + "." + exporttype;
                                            }

                                        }
                                    }
                                    #endregion
                                    // GetFilePath picks a free name by adding (1), (2) and so on,
                                    // so documents with the same title do not overwrite each
                                    // other.
                                    string destinationpath = GetFilePath(destinationpathOne, exporttype);
                                    // Checked before the file is created, so a pause leaves no
                                    // empty file behind.
                                    if (MailBackup.Common.Constants.IsPause)
                                    {
                                        break;
                                    }
                                    // Copies the response in 16 KB chunks. If a read or write
                                    // fails, both streams are closed, the partial file is deleted
                                    // and the exception goes to the per-entry catch, which logs
                                    // it. The entry is still recorded as handled afterwards.
                                    System.IO.FileStream fout = new FileStream(destinationpath, FileMode.Create, FileAccess.Write);
                                    int bufferSize = 16384;
                                    byte[] buffer = new byte[bufferSize];
                                    int downloadCount = 0;
                                    try
                                    {
                                        if (strmDownloadFile != null)
                                        {
                                            downloadCount = strmDownloadFile.Read(buffer, 0, bufferSize);
                                        }
                                        while (downloadCount > 0)
                                        {
                                            fout.Write(buffer, 0, downloadCount);
                                            downloadCount = strmDownloadFile.Read(buffer, 0, bufferSize);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        strmDownloadFile.Close();
                                        fout.Close();
                                        File.Delete(destinationpath);
                                        throw;
                                    }
                                    strmDownloadFile.Close();
                                    fout.Close();

                                    if (MailBackup.Common.Constants.IsPause)
                                    {
                                        break;
                                    }
                                    // Files with their own extension are renamed to it, with
                                    // getNewFileSequence choosing a free name. In both branches
                                    // the creation time is set to the entry's Updated time.
                                    if (actualExt != "")
                                    {
                                        string otherfileName = getNewFileSequence(Path.ChangeExtension(destinationpath, actualExt));
                                        File.Move(destinationpath, otherfileName);
                                        File.SetCreationTime(otherfileName, oEntry.Updated);

                                    }
                                    else
                                    {
                                        File.SetCreationTime(destinationpath, oEntry.Updated);
                                    }

                                    stopwatch.Stop();
                                    try
                                    {
                                        double quotaused = oEntry.QuotaUsed.FloatValue;
                                        double value = (quotaused / 1000) / ((double)stopwatch.ElapsedMilliseconds / 1000);
                                    }
                                    catch (Exception Ex) { }
                                    // Counted and reported once for each file written, so a
                                    // document with two parent chains counts twice.
                                    m_objiDocCount++;
                                    DocumentEntryFound(m_objiDocCount, DOWNLOAD_TYPE.DOCUMENT);
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            try
                            {
                                string str = "";
                                if (oEntry != null)
                                {
                                    str = oEntry.Title.Text;
                                }
                                // An entry with no content source cannot be exported and is
                                // recorded in the CSV as an unsupported type.
                                if (oEntry.Content.Src == null)
                                {
                                    writeToFile(strUserName, oEntry.Title.Text, " Not Supported Type", "", "");
                                }
                                MessageConst.m_ExceptionLogger.LogInformation(strUserName + "=>" + str + "=>" + Ex.Message);
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessTheFeedForFindingDocuments", ex);
                            }

                            MessageConst.m_ExceptionLogger.LogInformation("Documents Class -> DownloadDocs 1:: " + Ex.Message);

                            //// Log the stack trace, if there is any exeception.
                            MessageConst.m_ExceptionLogger.LogInformation("Stack Strace :: " + Ex.StackTrace);
                        }
                        // Recorded after the attempt whether it succeeded or failed, so this
                        // instance does not try the entry again. Entries left through continue or
                        // break above are not recorded.
                        if (!m_ArrDocumentEntry.Contains(oEntry.Id.AbsoluteUri))
                        {
                            m_ArrDocumentEntry.Add(oEntry.Id.AbsoluteUri);
                        }
                    }
                    catch (Exception exp)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessTheFeedForFindingDocuments", exp);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessTheFeedForFindingDocuments", Ex);
            }
        }

        /// <summary>
        /// Builds a relative path by putting the first parent's title in front of
        /// p_PassedFolderName and recursing on that parent until an entry has no parent. A file in
        /// B under top-level A gives B\ and then A\B\. Titles are used without sanitizing, and a
        /// failed query returns the path built so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDirName(DocumentEntry objEntry, ref string p_PassedFolderName, ref Dictionary<string, string> p_PrevFoldersExportedPath)
        {
            try
            {
                if (objEntry.ParentFolders.Count > 0)
                {
                    DocumentsListQuery oQuery = new DocumentsListQuery(objEntry.ParentFolders[0].HRef.Content);
                    DocumentsFeed docFeed = m_objDocumentService.Query(oQuery);

                    DocumentEntry parentEntry = (DocumentEntry)docFeed.Entries[0];
                    if (objEntry.ParentFolders.Count > 0)
                    {
                        p_PassedFolderName = objEntry.ParentFolders[0].Title + @"\" + p_PassedFolderName;
                        p_PassedFolderName = GetDirName(parentEntry, ref p_PassedFolderName, ref p_PrevFoldersExportedPath);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetDirName", ex);
            }
            return p_PassedFolderName;
        }

        /// <summary>
        /// Returns the local folder mapped to the entry's first parent in
        /// p_PrevFoldersExportedPath. It returns an empty string when the entry has no parent, when
        /// the parent was never mirrored, or when the map is null, in which case the exception is
        /// logged. A parent mapped to D:\Backup\Documents\Reports returns that path, and the caller
        /// saves into it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDestinationPath(DocumentEntry objEntry, ref Dictionary<string, string> p_PrevFoldersExportedPath, string p_DestinationPath)
        {
            string strFullFolderPathWithName = "";
            try
            {
                if (objEntry.ParentFolders.Count > 0)
                {
                    if (p_PrevFoldersExportedPath.Count > 0)
                    {
                        if (p_PrevFoldersExportedPath.ContainsKey(objEntry.ParentFolders[0].AbsoluteUri))
                        {
                            p_PrevFoldersExportedPath.TryGetValue(objEntry.ParentFolders[0].AbsoluteUri, out strFullFolderPathWithName);
                        }
                    }
                    else
                    {
                        if (p_PrevFoldersExportedPath.ContainsKey(objEntry.ParentFolders[0].AbsoluteUri))
                        {
                            p_PrevFoldersExportedPath.TryGetValue(objEntry.ParentFolders[0].AbsoluteUri, out strFullFolderPathWithName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetDestinationPath", ex);
            }
            return strFullFolderPathWithName;
        }

        /// <summary>
        /// For each parent of the entry, fetches the parent's own entry. When that parent is
        /// top-level, its local path is the first parent's mapped path plus the title, or
        /// p_DestinationPath plus the title with a (n) suffix if that directory exists. The
        /// parent's EditUri is then mapped to the path and the directory created, unless already
        /// mapped. D:\Docs with a top-level parent Work gives D:\Docs\Work, or D:\Docs\Work(1). A
        /// nested parent is mapped to the unchanged incoming path. Returns the last path, or an
        /// empty string on a first failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FindParentFolders(DocumentEntry objEntry, string p_DestinationPath, DocumentsService p_objDocumentService, ref Dictionary<string, string> p_PrevFoldersExportedPath)
        {
            string strFullFolderPathWithName = "";
            try
            {
                string sTempPath = p_DestinationPath;
                for (int j = 0; j < objEntry.ParentFolders.Count; j++)
                {
                    string sTitle = objEntry.ParentFolders[j].Title;

                    foreach (char ch in Path.GetInvalidFileNameChars())
                    {
                        sTitle = sTitle.Replace(ch, '_');
                    }

                    DocumentsListQuery oQuery = new DocumentsListQuery(objEntry.ParentFolders[j].HRef.Content);
                    DocumentsFeed docFeed = p_objDocumentService.Query(oQuery);

                    DocumentEntry parentEntry = (DocumentEntry)docFeed.Entries[0];
                    if (parentEntry.ParentFolders.Count == 0)
                    {
                        if (p_PrevFoldersExportedPath.ContainsKey(objEntry.ParentFolders[0].AbsoluteUri))
                        {
                            p_PrevFoldersExportedPath.TryGetValue(objEntry.ParentFolders[0].AbsoluteUri, out p_DestinationPath);
                            p_DestinationPath = p_DestinationPath + "\\" + sTitle;
                        }
                        else
                        {
                            p_DestinationPath = p_DestinationPath + "\\" + sTitle.Trim('\\');
                            if (Directory.Exists(p_DestinationPath))
                            {
                                p_DestinationPath = getNewFileSequence(p_DestinationPath);
                            }
                        }
                    }
                    // Here the map is keyed by the parent's EditUri string, while
                    // ProcessTheFeedForFindingDocuments keys it by SelfUri content. The two kinds
                    // of key only match when the strings are identical.
                    if (!p_PrevFoldersExportedPath.ContainsKey(parentEntry.EditUri.ToString()))
                    {
                        p_PrevFoldersExportedPath.Add(parentEntry.EditUri.ToString(), p_DestinationPath);
                        DirectoryInfo newDestFolder = Directory.CreateDirectory(p_DestinationPath);
                    }
                    strFullFolderPathWithName = p_DestinationPath;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "FindParentFolders", ex);
            }
            return strFullFolderPathWithName;
        }

        /// <summary>
        /// Forwards a running count and an item type to OnOtherItemFound. The document, contact and
        /// calendar loops all report through it, and a subscriber exception is logged rather than
        /// ending the download.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DocumentEntryFound(int p_iItemCount, DOWNLOAD_TYPE p_DownloadType)
        {
            try
            {
                if (OnOtherItemFound != null)
                {
                    OnOtherItemFound(p_iItemCount, p_DownloadType);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DocumentEntryFound", ex);
            }
        }

        /// <summary>
        /// To Download Mail
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetFolderItems(string p_strUserName, FolderID p_ObjCurrFolderID, Filter p_ObjFilter)
        {
            // Fetches one mail folder. It builds CloudGetParams from the filter (delete after
            // download, MD5 in the demo, an optional date range and throttle slots) and stores
            // them in m_ObjCloudGetParams for ScanFolderItems to reuse. It then marks the folder's
            // FolderId row as in progress, asks the reader for the items and handles the reader's
            // last error code. With no reader registered under p_strUserName, the call throws
            // after the row is marked and the exception is only logged.
            ICloudReader objReader2 = null;
            CloudGetParams objParams = null;
            ThrottleOptions[] objThottleArray = null;
            string strErrorMessage = string.Empty;
            try
            {
                objParams = new CloudGetParams();
                objParams.IsDeleteTheServerMails = p_ObjFilter.f_bIsDeleteAfterDownload;
                objParams.IsCalculateMD5 = MailBackup.Common.Constants.IsDemoVersion;

                // The date range applies only when both the time-interval and apply-filter options
                // are on and both dates differ from DateTime.MinValue. If one date is missing, no
                // range is set at all.
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsTimeIntervals)
                {
                    if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bIsApplyFilter)
                    {
                        if (p_ObjFilter.f_DtFromDate != DateTime.MinValue && p_ObjFilter.f_DtToDate != DateTime.MinValue)
                        {
                            // getDateString gives day-month-year with an unpadded day and the
                            // month name from Constants. For example, day 5 of month 3 gives "5-"
                            // + Constants.March + "-" + the year.
                            objParams.FromFilterDate = getDateString(p_ObjFilter.f_DtFromDate);
                            objParams.ToFilterDate = getDateString(p_ObjFilter.f_DtToDate);
                        }
                    }
                }

                if (p_ObjFilter.f_DTThrottleVal != null)
                {
                    // Each table row becomes one ThrottleOptions. The four columns must hold
                    // exactly DateTime, DateTime, long and float, since unboxing casts fail on any
                    // other type. A failing row is logged and its slot is reused: with three rows
                    // where the second fails, the array ends as row 1, row 3, then null. An empty
                    // table builds a zero-length array that is never attached, leaving slot
                    // throttling off.
                    objThottleArray = new ThrottleOptions[p_ObjFilter.f_DTThrottleVal.Rows.Count];
                    if (p_ObjFilter.f_DTThrottleVal.Rows.Count > 0)
                    {
                        int index = 0;
                        foreach (DataRow dr in p_ObjFilter.f_DTThrottleVal.Rows)
                        {
                            try
                            {
                                objThottleArray[index] = new ThrottleOptions();
                                objThottleArray[index].StartTime = (DateTime)dr["From Date"];
                                objThottleArray[index].EndTime = (DateTime)dr["To Date"];
                                objThottleArray[index].Throttlingkbps = (long)dr["Internal Bandwidth"];
                                objThottleArray[index].ThrottlingPercentage = (float)dr["Throttle Value"];
                                index++;
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetFolderList", ex.Message);
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetFolderList", ex.StackTrace);
                            }

                        }
                        objParams.IsUseTimeSloatThrottleList = true;
                        objParams.ThrottleValueList = objThottleArray;
                    }
                }
                if (m_HTUserNameNReaderObj.ContainsKey(p_strUserName))
                {
                    objReader2 = (ICloudReader)m_HTUserNameNReaderObj[p_strUserName];
                }
                m_ObjCloudGetParams = objParams;
                SqlLiteDataBase sqlLite = SqlLiteDataBase.GetInstance();
                // Status 1 marks the folder as in progress for this record's DateTime.
                // f_Reader2Obj_eFolderItemsCompletion deletes the row when the reader finishes the
                // folder, so ScanFolderItems on a later run only sees unfinished folders. Single
                // quotes in the folder ID are doubled to stay inside the SQL string literal, and a
                // null ID becomes empty.
                string strQuery = "update FolderId SET Status=" + 1 + " WHERE DateTime='" + m_ObjViewDTO.m_ObjCurrentRecord.DateTime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND FolderId='" + (p_ObjCurrFolderID.m_strFolderID ?? string.Empty).Replace("'", "''") + "'";
                sqlLite.ExecuteQuery(strQuery, sqlLite.m_oSQLiteConnection);

                objReader2.GetFolderItems(objParams, p_ObjCurrFolderID);
                // m_iErrorCode must be assigned before ProcessAccErrorCode runs, because that
                // method reads the field rather than its parameter.
                m_iErrorCode = objReader2.GetLastErrorCode(out strErrorMessage);
                ProcessAccErrorCode(m_iErrorCode, p_strUserName, objParams, p_ObjCurrFolderID);

            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager->", "GetFolderList :: ", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// To Load Reader DLL from Xml.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadTheReaderDLLFromXML()
        {
            // Reads XML\SYSReaderDLLPaths.xml beside the executing assembly and decrypts it with
            // FileProtection. It then records every Reader element's Name, Dll and ClassName
            // attributes in m_objReaderDLLList. The first element with a given Name wins, and
            // later duplicates are ignored. A missing file returns false at once. A missing
            // attribute or bad XML throws, is logged and returns false, keeping the entries added
            // before it.
            string p_ErrorMsg = string.Empty;
            XmlDocument xmlDoc = null;
            string p_XMLFilePath = string.Empty;
            object[] arrTemp = null;
            FileProtection objProtect = null;
            try
            {
                p_XMLFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\SYSReaderDLLPaths.xml";
                if (!File.Exists(p_XMLFilePath))
                {
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "LoadTheReaderDLLFromXML", "--->File Not Present");
                    return false;
                }

                objProtect = new FileProtection();
                string strDecrypedString = objProtect.DecryptXMLFile(p_XMLFilePath);
                xmlDoc = new XmlDocument();
                // A null XmlResolver stops the parser from fetching external DTDs or entities
                // named in the decrypted text.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strDecrypedString);
                XmlNodeList ReaderNodes = xmlDoc.SelectNodes("//Reader");
                string strName = string.Empty;
                string strDllName = string.Empty;
                string strClassName = string.Empty;
                foreach (XmlNode readerNode in ReaderNodes)
                {
                    strName = readerNode.Attributes["Name"].Value;
                    strDllName = readerNode.Attributes["Dll"].Value;
                    strClassName = readerNode.Attributes["ClassName"].Value;
                    arrTemp = new object[2];
                    arrTemp[0] = strDllName;
                    arrTemp[1] = strClassName;

                    if (!m_objReaderDLLList.Contains(strName))
                    {
                        m_objReaderDLLList.Add(strName, arrTemp);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "LoadTheReaderDLLFromXML", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "LoadTheReaderDLLFromXML", ex.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// To Get Serialize Path
        /// </summary>
        /// <param name="p_strUserName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string getSerializePath(string p_strUserName)
        {
            // Prepares a stop that saves progress. It sets the shared IsPause flag so every loop
            // winds down, starts StopReader on a new thread when mail is selected, and returns
            // m_StrSerializePath at once, possibly before StopReader has written the file. For
            // each selected category not yet Complete, it stores the last handled ID as the resume
            // marker. Contacts handled in the order c1, c2, c3 leave LastContactID as c3, and the
            // next run skips through c3. The returned path is empty when mail is not selected.
            string p_strPath = string.Empty;
            try
            {
                MailBackup.Common.Constants.IsPause = true;
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisEmailSelect)
                {
                    Thread objThread = new Thread(StopReader);
                    objThread.Start(p_strUserName);
                    p_strPath = m_StrSerializePath;
                }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisCalendarSelect && m_ArrCalenderEntry.Count > 0)
                {
                    if (!m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID.Equals("Complete"))
                        m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID = (string)m_ArrCalenderEntry[m_ArrCalenderEntry.Count - 1];
                }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisContactSelect && m_ArrContactEntry.Count > 0)
                {
                    if (!m_ObjViewDTO.m_ObjCurrentRecord.LastContactID.Equals("Complete"))
                        m_ObjViewDTO.m_ObjCurrentRecord.LastContactID = (string)m_ArrContactEntry[m_ArrContactEntry.Count - 1];
                }
                if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_bisDocSelect && m_ArrDocumentEntry.Count > 0)
                {
                    if (!m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID.Equals("Complete"))
                        m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID = (string)m_ArrDocumentEntry[m_ArrDocumentEntry.Count - 1];
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getSerializePath", ex);
            }
            return p_strPath;
        }

        #region Thread Run Methods

        /// <summary>
        /// Thread body started by getSerializePath. It serializes the reader before stopping it,
        /// the reverse of PauseDownloading's order, and detaches this instance's handlers so later
        /// callbacks no longer reach it. It also removes the user's entry, after which
        /// GetReaderObject returns null for that name until IntializeReader runs again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopReader(object p_strUserName)
        {
            try
            {
                ICloudReader objReader2 = GetReaderObject((string)p_strUserName);
                if (objReader2 != null)
                {
                    objReader2.Serialize(m_StrSerializePath);
                    //To Stop all the process.
                    objReader2.StopProcess();
                    objReader2.eGetFolder -= new FolderFound(f_Reader2Obj_eGetFolder);
                    objReader2.eGetMail -= new MailFound(f_Reader2Obj_eGetMail);
                    objReader2.eGetMail -= new MailFound(f_Reader2Obj_eGetMail);
                    objReader2.eFolderItemsCompletion -= new FolderItemsCompletion(f_Reader2Obj_eFolderItemsCompletion);
                    objReader2 = null;
                    if (m_HTUserNameNReaderObj.ContainsKey((string)p_strUserName))
                    {
                        m_HTUserNameNReaderObj.Remove((string)p_strUserName);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "StopReader", ex);
            }
        }
        #endregion

        #region IntializeReader
        /// <summary>
        /// To intialize the Reader
        /// </summary>
        /// <param name="p_strDeserializePath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void IntializeReader(string p_strDeserializePath)
        {
            // Recreates the mail reader from a saved state file. It empties CDTTemp beside the
            // assembly, ensures CDTPLTemp exists, and points m_StrSerializePath at the same file
            // so a later pause overwrites it. The reader is built from the configured library with
            // a CreateParam carrying the file path and a fixed request ID string. Its events are
            // attached and it is stored under the login user name; if creation fails, the name
            // maps to null and later lookups get null.
            string p_ErrorMsg = string.Empty;
            string p_StrDestinationPath = string.Empty;
            ICloudReader objReader2 = null;
            string strLocalPath = string.Empty;
            CreateParam objCreateParam = new CreateParam();
            string strUserName = string.Empty;
            // Clearing first means only the reader created here is registered afterwards.
            m_HTUserNameNReaderObj.Clear();
            strLocalPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CDTTemp";
            // Called before the folder is guaranteed to exist. On a first run, GetFiles throws
            // inside DeleteTempEmlFiles, which swallows it, and the folder is created next.
            DeleteTempEmlFiles(strLocalPath);
            if (!Directory.Exists(strLocalPath))
            {
                Directory.CreateDirectory(strLocalPath);
            }
            objCreateParam.m_strDeSerialiseFilePath = p_strDeserializePath;
            CheckItemType oCheckItemDisp = new CheckItemType();
            oCheckItemDisp.bChkAll = true;
            oCheckItemDisp.bCkhMail = true;
            string strRegNotifyRequestID = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
            object[] parms = { objCreateParam, strRegNotifyRequestID };
            try
            {
                strUserName = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName;


                string p_strDLLPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\WebMailReader.dll";

                string strTempPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CDTPLTemp";
                if (!Directory.Exists(strTempPath))
                {
                    Directory.CreateDirectory(strTempPath);
                }
                m_StrSerializePath = p_strDeserializePath;

                objReader2 = CreateReaderObject(p_strDLLPath, parms);



                if (objReader2 != null)
                {
                    RegisterReaderEvents(objReader2);
                    objReader2.GetReaderGuid();
                }
                if (m_HTUserNameNReaderObj.Count > 0)
                {
                    ICloudReader objOldReader = null;
                    foreach (ICloudReader objReader in m_HTUserNameNReaderObj.Values)
                    {
                        objOldReader = objReader;
                        objOldReader.eGetFolder -= new FolderFound(f_Reader2Obj_eGetFolder);
                        objOldReader.eGetMail -= new MailFound(f_Reader2Obj_eGetMail);
                        objOldReader.eFolderItemsCompletion -= new FolderItemsCompletion(f_Reader2Obj_eFolderItemsCompletion);
                    }
                    objOldReader = null;
                    if (m_HTUserNameNReaderObj.ContainsKey(strUserName))
                    {
                        m_HTUserNameNReaderObj.Remove(strUserName);
                    }

                }
                m_HTUserNameNReaderObj.Add(strUserName, objReader2);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "IntializeReader", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "IntializeReader", ex.StackTrace);
            }
        }


        /// <summary>
        /// Deletes every file directly in the folder, whatever its extension, and leaves subfolders
        /// alone. A file that cannot be deleted is skipped, and a missing folder is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DeleteTempEmlFiles(string p_TempPath)
        {
            try
            {
                string[] FilePaths = Directory.GetFiles(p_TempPath);
                for (int iCount = 0; iCount < FilePaths.Length; iCount++)
                {
                    try
                    {
                        System.IO.File.Delete(FilePaths[iCount]);
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Creates a fresh mail reader from credentials. It always builds the connection settings
        /// (IMAP host and port from AppSettings, with CDTTemp as the local folder). It also builds
        /// the scan settings stored in m_ObjDownloadParam for Scan: scan mode, save to disk, one
        /// thread, full messages. Only when mail is selected does it create the reader with a new
        /// GUID-named state file under CDTPLTemp, attach events and replace any reader already
        /// registered for the user.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void IntializeReader(string p_strUserName, string p_strPassWord, bool p_bisEmailSelect)
        {
            string p_ErrorMsg = string.Empty;
            string p_StrDestinationPath = string.Empty;
            ICloudReader objReader2 = null;
            string strLocalPath = string.Empty;
            CreateCloudParams objParams = new CreateCloudParams();
            strLocalPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CDTTemp";
            if (!Directory.Exists(strLocalPath))
            {
                Directory.CreateDirectory(strLocalPath);
            }
            objParams.HostName = AppSettings.ImapServerName;
            // This conversion is outside the try, so a PortNumber setting that is not a whole
            // number throws to the caller.
            objParams.PortNumber = Convert.ToInt32(AppSettings.PortNumber);
            objParams.m_strDestinationPath = strLocalPath;
            objParams.UserName = p_strUserName;
            objParams.Password = p_strPassWord;
            CheckItemType oCheckItemDisp = new CheckItemType();
            oCheckItemDisp.bChkAll = true;
            oCheckItemDisp.bCkhMail = true;
            DownloadParams downloadParams = new DownloadParams();
            downloadParams.m_objScanType = ScanType.SCAN;
            downloadParams.m_objMode = Mode.SAVE2DISK;
            downloadParams.m_iNumOfThreadsInPool = 1;
            downloadParams.m_ObjScanObjectList = oCheckItemDisp;
            downloadParams.DownloadOnlyHeaders = false;
            downloadParams.IsDownloadAll_MAIL = false;
            m_ObjDownloadParam = downloadParams;
            string strRegNotifyRequestID = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
            object[] parms = { objParams, strRegNotifyRequestID };
            if (p_bisEmailSelect)
            {
                try
                {

                    string p_strDLLPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\WebMailReader.dll";

                    string strTempPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CDTPLTemp";
                    if (!Directory.Exists(strTempPath))
                    {
                        Directory.CreateDirectory(strTempPath);
                    }
                    // A new GUID gives each fresh reader its own state file, which
                    // PauseDownloading and StopReader write to.
                    m_StrSerializePath = strTempPath + @"\" + Guid.NewGuid().ToString() + ".dat";

                    objReader2 = CreateReaderObject(p_strDLLPath, parms);
                    RegisterReaderEvents(objReader2);
                    objReader2.GetReaderGuid();
                    // The old entry is removed before Add because Hashtable.Add throws on a
                    // duplicate key.
                    if (m_HTUserNameNReaderObj.ContainsKey(p_strUserName))
                    {
                        m_HTUserNameNReaderObj.Remove(p_strUserName);
                    }
                    m_HTUserNameNReaderObj.Add(p_strUserName, objReader2);
                }
                catch (Exception ex)
                {
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "IntializeReader", ex.Message);
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "IntializeReader", ex.StackTrace);
                }
            }
        }
        #endregion    

        #region ScanMethod
        /// <summary>
        /// To Scan
        /// </summary>
        /// <param name="p_strUserName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Scan(string p_strUserName)
        {
            // Starts the reader's scan with m_ObjDownloadParam from the credentials overload of
            // IntializeReader. For a missing user, the Hashtable indexer returns null and the call
            // throws. DOWNLOAD_STARTED has already been raised when that exception is logged.
            string p_ErrorMsg = string.Empty;
            ICloudReader objReader2 = null;
            try
            {

                objReader2 = (ICloudReader)m_HTUserNameNReaderObj[p_strUserName];
                if (OnStatus != null)
                {
                    OnStatus(Common.DOWNLOAD_STARTED);
                }
                objReader2.Scan(m_ObjDownloadParam);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "Scan", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "Scan", ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Reacts to the reader's last code held in m_iErrorCode. E_INTERNAL pauses the backup
        /// unless the stop was deliberate; in the demo with 100 or more mails, IsPause is cleared
        /// instead. E_CONNECT, E_SERVERERROR and E_UNKNOWN enter the retry loop in
        /// CheckInternetConnection unless already paused, and raise DOWNLOAD_PAUSE if the backup
        /// ends up paused. E_WRONG_UNPASS raises OnLoginFailed. Because the retry loop writes its
        /// final code back, a retry that ends in E_WRONG_UNPASS also reports the failed login.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAccErrorCode(int p_iErrorCode, string p_strUserName, CloudGetParams p_objCloudGetParams, FolderID p_objFolderID)
        {
            string p_ErrorMsg = string.Empty;

            try
            {
                if (m_iErrorCode == (int)ErrorCode.E_INTERNAL)
                {
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessAccErrorCode", "stopexplicitly", null);
                    if (!m_bStopExplicitly)
                    {
                        // In the demo, 100 or more mails clears IsPause instead of setting it, so
                        // the backup is not left paused. ScanFolderItems then leaves its folder
                        // loop on its own cap test.
                        if (MailBackup.Common.Constants.IsDemoVersion && MailBackup.Common.Constants.m_MailCount >= 100)
                        {
                            MailBackup.Common.Constants.IsPause = false;
                        }
                        else
                        {
                            MailBackup.Common.Constants.IsPause = true;
                        }
                    }
                }
                if (m_iErrorCode == (int)ErrorCode.E_CONNECT || m_iErrorCode == (int)ErrorCode.E_SERVERERROR || m_iErrorCode == (int)ErrorCode.E_UNKNOWN)
                {
                    try
                    {
                        // Only E_CONNECT is reported to the UI as a disconnect; server and unknown
                        // errors go straight to the retry loop.
                        if (OnStatus != null && m_iErrorCode == (int)ErrorCode.E_CONNECT)
                        {
                            OnStatus(Common.DOWNLOAD_DISCONNECT);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessAccErrorCode", ex);
                    }
                    if (m_iErrorCode == (int)ErrorCode.E_CONNECT)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessAccErrorCode", "NetworkNorAvaliable", null);
                    }
                    if (m_iErrorCode == (int)ErrorCode.E_INTERNAL)
                    {
                        MailBackup.Common.Constants.IsPause = true;
                    }
                    // The retry loop runs only while not paused, and its final code replaces
                    // m_iErrorCode, which the checks below then see.
                    if (!MailBackup.Common.Constants.IsPause)
                    {
                        m_iErrorCode = CheckInternetConnection(p_strUserName, p_objCloudGetParams, p_objFolderID);
                    }
                    // DOWNLOAD_PAUSE is raised only for pauses that stop() did not cause.
                    if (MailBackup.Common.Constants.IsPause)
                    {
                        if (OnStatus != null && !m_bStopExplicitly)
                        {
                            OnStatus(Common.DOWNLOAD_PAUSE);
                        }
                        if (!m_bStopExplicitly)
                        {
                            MailBackup.Common.Constants.IsPause = true;
                        }

                    }
                }
                if (m_iErrorCode == (int)ErrorCode.E_WRONG_UNPASS)
                {
                    OnLoginFailed(p_strUserName);
                }
            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessAccErrorCode", Ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ProcessAccErrorCode", Ex.StackTrace);

            }
        }

        /// <summary>
        /// To check Internet connection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CheckInternetConnection(string p_UserName, CloudGetParams p_objCloudParam, FolderID p_objFolderID)
        {
            // Retries the same mail folder until it stops failing for connection reasons. Each
            // round leaves if paused, and otherwise waits TimeIntervel × 30 seconds when offline
            // or announces DOWNLOAD_STARTED when online (unless the last code was E_INTERNAL). It
            // then resets the reader, fetches the folder again under a lock on the reader and
            // reads the new code. It leaves on E_USERSTOP, on E_INTERNAL after stop(), or on any
            // code other than E_CONNECT, E_SERVERERROR and E_UNKNOWN. It returns the last code,
            // which also stays in m_iErrorCode.
            string p_ErrorMessage = string.Empty;
            ICloudReader objReader = null;
            try
            {
                DateTime dt = DateTime.Now;
                int TimeIntervel = 0;
                int TimeSpan = 0;
                int TimeOut = 30000;
                if (ConfigurationManager.AppSettings["TimeIntervel"] != null)
                {
                    TimeIntervel = Convert.ToInt32(ConfigurationManager.AppSettings["TimeIntervel"].ToString());
                }
                if (ConfigurationManager.AppSettings["TimeSpan"] != null)
                {
                    TimeSpan = Convert.ToInt32(ConfigurationManager.AppSettings["TimeSpan"].ToString());
                }
                // The wait is 30000 ms per TimeIntervel unit: TimeIntervel 2 gives 60000 ms, about
                // one minute. A missing or zero setting gives 0 and no wait. A TimeIntervel above
                // 71582 overflows int, and the resulting negative value also means no wait.
                int tmpTimeOut = TimeOut * TimeIntervel;
                int rightTime = 0;
                if (TimeIntervel != 0)
                {
                    rightTime = TimeSpan / TimeIntervel;
                }

                while (true)
                {
                    if (MailBackup.Common.Constants.IsPause)
                    {
                        break;
                    }
                    if (!CheckForInternetConnection())
                    {
                        // No second probe follows the offline wait. The folder fetch below is
                        // retried at once, and its error code decides whether another round
                        // follows.
                        SleepForInterval(tmpTimeOut);
                    }
                    else
                    {
                        if (m_iErrorCode != (int)ErrorCode.E_INTERNAL)
                            OnStatus(Common.DOWNLOAD_STARTED);
                    }
                    objReader = GetReaderObject(p_UserName);
                    // Reset is skipped when a pause arrived during the wait, but the fetch below
                    // still runs.
                    if (!MailBackup.Common.Constants.IsPause)
                    {
                        objReader.Reset();
                    }
                    if (objReader != null)
                    {
                        // Locking on the reader keeps this retry from overlapping another locked
                        // call on the same reader object.
                        lock (objReader)
                        {
                            objReader.GetFolderItems(p_objCloudParam, p_objFolderID);
                        }
                    }
                    if (objReader == null)
                    {
                        break;
                    }
                    m_iErrorCode = objReader.GetLastErrorCode(out p_ErrorMessage);

                    if (m_iErrorCode == (int)ErrorCode.E_USERSTOP)
                    {
                        break;
                    }
                    if (OnStatus != null && m_iErrorCode == (int)ErrorCode.E_CONNECT)
                    {
                        OnStatus(Common.DOWNLOAD_DISCONNECT);
                    }
                    if ((m_bStopExplicitly && m_iErrorCode == (int)ErrorCode.E_INTERNAL))
                    {
                        break;
                    }
                    if (m_iErrorCode != (int)ErrorCode.E_CONNECT && m_iErrorCode != (int)ErrorCode.E_SERVERERROR && m_iErrorCode != (int)ErrorCode.E_UNKNOWN)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "CheckInternetConnection", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "CheckInternetConnection", ex.StackTrace);
            }
            return m_iErrorCode;
        }
        /// <summary>
        /// To get Reader Object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ICloudReader GetReaderObject(string p_UserName)
        {
            // Returns the reader registered under the name, or null when there is none or the name
            // maps to null. Callers that do not check for null end up in their own catch.
            ICloudReader p_ReaderObj = null;
            if (m_HTUserNameNReaderObj.ContainsKey(p_UserName))
            {
                p_ReaderObj = (ICloudReader)m_HTUserNameNReaderObj[p_UserName];
            }
            return p_ReaderObj;
        }

        /// <summary>
        /// To Wait For The Time
        /// </summary>
        /// <param name="val"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SleepForInterval(int val)
        {
            // Waits about val milliseconds in 10 ms steps, so a pause or stop() ends the wait
            // within one step. A val of 60000 makes up to 6000 sleeps, and any val below 10
            // returns at once. Each Thread.Sleep can run long, so the total wait can exceed val.
            int timeinterval = 10;
            int i = timeinterval;
            try
            {

                while (i <= val)
                {
                    if (MailBackup.Common.Constants.IsPause || m_bStopExplicitly)
                    {
                        break;
                    }
                    Thread.Sleep(timeinterval);
                    i = i + timeinterval;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "SleppForInterval", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "SleppForInterval", ex.StackTrace);
            }
        }

        /// <summary>
        /// To Add Event
        /// </summary>
        /// <param name="f_Reader2Obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterReaderEvents(ICloudReader f_Reader2Obj)
        {
            // Each handler is removed before it is added, so calling this twice on one reader
            // leaves a single subscription and each callback reaches this instance once.
            try
            {
                f_Reader2Obj.eGetFolder -= new FolderFound(f_Reader2Obj_eGetFolder);
                f_Reader2Obj.eGetFolder += new FolderFound(f_Reader2Obj_eGetFolder);
                f_Reader2Obj.eGetMail -= new MailFound(f_Reader2Obj_eGetMail);
                f_Reader2Obj.eGetMail += new MailFound(f_Reader2Obj_eGetMail);
                f_Reader2Obj.eFolderItemsCompletion -= new FolderItemsCompletion(f_Reader2Obj_eFolderItemsCompletion);
                f_Reader2Obj.eFolderItemsCompletion += new FolderItemsCompletion(f_Reader2Obj_eFolderItemsCompletion);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "RegisterReaderEvents", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "RegisterReaderEvents", ex.StackTrace);
            }
        }
        /// <summary>
        /// Runs when the reader finishes a folder and deletes that folder's FolderId row for this
        /// record's DateTime, so a resumed ScanFolderItems does not read the folder again. The
        /// folder ID in the event must be a FolderID; otherwise the cast throws and is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void f_Reader2Obj_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            try
            {

                string p_strFolderId = ((FolderID)p_ClsFolderCompletion.m_objFolderID).m_strFolderID;
                SqlLiteDataBase sqlLite = SqlLiteDataBase.GetInstance();
                string strQuery = "delete from FolderId WHERE DateTime='" + m_ObjViewDTO.m_ObjCurrentRecord.DateTime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND FolderId='" + (p_strFolderId ?? string.Empty).Replace("'", "''") + "'";
                sqlLite.ExecuteQuery(strQuery, sqlLite.m_oSQLiteConnection);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eFolderItemsCompletion", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "f_Reader2Obj_eFolderItemsCompletion", ex.StackTrace);
            }
        }

        /// <summary>
        /// To Create Reader Object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ICloudReader CreateReaderObject(string p_strDLLPath, object[] p_parms)
        {
            // Loads the reader class named in the XML list from its library beside the executing
            // assembly and constructs it with p_parms through ReaderManager.GetReader. The
            // selector is set to WebMailReader just above, so that entry is the one looked up. The
            // library path comes from the XML entry rather than from p_strDLLPath. Returns null
            // when the XML had no entry for that name.
            ICloudReader p_ReaderObj = null;
            ReaderManager p_ReaderManagerObj = new ReaderManager();
            string strDLLFullName = string.Empty;
            string strClassName = string.Empty;
            object[] arrTemp = null;

            #region Setting Default DLLs
            ReaderDLLNames p_objReader = ReaderDLLNames.WebMailReader;
            switch (p_objReader)
            {
                case ReaderDLLNames.oauthWebMailReader:
                    arrTemp = (object[])m_objReaderDLLList[ReaderDLLNames.oauthWebMailReader.ToString()];
                    break;
                case ReaderDLLNames.WebMailReader:
                    arrTemp = (object[])m_objReaderDLLList[ReaderDLLNames.WebMailReader.ToString()];
                    break;
            }
            #endregion
            if (arrTemp != null)
            {
                strDLLFullName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + arrTemp[0].ToString();
                p_ReaderObj = (ICloudReader)p_ReaderManagerObj.GetReader(strDLLFullName, arrTemp[1].ToString(), p_parms);
            }
            return p_ReaderObj;
        }
        /// <summary>
        /// To Append String with File Extension
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFilePath(string sDownloadFilePath, string strExt)
        {
            // Returns sDownloadFilePath if no file has that name, and otherwise the first free
            // name with (n) before strExt: Plan.docx gives Plan(1).docx, then Plan(2).docx. Each
            // candidate is built from the original path, cut at its last dot. After 999 candidates
            // the loop ends and returns Plan(999).docx without checking it.
            MessageConst.m_ExceptionLogger.LogInformation("DocumentLog:-  ReadingManager-->GetFilePath  Method started.");

            string sFilePath = sDownloadFilePath;

            // We try for 1000 file , if the file is exit
            for (int iTemp = 1; iTemp < 1000; iTemp++)
            {
                try
                {
                    // CHECK FILE EXIST
                    if (File.Exists(sFilePath))
                    {
                        sFilePath = sDownloadFilePath.Substring(0, sDownloadFilePath.LastIndexOf('.'))
                                          + "(" + iTemp + ")." + strExt;
                    }
                    else
                    {
                        break;
                    }

                }
                catch (Exception ex)
                {

                    MessageConst.m_ExceptionLogger.LogInformation("Documents Class -> DownloadDocs() Error while cheching file exist or not Due to:-  " + ex.Message);
                    //// Log the stack trace, if there is any exeception.
                    MessageConst.m_ExceptionLogger.LogInformation(Environment.NewLine + "Stack Strace :: " + ex.StackTrace);
                }
            }
            MessageConst.m_ExceptionLogger.LogInformation("DocumentLog:-  ReadingManager-->GetFilePath  Sucessfully Out.");
            return sFilePath;
        }
        /// <summary>
        /// To Create Table with Contact columns
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable CreateDataTable()
        {
            // Builds the contact row shape shared by CreateVCard, which fills it, and
            // WriteContactEntry, which reads it; both index columns by these exact names. All
            // columns are strings. Columns that CreateVCard never sets, such as Gender and
            // Department, stay DBNull, whose ToString is empty, so WriteContactEntry leaves their
            // lines out.
            DataTable dt = new DataTable();

            try
            {
                dt.Columns.Add("Last Name");
                dt.Columns.Add("Middle Name");
                dt.Columns.Add("First Name");

                dt.Columns.Add("Name");
                dt.Columns.Add("Gender");
                dt.Columns.Add("Company");
                dt.Columns.Add("Department");
                dt.Columns.Add("Job Title");
                dt.Columns.Add("Business Phone");
                dt.Columns.Add("Home Phone");
                dt.Columns.Add("Home Fax");
                dt.Columns.Add("Mobile Phone");
                dt.Columns.Add("Business Fax");
                dt.Columns.Add("Home POBox");
                dt.Columns.Add("Business POBox");
                dt.Columns.Add("Home Street");
                dt.Columns.Add("Home City");
                dt.Columns.Add("Home State");
                dt.Columns.Add("Title");
                dt.Columns.Add("Home Country/Region");
                dt.Columns.Add("Home Postal Code");
                dt.Columns.Add("Business Street");
                dt.Columns.Add("Business City");
                dt.Columns.Add("Business State");
                dt.Columns.Add("Business Postal Code");
                dt.Columns.Add("Office Location");
                dt.Columns.Add("Business Country/Region");
                dt.Columns.Add("Personal Web Page");
                dt.Columns.Add("Business Web Page");
                dt.Columns.Add("E-mail Address");
                dt.Columns.Add("Alternate Emails");
                dt.Columns.Add("Other POBox");
                dt.Columns.Add("Other Street");
                dt.Columns.Add("Other City");
                dt.Columns.Add("Other State");
                dt.Columns.Add("Other Country/Region");
                dt.Columns.Add("Other Postal Code");
                dt.Columns.Add("Birthday");
                dt.Columns.Add("Notes");
                dt.Columns.Add("Nickname");
                dt.Columns.Add("Pager");
                dt.Columns.Add("IM Address");
                dt.Columns.Add("RelationType");
                dt.Columns.Add("RelationWith");
                dt.Columns.Add("Children");
                dt.Columns.Add("Other Phone");
                dt.Columns.Add("Other Fax");
                dt.Columns.Add("Assistant Phone");
                dt.Columns.Add("Callback Phone");
                dt.Columns.Add("Car Phone");
                dt.Columns.Add("Company Phone");
                dt.Columns.Add("ISDN Phone");
                dt.Columns.Add("Primary Phone");
                dt.Columns.Add("Radio Phone");
                dt.Columns.Add("TTY_TDD Phone");
                dt.Columns.Add("Telex Phone");
                dt.Columns.Add("Anniversary");
                dt.Columns.Add("ImageByteArray");
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "createDataTable", ex);
            }
            return dt;
        }

        /// <summary>
        /// To create Vcard.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CreateVCard(string p_strUserName, string p_strPassword, string p_strDestPathWithUser, bool p_isPST)
        {
            // Exports the account's contacts as one .vcf file each, or to the PST handlers when
            // p_isPST is set. It pages through the contacts feed, and each page first needs a
            // successful connectivity probe, or the backup pauses and the method returns. Every
            // new contact past the resume marker is copied into a one-row table, written by
            // WriteContactEntry, reported with the running count and recorded in
            // m_ArrContactEntry. The finally block raises OnAfterDownloadFolder unless paused.
            string strDestPath = string.Empty;
            string p_VCardPath = string.Empty;
            string p_Title = string.Empty;

            ContactItem objContact = new ContactItem();
            try
            {
                if (OnCurrentFolder != null)
                {
                    OnCurrentFolder(MailBackup.Common.Constants.ContactFolderName);
                }
                strDestPath = p_strDestPathWithUser;
                strDestPath = System.IO.Path.Combine(strDestPath, "Contacts");
                MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Method Started.");
                // ContactsRequest reads the contact pages; the separate ContactsService is used
                // only to download contact photos.
                RequestSettings rs = new RequestSettings("exampleCo-exampleApp-1", p_strUserName, p_strPassword);

                MessageConst.m_ExceptionLogger.LogInformation("In Contacts");
                ContactsRequest cr = new ContactsRequest(rs);
                ContactsService contactsService = new ContactsService("exampleCo-exampleApp-1");
                contactsService.setUserCredentials(p_strUserName, p_strPassword);
                if (cr == null)
                {
                    MessageConst.m_ExceptionLogger.LogInformation(p_strUserName + "=> ContactsRequest object not retrieved");
                }

                Feed<Contact> ContactsFeed = cr.GetContacts();
                if (ContactsFeed == null)
                {
                    MessageConst.m_ExceptionLogger.LogInformation(p_strUserName + "=> Contacts Feed object not retrieved");
                    return;
                }

                #region Create VCF
                DataTable dt = CreateDataTable();
                ContactsQuery currentContactsQuery = null;

                int r = 0;
                bool isExist = false;
                // Resume marker: contacts are skipped up to and including the one whose ID equals
                // LastContactID. Unlike in the document path, this flag is set once before paging,
                // so skipping carries across pages until the marker is found.
                if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastContactID))
                {
                    isExist = true;
                }
                while (ContactsFeed != null)
                {
                    r++;

                    if (MailBackup.Common.Constants.IsPause)
                    {
                        break;
                    }
                    // Demo cap: the counter is raised before each contact, so the 26th new contact
                    // breaks the inner loop and this check then ends paging. 25 contacts are
                    // written.
                    if (MailBackup.Common.Constants.IsDemoVersion && m_objiContactCount > 25)
                    {
                        break;
                    }
                    if (CheckForInternetConnection())
                    {
                        foreach (Contact oEntry in ContactsFeed.Entries)
                        {
                            if (MailBackup.Common.Constants.IsPause)
                            {
                                break;
                            }
                            // Contacts already recorded in this instance are skipped without being
                            // counted.
                            if (!m_ArrContactEntry.Contains(oEntry.Id))
                            {
                                if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastContactID))
                                {
                                    if (isExist && m_ObjViewDTO.m_ObjCurrentRecord.LastContactID == oEntry.Id)
                                    {
                                        isExist = false;
                                        continue;
                                    }
                                }
                                if (isExist)
                                {
                                    continue;
                                }
                                // Counted before the work so the demo check below sees this
                                // contact; the catch takes the count back if the contact fails.
                                m_objiContactCount++;
                                try
                                {
                                    if (MailBackup.Common.Constants.IsDemoVersion && m_objiContactCount > 25)
                                    {
                                        break;
                                    }
                                    DataRow allrow = dt.NewRow();
                                    if (oEntry.Name != null)
                                    {
                                        Google.GData.Extensions.Name n = oEntry.Name;
                                        if (!string.IsNullOrEmpty(n.FullName))
                                        {
                                            allrow["Name"] = n.FullName;
                                        }
                                        if (!string.IsNullOrEmpty(n.GivenName))
                                        {
                                            allrow["First Name"] = n.GivenName;
                                        }
                                        if (!string.IsNullOrEmpty(n.AdditionalName))
                                        {
                                            allrow["Middle Name"] = n.AdditionalName;
                                        }
                                        if (!string.IsNullOrEmpty(n.FamilyName))
                                        {
                                            allrow["Last Name"] = n.FamilyName;
                                        }
                                        if (!string.IsNullOrEmpty(n.NamePrefix))
                                        {
                                            allrow["Title"] = n.NamePrefix;
                                        }
                                        // A suffix joins the prefix in Title with ';'. For
                                        // example, prefix Dr and suffix Jr give Dr;Jr, which
                                        // WriteContactEntry then appends to the N line.
                                        if (!string.IsNullOrEmpty(n.NameSuffix))
                                        {
                                            if (string.IsNullOrEmpty(allrow["Title"].ToString()))
                                            {
                                                allrow["Title"] = n.NameSuffix;
                                            }
                                            else
                                            {
                                                allrow["Title"] += ";" + n.NameSuffix;
                                            }
                                        }
                                    }

                                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Name Retrived.");

                                    // Only the first organization is exported.
                                    if (oEntry.Organizations.Count > 0)
                                    {
                                        allrow["Company"] = oEntry.Organizations[0].Name;
                                        allrow["Job Title"] = oEntry.Organizations[0].Title;
                                    }
                                    try
                                    {
                                        // Uses the primary address if one is flagged, and
                                        // otherwise the first address. A contact with no address
                                        // throws, and the empty catch leaves the column unset.
                                        if (oEntry.PrimaryEmail != null)
                                        {
                                            allrow["E-mail Address"] = oEntry.PrimaryEmail.Address;
                                        }
                                        else
                                        {
                                            allrow["E-mail Address"] = oEntry.Emails[0].Address;
                                        }
                                    }
                                    catch { }

                                    if (oEntry.IMs.Count > 0)
                                    {
                                        allrow["IM Address"] = oEntry.IMs[0].Address;
                                    }

                                    string other = "";
                                    // With two or more addresses, every address that differs from
                                    // the primary is joined with ';'. Primary a with addresses a,
                                    // b and c gives b;c, and a single address leaves Alternate
                                    // Emails empty.
                                    if (oEntry.Emails.Count > 1)
                                    {
                                        for (int count = 0; count < oEntry.Emails.Count; count++)
                                        {
                                            if (oEntry.Emails[count].Address != allrow["E-mail Address"].ToString())
                                            {
                                                if (other == "")
                                                {
                                                    other = oEntry.Emails[count].Address;
                                                }
                                                else
                                                {
                                                    other += ";" + oEntry.Emails[count].Address;
                                                }
                                            }
                                        }
                                    }
                                    allrow["Alternate Emails"] = other;

                                    // Each number is tested against every type, and a later number
                                    // of the same type overwrites an earlier one. Of two mobile
                                    // numbers, the second is kept.
                                    foreach (Google.GData.Extensions.PhoneNumber p in oEntry.Phonenumbers)
                                    {
                                        try
                                        {
                                            if (p.IsType("http://schemas.google.com/g/2005#home"))
                                            {
                                                allrow["Home Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#work"))
                                            {
                                                allrow["Business Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#mobile"))
                                            {
                                                allrow["Mobile Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#home_fax"))
                                            {
                                                allrow["Home Fax"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#work_fax"))
                                            {
                                                allrow["Business Fax"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#pager"))
                                            {
                                                allrow["Pager"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#other"))
                                            {
                                                allrow["Other Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#other_fax"))
                                            {
                                                allrow["Other Fax"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#assistant"))
                                            {
                                                allrow["Assistant Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#callback"))
                                            {
                                                allrow["Callback Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#car"))
                                            {
                                                allrow["Car Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#company_main"))
                                            {
                                                allrow["Company Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#isdn"))
                                            {
                                                allrow["ISDN Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#main"))
                                            {
                                                allrow["Primary Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#radio"))
                                            {
                                                allrow["Radio Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#tty_tdd"))
                                            {
                                                allrow["TTY_TDD Phone"] = p.Value;
                                            }

                                            if (p.IsType("http://schemas.google.com/g/2005#telex"))
                                            {
                                                allrow["Telex Phone"] = p.Value;
                                            }
                                        }
                                        catch (Exception Ex)
                                        {
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts()phone addition : " + Ex.Message);
                                            //// Log the stack trace, if there is any exeception.
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts : " + Ex.StackTrace);
                                        }

                                    }
                                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Phone Done..");
                                    allrow["Nickname"] = oEntry.ContactEntry.Nickname;
                                    // Notes take the contact's content text; WriteContactEntry
                                    // later flattens its line breaks to spaces.
                                    allrow["Notes"] = oEntry.Content;
                                    allrow["Birthday"] = oEntry.ContactEntry.Birthday;

                                    try
                                    {
                                        if (oEntry.ContactEntry.Events.Count > 0)
                                        {
                                            foreach (Google.GData.Contacts.Event evt in oEntry.ContactEntry.Events)
                                            {
                                                // Any event whose relation contains "anniversary"
                                                // sets the date; with several, the last one wins.
                                                if (evt.Relation.Contains("anniversary"))
                                                {
                                                    allrow["Anniversary"] = evt.When.StartTime;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception Ex)
                                    {
                                        MessageConst.m_ExceptionLogger.LogInformation("Contacts()events addition : " + Ex.Message);
                                        //// Log the stack trace, if there is any exeception.
                                        MessageConst.m_ExceptionLogger.LogInformation("Contacts : " + Ex.StackTrace);
                                    }
                                    foreach (Website w in oEntry.ContactEntry.Websites)
                                    {
                                        try
                                        {
                                            if (w.Rel.Contains("home") || w.Rel.Contains("home-page"))
                                            {
                                                allrow["Personal Web Page"] = w.Href;
                                            }

                                            if (w.Rel.Contains("work"))
                                            {
                                                allrow["Business Web Page"] = w.Href;
                                            }
                                        }
                                        catch (Exception Ex)
                                        {
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts()website addition : " + Ex.Message);
                                            //// Log the stack trace, if there is any exeception.
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts : " + Ex.StackTrace);
                                        }

                                    }

                                    foreach (StructuredPostalAddress o in oEntry.PostalAddresses)
                                    {
                                        try
                                        {
                                            // Addresses are classed by relation, tested in order:
                                            // work, then home, then everything else as Other. Each
                                            // class keeps only its last address.
                                            if (o.Rel.Contains("work"))
                                            {
                                                allrow["Business Street"] = o.Street;
                                                allrow["Business State"] = o.Region;
                                                allrow["Business City"] = o.City;
                                                allrow["Business Country/Region"] = o.Country;
                                                allrow["Business Postal Code"] = o.Postcode;
                                                allrow["Business POBox"] = o.Pobox;
                                            }
                                            else if (o.Rel.Contains("home"))
                                            {
                                                allrow["Home Street"] = o.Street;
                                                allrow["Home State"] = o.Region;
                                                allrow["Home City"] = o.City;
                                                allrow["Home Country/Region"] = o.Country;
                                                allrow["Home Postal Code"] = o.Postcode;
                                                allrow["Home POBox"] = o.Pobox;
                                            }
                                            else
                                            {
                                                allrow["Other Street"] = o.Street;
                                                allrow["Other State"] = o.Region;
                                                allrow["Other City"] = o.City;
                                                allrow["Other Country/Region"] = o.Country;
                                                allrow["Other Postal Code"] = o.Postcode;
                                                allrow["Other POBox"] = o.Pobox;
                                            }
                                        }
                                        catch (Exception Ex)
                                        {
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts()address addition : " + Ex.Message);
                                            //// Log the stack trace, if there is any exeception.
                                            MessageConst.m_ExceptionLogger.LogInformation("Contacts : " + Ex.StackTrace);
                                        }

                                    }
                                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Address done.");
                                    Stream strmDownloadFile = null;
                                    System.IO.FileStream fout = null;
                                    try
                                    {
                                        // The photo is fetched only when the entry has a photo
                                        // ETag. It is written to test.jpg in the process's current
                                        // directory, read back as Base64 into ImageByteArray and
                                        // then deleted. WriteContactEntry does not write this
                                        // column.
                                        if (oEntry.PhotoEtag != null)
                                        {
                                            strmDownloadFile = contactsService.Query(oEntry.PhotoUri);
                                            fout = new FileStream("test.jpg", FileMode.Create, FileAccess.Write);
                                            int bufferSize = 16384;
                                            byte[] buffer = new byte[bufferSize];
                                            int downloadCount = strmDownloadFile.Read(buffer, 0, bufferSize);
                                            while (downloadCount > 0)
                                            {
                                                fout.Write(buffer, 0, downloadCount);
                                                downloadCount = strmDownloadFile.Read(buffer, 0, bufferSize);
                                            }
                                            strmDownloadFile.Close();
                                            fout.Close();
                                            allrow["ImageByteArray"] = Convert.ToBase64String(File.ReadAllBytes("test.jpg"));
                                            File.Delete("test.jpg");
                                        }
                                    }
                                    catch (Exception Ex)
                                    {
                                        MessageConst.m_ExceptionLogger.LogInformation("Contacts : photo addition : " + Ex.Message);
                                        //// Log the stack trace, if there is any exeception.
                                        MessageConst.m_ExceptionLogger.LogInformation("Contacts :  " + Ex.StackTrace);
                                    }
                                    finally
                                    {
                                        if (strmDownloadFile != null)
                                        {
                                            strmDownloadFile.Close();
                                        }
                                        if (fout != null)
                                        {
                                            fout.Close();
                                        }
                                    }

                                    // Relations fill a single type/value pair, so the last
                                    // matching relation wins. Only children accumulate,
                                    // comma-separated: X then Y give X,Y. The tests on Rel are
                                    // case-sensitive.
                                    if (oEntry.ContactEntry.Relations.Count > 0)
                                    {
                                        Hashtable hashTable = new Hashtable();
                                        foreach (Google.GData.Contacts.Relation ro in oEntry.ContactEntry.Relations)
                                        {
                                            try
                                            {
                                                if (ro.Rel.Contains("spouse"))
                                                {
                                                    allrow["RelationType"] = "Spouse";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("assistant"))
                                                {
                                                    allrow["RelationType"] = "assistant";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("manager"))
                                                {
                                                    allrow["RelationType"] = "manager";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("child"))
                                                {
                                                    if (string.IsNullOrEmpty(allrow["Children"].ToString()))
                                                    {
                                                        allrow["Children"] = ro.Value;
                                                    }
                                                    else
                                                    {
                                                        allrow["Children"] = allrow["Children"] + "," + ro.Value;
                                                    }
                                                    hashTable.Add("Children", ro.Value);

                                                }

                                                if (ro.Rel.Contains("referred-by"))
                                                {
                                                    allrow["RelationType"] = "referred-by";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("Mother"))
                                                {
                                                    allrow["RelationType"] = "Mother";
                                                    allrow["RelationWith"] = ro.Value;

                                                }
                                                if (ro.Rel.Contains("Father"))
                                                {
                                                    allrow["RelationType"] = "Father";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("Parent"))
                                                {
                                                    allrow["RelationType"] = "Parent";
                                                    allrow["RelationWith"] = ro.Value;

                                                }

                                                if (ro.Rel.Contains("Brother"))
                                                {
                                                    allrow["RelationType"] = "Brother";
                                                    allrow["RelationWith"] = ro.Value;

                                                }
                                                if (ro.Rel.Contains("friend"))
                                                {
                                                    allrow["RelationType"] = "friend";
                                                    allrow["RelationWith"] = ro.Value;

                                                }
                                            }
                                            catch (Exception Ex)
                                            {
                                                MessageConst.m_ExceptionLogger.LogInformation("Contacts()relations addition : " + Ex.Message);
                                                //// Log the stack trace, if there is any exeception.
                                                MessageConst.m_ExceptionLogger.LogInformation("Contacts : " + Ex.StackTrace);
                                            }

                                        }
                                    }
                                    // The table holds one row at a time. The row is added,
                                    // written, reported and then cleared, so each contact becomes
                                    // its own vCard.
                                    dt.Rows.Add(allrow);
                                    // p_strDestPathWithUser is passed unchanged; WriteContactEntry
                                    // adds the Contacts subfolder itself when not writing to PST.
                                    WriteContactEntry objOnWriteContactEntry = new WriteContactEntry(p_strDestPathWithUser, dt, p_isPST);
                                    this.WriteContactEntry(objOnWriteContactEntry);

                                    DocumentEntryFound(m_objiContactCount, DOWNLOAD_TYPE.CONTACT);

                                    dt.Rows.Clear();
                                    m_ArrContactEntry.Add(oEntry.Id);
                                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Record added in table..");

                                }
                                catch (Exception Ex)
                                {
                                    // Takes back the count added above, so a failed contact does
                                    // not count toward progress or the demo cap. Its ID is not
                                    // recorded, so a later call tries it again.
                                    m_objiContactCount--;
                                    try
                                    {
                                        MessageConst.m_ExceptionLogger.LogInformation(p_strUserName + "=>" + oEntry.Title + "=>" + oEntry.Emails[0].Address + "=>" + Ex.Message);
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageConst.m_ExceptionLogger.LogInformation("Contacts Class -> CreateVCard for loop1() :: " + ex.Message);

                                        //// Log the stack trace, if there is any exeception.
                                        MessageConst.m_ExceptionLogger.LogInformation("Stack Strace :: " + ex.StackTrace);
                                    }
                                    MessageConst.m_ExceptionLogger.LogInformation("Contacts Class -> CreateVCard for loop() :: " + Ex.Message);

                                    //// Log the stack trace, if there is any exeception.
                                    MessageConst.m_ExceptionLogger.LogInformation("Stack Strace :: " + Ex.StackTrace);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Offline at the start of a page: the backup pauses and the method
                        // returns. finally then skips OnAfterDownloadFolder.
                        Constants.IsPause = true;
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_DISCONNECT);
                        }
                        return;
                    }
                    try
                    {
                        if (MailBackup.Common.Constants.IsPause)
                        {
                            break;
                        }
                        // Moves to the next page. If that fetch throws, the error is logged and
                        // the same page is processed again, where already recorded contacts are
                        // skipped.
                        if (ContactsFeed.AtomFeed.NextChunk != null)
                        {
                            currentContactsQuery = new ContactsQuery(ContactsFeed.AtomFeed.NextChunk);
                            ContactsFeed = cr.Get<Contact>(currentContactsQuery);
                        }
                        else
                        {
                            break;
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageConst.m_ExceptionLogger.LogInformation("Contacts Class -> CreateVCard() next feed :: " + ex.Message);

                        //// Log the stack trace, if there is any exeception.
                        MessageConst.m_ExceptionLogger.LogInformation("Stack Strace :: " + ex.StackTrace);
                    }
                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  All data retrived successfuly.");
                    MessageConst.m_ExceptionLogger.LogInformation("Contact log:- ReadingManager-->CreateVCard  Exported to Vcard Successfuly");
                }
                #endregion

            }
            catch (Exception Ex)
            {
                MessageConst.m_ExceptionLogger.LogInformation("Contacts Class -> CreateVCard() :: " + Ex.Message);

                //// Log the stack trace, if there is any exeception.
                MessageConst.m_ExceptionLogger.LogInformation("Stack Strace :: " + Ex.StackTrace);

            }
            finally
            {
                if (OnAfterDownloadFolder != null)
                {
                    if (!Constants.IsPause)
                    {
                        OnAfterDownloadFolder();
                    }
                }
            }
        }

        /// <summary>
        /// Turns each row of the table into vCard 2.1 text and saves it with SaveSingleVCard, one
        /// file per row. Without PST the files go to &lt;destination&gt;\Contacts, which is created
        /// if needed. A property line is written only for a non-empty column, with trailing NUL
        /// characters trimmed. The file is named after the e-mail address if present, else the full
        /// name, else UnknownName. The method returns false only for a null table or an empty path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WriteContactEntry(WriteContactEntry p_objOnWriteContactEntry)
        {
            string p_Data = "";
            string strMultipleSeperator = "";
            int i = 0;
            DataTable p_objDTContact = p_objOnWriteContactEntry.m_ObjDTContact;
            string p_strDestPath = p_objOnWriteContactEntry.m_strDestPath;
            if (!p_objOnWriteContactEntry.m_bIsPST)
            {
                p_strDestPath = p_strDestPath + @"\Contacts";
                if (!Directory.Exists(p_strDestPath))
                {
                    Directory.CreateDirectory(p_strDestPath);
                }
            }
            if (p_objDTContact == null || p_strDestPath == string.Empty)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", "The Destination Path Is Empty");
                return false;
            }
            try
            {
                string strFirstName = string.Empty;
                foreach (System.Data.DataRow dr in p_objDTContact.Rows)
                {
                    if (MailBackup.Common.Constants.IsPause)
                    {
                        break;
                    }
                    strFirstName = "";
                    try
                    {
                        p_Data += "BEGIN:VCARD";
                        p_Data += Environment.NewLine + "VERSION:2.1";
                        if (dr["Last Name"].ToString() != "" || dr["First Name"].ToString() != "" || dr["Middle Name"].ToString() != "")
                        {
                            #region name
                            // N holds Last;First;Middle, plus ;Title when a title exists.
                            strMultipleSeperator = dr["Last Name"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["First Name"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Middle Name"].ToString().TrimEnd(new char[] { '\0' });
                            if (dr["Title"].ToString() != "")
                            {
                                strMultipleSeperator += ";" + dr["Title"].ToString().TrimEnd(new char[] { '\0' });
                            }
                            p_Data += Environment.NewLine + "N;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                            #endregion
                        }
                        if (dr["Name"].ToString() != "")
                        {
                            // The Unicode round trip returns the same text for well-formed
                            // strings, and TrimEnd then drops trailing NUL characters. The full
                            // name also becomes the file name unless an e-mail address replaces it
                            // below.
                            UnicodeEncoding u = new UnicodeEncoding();
                            p_Data += Environment.NewLine + "FN;ENCODING=QUOTED-PRINTABLE:" + (u.GetString(u.GetBytes(dr["Name"].ToString()))).TrimEnd(new char[] { '\0' });
                            strFirstName = (u.GetString(u.GetBytes(dr["Name"].ToString()))).TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Gender"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-WAB-GENDER:" + dr["Gender"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Company"].ToString() != "")
                        {
                            strMultipleSeperator = dr["Company"].ToString().TrimEnd(new char[] { '\0' });
                            if (dr["Department"].ToString() != "")
                            {
                                strMultipleSeperator += ";" + dr["Department"].ToString().TrimEnd(new char[] { '\0' });
                            }
                            p_Data += Environment.NewLine + "ORG;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                        }
                        if (dr["Job Title"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TITLE;ENCODING=QUOTED-PRINTABLE:" + dr["Job Title"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Business Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;WORK;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Business Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Home Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;HOME;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Home Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Home Fax"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;HOME;FAX;ENCODING=QUOTED-PRINTABLE:" + dr["Home Fax"].ToString().TrimEnd(new char[] { '\0' });
                        }

                        if (dr["Mobile Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;CELL;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Mobile Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Business Fax"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;WORK;FAX;ENCODING=QUOTED-PRINTABLE:" + dr["Business Fax"].ToString().TrimEnd(new char[] { '\0' });
                        }

                        if (dr["Pager"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;PAGER;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Pager"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Other Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Other Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Other Fax"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;FAX;ENCODING=QUOTED-PRINTABLE:" + dr["Other Fax"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Assistant Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-TEL;VOICE;ASSISTANT;ENCODING=QUOTED-PRINTABLE:" + dr["Assistant Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Callback Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-TEL;VOICE;CALLBACK;ENCODING=QUOTED-PRINTABLE:" + dr["Callback Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Car Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;CAR;VOICE;ENCODING=QUOTED-PRINTABLE:" + dr["Car Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["ISDN Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;ISDN;ENCODING=QUOTED-PRINTABLE:" + dr["ISDN Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Primary Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "TEL;PREF;ENCODING=QUOTED-PRINTABLE:" + dr["Primary Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Radio Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-TEL;VOICE;RADIO;ENCODING=QUOTED-PRINTABLE:" + dr["Radio Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["TTY_TDD Phone"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-TEL;TTYTDD;ENCODING=QUOTED-PRINTABLE:" + dr["TTY_TDD Phone"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Home POBox"].ToString() != "" || dr["Home Street"].ToString() != "" || dr["Home City"].ToString() != "" || dr["Home Country/Region"].ToString() != "" || dr["Home Postal Code"].ToString() != "")
                        {
                            #region Home address
                            // ADR fields are POBox;;Street;City;State;Postal Code;Country, with
                            // the second field left empty. The line is written when any of POBox,
                            // Street, City, Country or Postal Code is set; State alone does not
                            // trigger it.
                            strMultipleSeperator =
                              dr["Home POBox"].ToString().TrimEnd(new char[] { '\0' }) + ";;" + dr["Home Street"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                              dr["Home City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Home State"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                              dr["Home Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Home Country/Region"].ToString().TrimEnd(new char[] { '\0' });
                            p_Data += Environment.NewLine + "ADR;HOME;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                            #endregion

                        }
                        // Business addresses test State but not Country, so a business address
                        // with only a country gets no ADR line.
                        if (dr["Business POBox"].ToString() != "" || dr["Business Street"].ToString() != "" || dr["Business City"].ToString() != "" || dr["Business State"].ToString() != "" || dr["Business Postal Code"].ToString() != "")
                        {
                            try
                            {
                                #region Business address
                                strMultipleSeperator =
                                  dr["Business POBox"].ToString().TrimEnd(new char[] { '\0' }) + ";;" + dr["Business Street"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                                  dr["Business City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Business State"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                                  dr["Business Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Business Country/Region"].ToString().TrimEnd(new char[] { '\0' });
                                p_Data += Environment.NewLine + "ADR;WORK;PREF;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                                #endregion
                            }
                            catch (Exception ex)
                            { }
                        }
                        // Other addresses are written as ADR;POSTAL and test the same fields as
                        // home addresses.
                        if (dr["Other POBox"].ToString() != "" || dr["Other Street"].ToString() != "" || dr["Other City"].ToString() != "" || dr["Other Country/Region"].ToString() != "" || dr["Other Postal Code"].ToString() != "")
                        {
                            #region Other address
                            strMultipleSeperator =
                              dr["Other POBox"].ToString().TrimEnd(new char[] { '\0' }) + ";;" + dr["Other Street"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                              dr["Other City"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Other State"].ToString().TrimEnd(new char[] { '\0' }) + ";" +
                              dr["Other Postal Code"].ToString().TrimEnd(new char[] { '\0' }) + ";" + dr["Other Country/Region"].ToString().TrimEnd(new char[] { '\0' });
                            p_Data += Environment.NewLine + "ADR;POSTAL;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                            #endregion
                        }
                        if (dr["Personal Web Page"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "URL;HOME;ENCODING=QUOTED-PRINTABLE:" + dr["Personal Web Page"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Business Web Page"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "URL;WORK;ENCODING=QUOTED-PRINTABLE:" + dr["Business Web Page"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["E-mail Address"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE:" + dr["E-mail Address"].ToString().TrimEnd(new char[] { '\0' });
                            // The e-mail address replaces the full name as the base of the file
                            // name.
                            strFirstName = dr["E-mail Address"].ToString();
                        }
                        if (dr["Alternate Emails"].ToString() != "")
                        {
                            string strAlternateEmails = dr["Alternate Emails"].ToString().TrimEnd(new char[] { '\0' });
                            string[] arrAlternateEmails = strAlternateEmails.Split(';');
                            for (int count = 0; count < arrAlternateEmails.Length; count++)
                            {
                                // Alternate addresses equal to the primary are left out again
                                // here.
                                if (arrAlternateEmails[count] != dr["E-mail Address"].ToString())
                                {
                                    p_Data += Environment.NewLine + "EMAIL;INTERNET;ENCODING=QUOTED-PRINTABLE:" + arrAlternateEmails[count].TrimEnd(new char[] { '\0' });
                                }
                            }
                        }
                        if (dr["IM Address"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-IMADDRESS:" + dr["IM Address"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["RelationType"].ToString() != "")
                        {
                            strMultipleSeperator = dr["RelationType"].ToString().TrimEnd(new char[] { '\0' });
                            string strRelationValue = dr["RelationWith"].ToString().TrimEnd(new char[] { '\0' });
                            // The relation type becomes the property name: Spouse with value V
                            // gives X-MS-Spouse:V.
                            p_Data += Environment.NewLine + "X-MS-" + strMultipleSeperator + ":" + strRelationValue;
                        }
                        if (dr["Children"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "X-MS-CHILDREN:" + dr["Children"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        if (dr["Birthday"].ToString() != "")
                        {
                            try
                            {
                                // Convert.ToDateTime parses the stored text with the current
                                // culture, and a value it cannot read skips the BDAY line. Month
                                // and day are zero-padded, so month 3 and day 7 give yyyy-03-07.
                                DateTime BD = Convert.ToDateTime(dr["Birthday"]);
                                p_Data += Environment.NewLine + "BDAY:" + BD.Year + "-" + (BD.Month.ToString().Length == 2 ? BD.Month + "" : "0" + BD.Month) + "-" + (BD.Day.ToString().Length == 2 ? BD.Day + "" : "0" + BD.Day);
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", "--->Unable To Load The DLL\n");
                            }

                        }
                        if (dr["Anniversary"].ToString() != "")
                        {
                            try
                            {
                                DateTime BD = Convert.ToDateTime(dr["Anniversary"]);
                                p_Data += Environment.NewLine + "X-MS-ANNIVERSARY:" + BD.Year + "-" + (BD.Month.ToString().Length == 2 ? BD.Month + "" : "0" + BD.Month) + "-" + (BD.Day.ToString().Length == 2 ? BD.Day + "" : "0" + BD.Day);
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", "--->Unable To Load The DLL\n");
                            }

                        }
                        if (dr["Notes"].ToString() != "")
                        {
                            strMultipleSeperator = dr["Notes"].ToString().TrimEnd(new char[] { '\0' });
                            // Both CRLF and bare LF become spaces, so the note stays on one vCard
                            // line.
                            strMultipleSeperator = strMultipleSeperator.Replace(Environment.NewLine, " ");
                            strMultipleSeperator = strMultipleSeperator.Replace("\n", " ");
                            p_Data += Environment.NewLine + "NOTE;ENCODING=QUOTED-PRINTABLE:" + strMultipleSeperator;
                        }
                        if (dr["Nickname"].ToString() != "")
                        {
                            p_Data += Environment.NewLine + "NICKNAME;ENCODING=QUOTED-PRINTABLE:" + dr["Nickname"].ToString().TrimEnd(new char[] { '\0' });
                        }
                        i++;
                        int iPercentage = ((i * 100) / p_objDTContact.Rows.Count);

                        p_Data += Environment.NewLine + "END:VCARD";
                        p_Data += Environment.NewLine;
                    }
                    catch (Exception ex)
                    {
                        // After an exception, the text built so far is still saved below, without
                        // the END:VCARD line.
                        try
                        {
                            if (dr["Name"] != null)
                            {
                                dr["Name"].ToString();
                            }
                            if (dr["E-mail Address"] != null)
                            {
                                dr["E-mail Address"].ToString();
                            }
                        }
                        catch (Exception exp)
                        {
                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", exp);
                        }
                    }
                    // Rows with neither a name nor an e-mail address are saved as UnknownName.vcf,
                    // with a suffix if that file exists.
                    if (string.IsNullOrEmpty(strFirstName))
                    {
                        strFirstName = "UnknownName";
                    }
                    SaveSingleVCard(p_strDestPath, p_Data, strFirstName, p_objOnWriteContactEntry.m_bIsPST);

                    if (p_objOnWriteContactEntry.m_bIsPST)
                    {
                        try
                        {
                            if (File.Exists(p_strDestPath))
                            {
                                File.Delete(p_strDestPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", ex);
                        }
                    }
                    // Reset so the next row starts a new card.
                    p_Data = "";
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteContactEntry()", ex);
            }

            return true;
        }

        /// <summary>
        /// Makes p_strOldFilePath name a file that does not exist yet. It appends CurrentUserID
        /// before the extension, increments the counter and recurses until the name is free.
        /// Suffixes stack: with Card.vcf and Card0.vcf taken and the counter at 0, Card.vcf becomes
        /// Card0.vcf and then Card01.vcf. Directories are not checked. Returns false if a path
        /// operation throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreateNewPathForFileAlreadyExistFile(ref string p_strOldFilePath)
        {
            string p_tmpPath = Path.GetDirectoryName(p_strOldFilePath);
            string p_tmpFileName = Path.GetFileName(p_strOldFilePath);
            string p_FileNameWithoutExt;
            try
            {
                if (!File.Exists(p_strOldFilePath))
                {
                    return true;
                }
                else
                {
                    p_FileNameWithoutExt = Path.GetFileNameWithoutExtension(p_tmpFileName);
                    string p_FileExt = Path.GetExtension(p_tmpFileName);
                    p_FileNameWithoutExt = p_FileNameWithoutExt + CurrentUserID++ + p_FileExt;
                    p_tmpPath = p_tmpPath + @"\" + p_FileNameWithoutExt;
                    p_strOldFilePath = p_tmpPath;

                    if (!File.Exists(p_strOldFilePath))
                    {
                        return true;
                    }
                    else
                    {
                        return CreateNewPathForFileAlreadyExistFile(ref p_strOldFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Writes one vCard to &lt;p_strDestination&gt;\&lt;name&gt;.vcf. Invalid characters in the
        /// name are replaced with '_', and a name longer than 240 characters is cut to its first 10
        /// characters plus Trimmed_File. For PST output, the Contacts folder is created on first
        /// use, the file is passed to OnUpdatePstItems and then deleted. The handler's result is
        /// returned, or false if there is no handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveSingleVCard(string p_strDestination, string p_data, string p_Email, bool p_bIsPST)
        {
            ContactItem objContact = new ContactItem();
            try
            {
                foreach (char ch in Path.GetInvalidFileNameChars())
                {
                    p_Email = p_Email.Replace(ch, '_');
                }
                if (p_Email.Length > 240)
                {
                    p_Email = p_Email.Substring(0, 10) + "Trimmed_File";
                }
                p_strDestination = p_strDestination + @"\" + p_Email + ".vcf";

                // If no free name could be found, the existing file at the computed path is
                // deleted and replaced.
                if (!CreateNewPathForFileAlreadyExistFile(ref p_strDestination))
                {
                    if (File.Exists(p_strDestination))
                    {
                        File.Delete(p_strDestination);
                    }
                }
                FileStream oReadFileStream = System.IO.File.Create(p_strDestination);
                // A byte array is written as-is, so the writer's ASCII setting does not change the
                // output. The bytes come from Encoding.Default, which depends on the runtime and
                // system settings.
                BinaryWriter oWriter = new BinaryWriter(oReadFileStream, System.Text.Encoding.ASCII);
                oWriter.Write(System.Text.Encoding.Default.GetBytes(p_data));
                oWriter.Close();
                oReadFileStream.Close();
                #region PST Mail Writing into PST

                if (p_bIsPST)
                {
                    bool bMoveMails2PST = false;
                    if (m_ContactFolder == null)
                    {
                        MessageConst.m_ExceptionLogger.LogInformation("ADD Contacts");
                        Folder objCureentFolder = null;
                        // The new folder's parent and mailbox ID come from the first selected
                        // folder; with none selected, both stay null.
                        if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders.Count > 0)
                        {
                            objCureentFolder = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders[0];
                        }
                        m_ContactFolder = new Folder();
                        m_ContactFolder.m_FolderType = FolderType.CONTACTS;
                        m_ContactFolder.m_folderPath = "Contacts";
                        m_ContactFolder.m_strFolderName = "Contacts";
                        m_ContactFolder.m_objFolderID = new FolderID();
                        m_ContactFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();

                        m_ContactFolder.m_strMailboxName = "Contacts";
                        m_ContactFolder.m_objFolderID.m_objMailboxId = objCureentFolder?.m_objFolderID.m_objMailboxId;

                        m_ContactFolder.m_parentFolderID = objCureentFolder?.m_objFolderID.m_strFolderID;


                        if (OnUpdatePstFolders != null)
                        {
                            OnUpdatePstFolders(m_ContactFolder); //inserting folder id and folder name
                        }
                    }
                    if (File.Exists(p_strDestination))
                    {
                        objContact.VCardPath = p_strDestination;
                        objContact.m_objIPMClassType = IPMClassType.CONTACT;
                        CreateParams oCreateParam = new CreateParams();
                        oCreateParam.DestinationFileNameWithoutExtension = p_strDestination;
                        oCreateParam.objGenericMsgItem = objContact;
                        if (OnUpdatePstItems != null)
                        {
                            bMoveMails2PST = OnUpdatePstItems(oCreateParam, m_ContactFolder);
                        }
                        // The temporary .vcf is removed whether or not the handler accepted it.
                        if (File.Exists(p_strDestination))
                        {
                            try
                            {
                                System.IO.File.Delete(p_strDestination);
                            }
                            catch
                            { }
                        }
                        return bMoveMails2PST;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "SaveSingleVCard", ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reports a contact count to OnOtherItemFound with the CONTACT type and logs any
        /// subscriber exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ContactFound(int iCount)
        {
            try
            {
                if (OnOtherItemFound != null)
                {
                    OnOtherItemFound(iCount, DOWNLOAD_TYPE.CONTACT);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ContactFound", ex);
            }
        }

        /// <summary>
        /// to get Date String in specific format.
        /// </summary>
        /// <param name="date"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getDateString(DateTime date)
        {
            // Joins day, month and year with hyphens, with the day unpadded and the month name
            // taken from getMonthValue; GetFolderItems uses it for the mail date filter.
            string p_strDate = null;
            try
            {
                p_strDate = date.Day.ToString() + "-";
                p_strDate = p_strDate + getMonthValue(date.Month) + "-";
                p_strDate = p_strDate + date.Year.ToString();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getDateString", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getDateString", ex.StackTrace);
            }
            return p_strDate;
        }

        /// <summary>
        /// To download google calendar item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateICSFile(string p_strUserName, string p_strPassword, string p_strDestPathWithUser, bool p_IsPST)
        {
            // Exports each of the account's calendars to its own .ics file, or to the PST
            // handlers. It lists all calendars and, for each new one past the resume marker, reads
            // every page of events. Each event is converted into a DDay.iCal event with its times,
            // recurrence, privacy, reminders, participants and location, and the calendar is
            // written with WriteCalenderEntry. A written calendar updates LastCalendarID at once
            // and is recorded and reported; a failed write takes back its count. Failed
            // connectivity checks pause the backup and end the method.
            string strMethodName = "CreateICSFile";
            string strDestPath = p_strDestPathWithUser;
            strDestPath = System.IO.Path.Combine(strDestPath, "Calendars");

            if (OnCurrentFolder != null)
            {
                OnCurrentFolder(MailBackup.Common.Constants.CalendarFolderName);
            }
            try
            {
                CalendarService calendarService = new CalendarService("exampleCo-exampleApp-1");
                if (calendarService == null)
                {
                    MessageConst.m_ExceptionLogger.LogInformation(p_strUserName + "=> Calendar Service object could not be retrieved");
                }
                calendarService.setUserCredentials(p_strUserName, p_strPassword);
                CalendarQuery calendarQuery = new CalendarQuery();
                // The all-calendars feed lists calendars only; events are read per calendar
                // further down.
                calendarQuery.Uri = new Uri("https://www.google.com/calendar/feeds/default/allcalendars/full");
                CalendarFeed resultFeed = null;
                try
                {
                    resultFeed = calendarService.Query(calendarQuery);
                }
                catch
                {
                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, "resultFeed null", null);
                }
                // One more query runs after a positive probe, without a catch of its own; if it
                // fails, the outer catch ends the method.
                if (resultFeed == null)
                {
                    if (!CheckForInternetConnection())
                    {
                        MailBackup.Common.Constants.IsPause = true;
                        if (OnStatus != null)
                        {
                            OnStatus(Common.DOWNLOAD_DISCONNECT);
                            return;
                        }
                    }
                    else
                    {
                        resultFeed = calendarService.Query(calendarQuery);
                    }
                }

                bool isExist = false;
                // Resume marker, as for contacts: calendars up to and including LastCalendarID are
                // skipped.
                if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID))
                {
                    isExist = true;
                }
                foreach (Google.GData.Calendar.CalendarEntry calendar in resultFeed.Entries)
                {
                    if (MailBackup.Common.Constants.IsPause)
                    {
                        break;
                    }
                    if (!m_ArrCalenderEntry.Contains(calendar.Id.AbsoluteUri))
                    {

                        if (!string.IsNullOrEmpty(m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID))
                        {
                            if (isExist && m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID == calendar.Id.AbsoluteUri)
                            {
                                isExist = false;
                                continue;
                            }
                        }
                        if (isExist)
                        {
                            continue;
                        }
                        // Counted before the work. The demo test stops at the 26th new calendar,
                        // so 25 are exported.
                        m_objiCalCount++;
                        try
                        {
                            DDay.iCal.iCalendar objCal = new DDay.iCal.iCalendar();

                            if (MailBackup.Common.Constants.IsDemoVersion && m_objiCalCount > 25)
                            {
                                break;
                            }
                            EventQuery eventQuery = new EventQuery();
                            // The events URL uses the last segment of the calendar's ID URI: an ID
                            // ending in /abc gives feeds/abc/private/full.
                            eventQuery.Uri = new Uri("https://www.google.com/calendar/feeds/" + calendar.Id.Uri.Content.Substring(calendar.Id.Uri.Content.LastIndexOf("/") + 1) + "/private/full");
                            EventFeed eventFeed = null;
                            try
                            {
                                eventFeed = calendarService.Query(eventQuery);
                            }
                            catch
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, "eventFeed null", null);
                            }
                            try
                            {
                                // One retry after a failed event query. If the probe says offline,
                                // the whole method returns with IsPause set, so later calendars
                                // wait for a resume.
                                if (eventFeed == null)
                                {
                                    if (!CheckForInternetConnection())
                                    {
                                        MailBackup.Common.Constants.IsPause = true;
                                        if (OnStatus != null)
                                        {
                                            OnStatus(Common.DOWNLOAD_DISCONNECT);
                                        }
                                        return;
                                    }
                                    eventFeed = calendarService.Query(eventQuery);

                                }
                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
                            }
                            // Reads every page of events into objCal; the loop ends when a page
                            // has no NextChunk.
                            while (eventFeed != null)
                            {
                                foreach (EventEntry eventEntry in eventFeed.Entries)
                                {
                                    try
                                    {
                                        DDay.iCal.Event objEvent = objCal.Create<DDay.iCal.Event>();
                                        // The first time slot gives the start and end; a recurring
                                        // event may replace them from its recurrence text below.
                                        if (eventEntry.Times.Count > 0)
                                        {
                                            objEvent.Start = new DDay.iCal.iCalDateTime(eventEntry.Times[0].StartTime);
                                            objEvent.End = new DDay.iCal.iCalDateTime(eventEntry.Times[0].EndTime);
                                            if (eventEntry.Times[0].AllDay)
                                            {
                                                objEvent.IsAllDay = true;
                                            }
                                        }
                                        // The recurrence arrives as text lines, which also supply
                                        // the start, end and time zone below. A failure while
                                        // building the rule drops only the rule, not the event.
                                        if (eventEntry.Recurrence != null && !string.IsNullOrEmpty(eventEntry.Recurrence.Value))
                                        {
                                            //event has recurrance.
                                            string strRecurrence = eventEntry.Recurrence.Value;
                                            try
                                            {
                                                DDay.iCal.RecurrencePattern rp = new DDay.iCal.RecurrencePattern(eventEntry.Recurrence.Value);
                                                // If the text names UNTIL but the parsed rule lost
                                                // it, UNTIL is read by hand from the 15 characters
                                                // yyyyMMddTHHmmss. The year is at offset 0, month at
                                                // 4, day at 6, hour at 9, minute at 11 and second at
                                                // 13.
                                                if (strRecurrence.Contains("UNTIL") && !rp.ToString().Contains("UNTIL"))
                                                {
                                                    string strUntil = strRecurrence.Substring(strRecurrence.IndexOf("UNTIL=") + 6, 15);
                                                    int Year = Convert.ToInt32(strUntil.Substring(0, 4));
                                                    int mon = Convert.ToInt32(strUntil.Substring(4, 2));
                                                    int day = Convert.ToInt32(strUntil.Substring(6, 2));
                                                    int hour = Convert.ToInt32(strUntil.Substring(9, 2));
                                                    int min = Convert.ToInt32(strUntil.Substring(11, 2));
                                                    int sec = Convert.ToInt32(strUntil.Substring(13, 2));
                                                    DateTime dt = new DateTime(Year, mon, day, hour, min, sec);
                                                    rp.Until = dt;
                                                }
                                                objEvent.RecurrenceRules.Add(rp);
                                            }
                                            catch
                                            {

                                            }
                                            string strRecurrenceText = eventEntry.Recurrence.Value;
                                            string tzid = "";
                                            if (strRecurrenceText.Contains("TZID"))
                                            {

                                                // TZID is the text after "TZID:" up to the next
                                                // CRLF.
                                                tzid = strRecurrenceText.Substring(strRecurrenceText.IndexOf("TZID:") + 5);
                                                tzid = tzid.Substring(0, tzid.IndexOf("\r\n"));
                                            }
                                            // DTSTART is taken as the value of the first line, the
                                            // text after its first colon, so lines must end in
                                            // CRLF. A value containing T is a date-time; otherwise
                                            // yyyyMMdd gives a date.
                                            string dtstart = strRecurrenceText.Substring(strRecurrenceText.IndexOf(":") + 1, strRecurrenceText.IndexOf("\r\n") - (strRecurrenceText.IndexOf(":") + 1));
                                            if (dtstart.Contains("T"))
                                            {
                                                objEvent.Start = new DDay.iCal.iCalDateTime(dtstart);
                                            }
                                            else
                                            {
                                                objEvent.Start = new DDay.iCal.iCalDateTime(Convert.ToInt32(dtstart.Substring(0, 4)), Convert.ToInt32(dtstart.Substring(4, 2)), Convert.ToInt32(dtstart.Substring(6, 2)));

                                            }
                                            // DTEND is read the same way from its own line; text
                                            // with no DTEND throws, and the event's catch logs it.
                                            int indexOfEnd = strRecurrenceText.IndexOf("DTEND");
                                            strRecurrenceText = strRecurrenceText.Substring(indexOfEnd);
                                            string dtend = strRecurrenceText.Substring(strRecurrenceText.IndexOf(":") + 1, strRecurrenceText.IndexOf("\r\n") - (strRecurrenceText.IndexOf(":") + 1));
                                            if (dtend.Contains("T"))
                                            {
                                                objEvent.End = new DDay.iCal.iCalDateTime(dtend);

                                            }
                                            else
                                            {
                                                objEvent.End = new DDay.iCal.iCalDateTime(Convert.ToInt32(dtend.Substring(0, 4)), Convert.ToInt32(dtend.Substring(4, 2)), Convert.ToInt32(dtend.Substring(6, 2)));
                                            }
                                            // Two date-only values make an all-day event;
                                            // otherwise the time zone, if one was found, is put on
                                            // both start and end.
                                            if (!dtstart.Contains("T") && !dtend.Contains("T"))
                                            {
                                                objEvent.IsAllDay = true;
                                            }
                                            else
                                            {
                                                if (tzid != "")
                                                {
                                                    objEvent.Start.TZID = tzid;
                                                    objEvent.End.TZID = tzid;
                                                }
                                            }


                                        }
                                        // Private visibility maps to CLASS PRIVATE; other
                                        // visibilities leave the class unset.
                                        if (eventEntry.EventVisibility.Value.Contains("private"))
                                        {
                                            objEvent.Class = "PRIVATE";
                                        }
                                        foreach (Google.GData.Extensions.Reminder eventReminder in eventEntry.Reminders)
                                        {
                                            try
                                            {
                                                DDay.iCal.Alarm alarm = new DDay.iCal.Alarm();
                                                // Email reminders become Display alarms and SMS
                                                // reminders become Email alarms; other methods leave
                                                // the action unset. The trigger is the first
                                                // non-zero of minutes, hours and days, as a negative
                                                // offset, so 10 minutes gives 10 minutes before the
                                                // start. If all three are zero, no trigger is set.
                                                if (eventReminder.Method == Google.GData.Extensions.Reminder.ReminderMethod.email)
                                                {
                                                    alarm.Action = DDay.iCal.AlarmAction.Display;

                                                }
                                                else if (eventReminder.Method == Google.GData.Extensions.Reminder.ReminderMethod.sms)
                                                {
                                                    alarm.Action = DDay.iCal.AlarmAction.Email;
                                                }
                                                if (eventReminder.Minutes != 0)
                                                {
                                                    alarm.Trigger = new DDay.iCal.Trigger(TimeSpan.FromMinutes(-eventReminder.Minutes));
                                                }
                                                else if (eventReminder.Hours != 0)
                                                {
                                                    alarm.Trigger = new DDay.iCal.Trigger(TimeSpan.FromHours(-eventReminder.Hours));
                                                }
                                                else if (eventReminder.Days != 0)
                                                {
                                                    alarm.Trigger = new DDay.iCal.Trigger(TimeSpan.FromDays(-eventReminder.Days));
                                                }
                                                objEvent.Alarms.Add(alarm);
                                            }
                                            catch (Exception Ex)
                                            {
                                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, Ex);
                                            }
                                        }
                                        if (eventEntry.Participants.Count > 0)
                                        {
                                            foreach (Google.GData.Extensions.Who who in eventEntry.Participants)
                                            {
                                                try
                                                {
                                                    // An organizer becomes the event organizer, with its
                                                    // address as both name and sent-by; each attendee is
                                                    // added by a mailto URI.
                                                    if (who.Rel.Contains("organizer"))
                                                    {
                                                        DDay.iCal.Organizer organiser = new DDay.iCal.Organizer("MailTo:" + who.Email);
                                                        organiser.CommonName = who.Email;
                                                        organiser.SentBy = new Uri("MailTo:" + who.Email);
                                                        objEvent.Organizer = organiser;
                                                    }
                                                    if (who.Rel.Contains("attendee"))
                                                    {
                                                        objEvent.Attendees.Add(new DDay.iCal.Attendee(new Uri("mailto:" + who.Email)));
                                                    }
                                                }
                                                catch (Exception Ex)
                                                {
                                                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, Ex);
                                                }

                                            }
                                        }
                                        // Summary and description come from the title and the
                                        // content. Only the first location is kept, and a null
                                        // location becomes an empty string.
                                        objEvent.Summary = eventEntry.Title.Text;
                                        objEvent.Description = eventEntry.Content.Content;
                                        if (eventEntry.Locations.Count > 0)
                                        {
                                            objEvent.Location = eventEntry.Locations[0].ValueString;
                                            if (objEvent.Location == null)
                                            {
                                                objEvent.Location = "";
                                            }
                                        }
                                    }
                                    catch (Exception Ex)
                                    {
                                        try
                                        {
                                            MessageConst.m_ExceptionLogger.LogInformation(p_strUserName + "=>" + calendar.Title.Text + "=>" + eventEntry.Title.Text + "=>" + Ex.Message);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
                                        }
                                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, "Calendar Class -> CreateICSFile for loop of events() :: " + Ex.Message);

                                        //// Log the stack trace, if there is any exeception.
                                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, "Stack Strace :: " + Ex.StackTrace);
                                    }
                                }
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, "  All entry Downloaded.");
                                try
                                {
                                    if (eventFeed.NextChunk != null)
                                    {
                                        eventQuery = new EventQuery(eventFeed.NextChunk);
                                        eventFeed = calendarService.Query(eventQuery);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
                                }
                            }

                            try
                            {
                                String title = calendar.Title.Text.ToString();
                                title = RemoveInvalidChar(title);
                                WriteCalendarEntry objOnWriteCalendarEntry = new WriteCalendarEntry(title, strDestPath, objCal, p_IsPST);
                                bool bResult = WriteCalenderEntry(objOnWriteCalendarEntry);
                                if (bResult)
                                {
                                    // WriteCalenderEntry updated m_strFileName to the name
                                    // actually used, so this existence check finds the file,
                                    // except when the long-name fallback was taken on the first
                                    // try.
                                    if (File.Exists(objOnWriteCalendarEntry.m_strDestinationPath + "\\" + objOnWriteCalendarEntry.m_strFileName + ".ics"))
                                    {
                                        DocumentEntryFound(m_objiCalCount, DOWNLOAD_TYPE.CALENDER);
                                        // Unlike for contacts and documents, the calendar marker
                                        // advances as each calendar is written, not only in
                                        // getSerializePath.
                                        m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID = calendar.Id.AbsoluteUri;
                                        m_ArrCalenderEntry.Add(calendar.Id.AbsoluteUri);
                                    }
                                    // PST output keeps no files: the .ics is deleted, and then the
                                    // whole Calendars folder is deleted recursively.
                                    if (p_IsPST)
                                    {
                                        File.Delete(objOnWriteCalendarEntry.m_strDestinationPath + "\\" + objOnWriteCalendarEntry.m_strFileName + ".ics");
                                        try
                                        {
                                            if (Directory.Exists(objOnWriteCalendarEntry.m_strDestinationPath))
                                            {
                                                Directory.Delete(objOnWriteCalendarEntry.m_strDestinationPath, true);
                                            }
                                        }
                                        catch
                                        { }
                                    }
                                }
                                else
                                {
                                    // A failed write takes back the count, so the calendar does
                                    // not count toward progress or the demo cap.
                                    m_objiCalCount--;
                                }

                            }
                            catch (Exception ex)
                            {
                                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
                        }

                    }
                }
            }

            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex);
            }
            finally
            {
                if (OnAfterDownloadFolder != null)
                {
                    if (!Constants.IsPause)
                    {
                        OnAfterDownloadFolder();
                    }
                }
            }
        }
        /// <summary>
        /// To write Calendar Entry.
        /// </summary>
        /// <param name="p_objWriteCalenderEntry"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool WriteCalenderEntry(WriteCalendarEntry p_objWriteCalenderEntry)
        {
            // Serializes one calendar to <destination>\<name>.ics. For PST output it also splits
            // the file into one file per event and hands each to OnUpdatePstItems. It returns
            // false at once when paused or when serialization fails; for PST the result is that of
            // the last handler call. The chosen file name is written back to m_strFileName for the
            // caller.
            bool p_bResult = false;

            string p_strFileName = string.Empty;
            string p_strDestinationPath = string.Empty;
            DDay.iCal.iCalendar p_objCalenderEntry = null;
            string destIcsPath = string.Empty;
            int k = 0;
            AppointmentItem oAptmntItem = null;
            try
            {
                if (MailBackup.Common.Constants.IsPause)
                {
                    return p_bResult;
                }
                oAptmntItem = new AppointmentItem();
                p_strFileName = p_objWriteCalenderEntry.m_strFileName;
                p_strDestinationPath = p_objWriteCalenderEntry.m_strDestinationPath;
                p_objCalenderEntry = p_objWriteCalenderEntry.m_objCalenderEntry;
                if (!Directory.Exists(p_strDestinationPath))
                {
                    Directory.CreateDirectory(p_strDestinationPath);
                }
                DDay.iCal.Serialization.iCalendar.iCalendarSerializer objSerializer = new DDay.iCal.Serialization.iCalendar.iCalendarSerializer();
                string strFileName = RemoveInvalidChar(p_strFileName);
                p_objWriteCalenderEntry.m_strFileName = strFileName;

                string strDestPath = p_strDestinationPath;
                // Names that are empty or 230 characters or longer, and full paths over 244
                // characters, fall back to cal_Big_path.ics.
                if (!string.IsNullOrEmpty(strFileName) && strFileName.Length < 230)
                {
                    strFileName = strDestPath + "\\" + strFileName + ".ics";
                }
                else
                {
                    strFileName = strDestPath + "\\" + "cal_Big_path.ics";
                }
                if (strFileName.Length > 244)
                {
                    strFileName = strDestPath + "\\" + "cal_Big_path.ics";
                }
                // On a clash, _k is appended to the previous name, so suffixes build up: if
                // Work.ics is taken the result is Work_0.ics, and if that is taken too,
                // Work_0_1.ics. The fallback name becomes cal_Big_path_1.ics, cal_Big_path_2.ics
                // and so on.
                while (File.Exists(strFileName))
                {
                    p_strFileName += "_" + k++;
                    strFileName = p_strFileName;
                    p_objWriteCalenderEntry.m_strFileName = strFileName;

                    strDestPath = p_strDestinationPath;
                    if (!string.IsNullOrEmpty(strFileName) && strFileName.Length < 230)
                    {
                        strFileName = strDestPath + "\\" + strFileName + ".ics";
                    }
                    else
                    {
                        strFileName = strDestPath + "\\" + "cal_Big_path_" + k + ".ics";
                    }
                    if (strFileName.Length > 244)
                    {
                        strFileName = strDestPath + "\\" + "cal_Big_path_" + k + ".ics";
                    }
                }
                try
                {
                    objSerializer.Serialize(p_objCalenderEntry, strFileName);
                    p_bResult = true;
                }
                catch
                {
                    p_bResult = false;
                }
                if (p_objWriteCalenderEntry.m_IsPst)
                {
                    // The Calendar PST folder is made once per instance, under the first selected
                    // folder when one exists, and announced to OnUpdatePstFolders.
                    if (m_CalendarFolder == null)
                    {
                        Folder objCureentFolder = null;
                        if (m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders.Count > 0)
                        {
                            objCureentFolder = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_LstSelectedFolders[0];
                        }


                        m_CalendarFolder = new Folder();
                        m_CalendarFolder.m_FolderType = FolderType.CALENDAR;
                        m_CalendarFolder.m_folderPath = "Calendar";
                        m_CalendarFolder.m_strFolderName = "Calendar";
                        m_CalendarFolder.m_objFolderID = new FolderID();
                        m_CalendarFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();

                        m_CalendarFolder.m_strMailboxName = "Calendar";
                        m_CalendarFolder.m_objFolderID.m_objMailboxId = objCureentFolder?.m_objFolderID.m_objMailboxId;

                        m_CalendarFolder.m_parentFolderID = objCureentFolder?.m_objFolderID.m_strFolderID;


                        if (OnUpdatePstFolders != null)
                        {
                            OnUpdatePstFolders(m_CalendarFolder); //inserting folder id and folder name
                        }
                    }
                    // A temporary folder named after the calendar holds the per-event files; it is
                    // deleted recursively afterwards.
                    destIcsPath = p_strDestinationPath + @"\" + p_strFileName;
                    Directory.CreateDirectory(destIcsPath);

                    ArrayList arItems = readICS(strFileName, destIcsPath);
                    // The same AppointmentItem is reused for every event file, with only ICSPath
                    // changed, and each accepted file is deleted at once.
                    foreach (string EachFile in arItems)
                    {
                        if (File.Exists(EachFile))
                        {

                            oAptmntItem.ICSPath = EachFile;
                            oAptmntItem.m_objIPMClassType = IPMClassType.APPOINTMENT;
                            CreateParams oCreateParam = new CreateParams();
                            oCreateParam.DestinationFileNameWithoutExtension = strFileName;
                            oCreateParam.objGenericMsgItem = oAptmntItem;
                            if (OnUpdatePstItems != null)
                            {
                                p_bResult = OnUpdatePstItems(oCreateParam, m_CalendarFolder);
                            }
                            if (p_bResult)
                            {
                                try
                                {
                                    System.IO.File.Delete(EachFile);
                                }
                                catch { }
                            }


                        }
                    }
                    try
                    {
                        Directory.Delete(destIcsPath, true);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "WriteCalenderEntry", ex.Message + ex.StackTrace + "\n");
            }
            finally
            {
                p_strFileName = null;
                p_strDestinationPath = null;
                p_objCalenderEntry = null;
            }

            return p_bResult;
        }

        /// <summary>
        /// Splits a serialized calendar into files 1.ics, 2.ics and so on in f_DestPath, one event
        /// each, and returns their paths. The first file copies everything up to the first
        /// END:VEVENT, including the header and any time zone block. Each later file gets a fresh
        /// VCALENDAR header and the lines of one event. For three events it returns 1.ics to 3.ics.
        /// A final writer opened at END:VCALENDAR leaves an empty, unlisted 4.ics, which is removed
        /// when the folder is deleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList readICS(string p_Path, string f_DestPath)
        {
            int fileNumber = 1;
            ArrayList p_arrItems = new ArrayList();
            System.IO.StreamReader sReader = null;
            System.IO.StreamWriter swriterTemp = null;
            string str = string.Empty;
            string tempLine = string.Empty;
            string strPath = string.Empty;
            try
            {

                strPath = f_DestPath + "\\" + fileNumber + ".ics";

                sReader = new System.IO.StreamReader(p_Path);
                swriterTemp = new StreamWriter(strPath);
                tempLine += sReader.ReadLine();
                // A calendar with no events reaches the end of the stream, the loop test then
                // throws on the null line, and the outer catch leaves an empty list.
                while (!tempLine.Equals("END:VEVENT"))
                {
                    try
                    {
                        str = str + tempLine + Environment.NewLine;
                        tempLine = sReader.ReadLine();
                    }
                    catch (Exception Ex)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "readICSreading ics file", Ex);
                        break;
                    }

                }
                str = str + "END:VEVENT" + Environment.NewLine;
                str = str + "END:VCALENDAR" + Environment.NewLine;
                swriterTemp.WriteLine(str);
                swriterTemp.Flush();
                swriterTemp.Close();
                str = string.Empty;
                string strFilePath = fileNumber + ".ics";
                p_arrItems.Add(strPath);
                fileNumber++;
                while (!sReader.EndOfStream)
                {
                    try
                    {
                        str = string.Empty;
                        strPath = string.Empty;
                        strPath = f_DestPath + "\\" + fileNumber + ".ics";
                        swriterTemp = new StreamWriter(strPath);
                        tempLine = string.Empty;
                        str = str + "BEGIN:VCALENDAR" + Environment.NewLine;
                        str = str + "VERSION:2.0" + Environment.NewLine;
                        str = str + "PRODID:-//ddaysoftware.com//NONSGML DDay.iCal 1.0//EN)" + Environment.NewLine;
                        tempLine += sReader.ReadLine();
                        // END:VCALENDAR directly after an event ends the split.
                        if (tempLine.Equals("END:VCALENDAR"))
                            break;
                        while (!tempLine.Equals("END:VEVENT") && !tempLine.Equals("END:VCALENDAR"))
                        {
                            str = str + tempLine + Environment.NewLine;
                            tempLine = sReader.ReadLine();
                        }
                        str = str + "END:VEVENT" + Environment.NewLine;
                        str = str + "END:VCALENDAR" + Environment.NewLine;
                        swriterTemp.WriteLine(str);
                        swriterTemp.Flush();
                        swriterTemp.Close();
                        strFilePath = fileNumber + ".ics";
                        p_arrItems.Add(strPath);
                        fileNumber++;

                    }
                    catch (Exception ex)
                    {
                        MessageConst.m_ExceptionLogger.LogError("ReadingManager", "readICS", ex);
                    }

                }

            }
            catch (Exception exp)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "readICS", exp);
            }
            finally
            {
                if (sReader != null)
                {
                    sReader.Close();
                    sReader.Dispose();
                    sReader = null;
                }
                if (swriterTemp != null)
                {
                    swriterTemp.Close();
                    swriterTemp = null;
                }
            }
            return p_arrItems;
        }


        /// <summary>
        /// To replace invalid char.
        /// </summary>
        /// <param name="strString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveInvalidChar(string strString)
        {
            // Replaces every character not allowed in a file name, including both slashes and the
            // colon, with '_', so "Q1: Plan/Budget" becomes "Q1_ Plan_Budget". A null input throws
            // inside the method, and null is returned.
            try
            {
                foreach (char ch in Path.GetInvalidFileNameChars())
                {
                    strString = strString.Replace(ch, '_');
                }
                return strString;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// To get Month value.
        /// </summary>
        /// <param name="number"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMonthValue(int number)
        {
            // Maps 1 to 12 to the month names in Constants; any other number returns null.
            string p_strMonth = null;
            try
            {
                switch (number)
                {
                    case 1:
                        p_strMonth = MailBackup.Common.Constants.January;
                        break;
                    case 2:
                        p_strMonth = MailBackup.Common.Constants.February;
                        break;
                    case 3:
                        p_strMonth = MailBackup.Common.Constants.March;
                        break;
                    case 4:
                        p_strMonth = MailBackup.Common.Constants.April;
                        break;
                    case 5:
                        p_strMonth = MailBackup.Common.Constants.May;
                        break;
                    case 6:
                        p_strMonth = MailBackup.Common.Constants.June;
                        break;
                    case 7:
                        p_strMonth = MailBackup.Common.Constants.July;
                        break;
                    case 8:
                        p_strMonth = MailBackup.Common.Constants.August;
                        break;
                    case 9:
                        p_strMonth = MailBackup.Common.Constants.September;
                        break;
                    case 10:
                        p_strMonth = MailBackup.Common.Constants.October;
                        break;
                    case 11:
                        p_strMonth = MailBackup.Common.Constants.November;
                        break;
                    case 12:
                        p_strMonth = MailBackup.Common.Constants.December;
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getMonthValue", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "getMonthValue", ex.StackTrace);
            }
            return p_strMonth;
        }

        /// <summary>
        /// To Get File Path.
        /// </summary>
        /// <param name="f_strDestPathUser"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetNewDestPath(string f_strDestPathUser)
        {
            // Creates the destination folder if it is missing and returns the path unchanged.
            if (!System.IO.Directory.Exists(f_strDestPathUser))
            {
                System.IO.Directory.CreateDirectory(f_strDestPathUser);
            }
            return f_strDestPathUser;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ScanFolderItems()
        {
            // Runs the whole backup for the current record: mail folders, then calendars, then
            // contacts, then documents, each only when selected and not paused. Mail reads the
            // folders still listed in FolderId for this record and fetches each through the
            // reader, handling its error code. It then deletes server mail if asked, dumps skipped
            // mails and logs out. A category whose marker reads Complete is skipped, each selected
            // category is marked Complete once passed without a pause, and OnDownloadCompleted is
            // raised only if the run ends unpaused.
            ICloudReader p_objReader2 = null;
            string p_ErrorMsg;
            string strKey = string.Empty;
            string strLocalPath = string.Empty;
            string p_StrUserName = string.Empty;
            string p_strPassword = string.Empty;
            bool isPST = false;
            try
            {
                p_StrUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                p_strPassword = m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strPassword;
                // PST output is chosen when the record's export type equals ExportType.PST; the
                // flag is passed to the calendar and contact exports.
                if (m_ObjViewDTO.m_ObjCurrentRecord.ExportType.Equals((int)ExportType.PST))
                {
                    isPST = true;
                }
                strLocalPath = m_ObjViewDTO.m_ObjCurrentRecord.DestinationPath;
                strLocalPath = GetNewDestPath(strLocalPath);
                // Saved into the backup options so writeToFile puts DocumentsError.csv in this
                // destination.
                m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_strDestPath = strLocalPath;
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsEmailSelect)
                {
                    SqlLiteDataBase sqlLite = SqlLiteDataBase.GetInstance();
                    // Folders are read using the record's stored DateTime before the rows are
                    // restamped below.
                    List<Folder> objLstFolders = sqlLite.GetFolderIdFromDB("select * from FolderId WHERE DateTime='" + m_ObjViewDTO.m_ObjCurrentRecord.DateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'");

                    // A reader must be registered under the record's user name. Otherwise the GUID
                    // access below throws, and the catch ends the whole scan, including calendars,
                    // contacts and documents.
                    p_objReader2 = GetReaderObject(p_StrUserName);

                    // Rows created by this reader, found by its GUID, get the new download start
                    // time.
                    string strQuery = "update FolderID SET DateTime='" + m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime.ToString("yyyy-MM-dd HH:mm:ss") + "' where ReaderId='" + p_objReader2.m_ReaderGuid.ToString() + "'";
                    sqlLite.UpdateDateTime(strQuery);

                    if (m_ObjViewDTO.m_ObjCurrentRecord.IsEmailSelect && !MailBackup.Common.Constants.IsPause)
                    {
                        foreach (Folder objFolder in objLstFolders)
                        {
                            // Stops on a pause, or in the demo at 100 mails unless stop() was
                            // called.
                            if (MailBackup.Common.Constants.IsPause || MailBackup.Common.Constants.IsDemoVersion && MailBackup.Common.Constants.m_MailCount >= 100 && !m_bStopExplicitly)
                            {
                                break;
                            }
                            if (OnCurrentFolder != null)
                            {
                                OnCurrentFolder(objFolder.m_strFolderName);
                            }
                            // Every folder uses the settings last stored in m_ObjCloudGetParams,
                            // either by GetFolderItems or as the field's initial value.
                            p_objReader2.GetFolderItems(m_ObjCloudGetParams, objFolder.m_objFolderID);
                            m_iErrorCode = p_objReader2.GetLastErrorCode(out p_ErrorMsg);
                            if (!MailBackup.Common.Constants.IsPause)
                                ProcessAccErrorCode(m_iErrorCode, p_StrUserName, m_ObjCloudGetParams, objFolder.m_objFolderID);
                            // A folder ends with OnAfterDownloadFolder unless the backup is paused
                            // or the code is a connection or credential error.
                            if (OnAfterDownloadFolder != null && !MailBackup.Common.Constants.IsPause)
                            {
                                if (m_iErrorCode != (int)ErrorCode.E_CONNECT && m_iErrorCode != (int)ErrorCode.E_WRONG_UNPASS)
                                    OnAfterDownloadFolder();
                            }
                        }
                        if (m_ObjViewDTO.m_ObjCurrentRecord.IsDeleteAfterDownload && !MailBackup.Common.Constants.IsPause)
                        {
                            DeleteServerMails();
                        }
                        if (!MailBackup.Common.Constants.IsPause)
                        {
                            GetSkippedMailList();
                        }
                        if (!MailBackup.Common.Constants.IsPause)
                        {
                            Logout();
                        }
                    }
                }
                // Calendars run only while their marker is not Complete; the next step marks them
                // Complete whenever the run is not paused, even if they were skipped here.
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsCalendarSelect && !m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID.Equals("Complete") && !MailBackup.Common.Constants.IsPause)
                {
                    //Email complete over so,Calendar downloading starts.
                    CreateICSFile(p_StrUserName, p_strPassword, strLocalPath, isPST);
                }
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsCalendarSelect && !MailBackup.Common.Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastCalendarID = "Complete";
                }

                if (m_ObjViewDTO.m_ObjCurrentRecord.IsContactSelect && !m_ObjViewDTO.m_ObjCurrentRecord.LastContactID.Equals("Complete") && !MailBackup.Common.Constants.IsPause)
                {
                    //Calendar complete.so,Contact starts downloading.
                    CreateVCard(p_StrUserName, p_strPassword, strLocalPath, isPST);
                }
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsContactSelect && !MailBackup.Common.Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastContactID = "Complete";
                }

                if (m_ObjViewDTO.m_ObjCurrentRecord.IsDocumentSelect && !m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID.Equals("Complete") && !MailBackup.Common.Constants.IsPause)
                {
                    DownloadDocs(strLocalPath);
                }
                if (m_ObjViewDTO.m_ObjCurrentRecord.IsDocumentSelect && !MailBackup.Common.Constants.IsPause)
                {
                    m_ObjViewDTO.m_ObjCurrentRecord.LastDocumentID = "Complete";
                }
                // Raised only when nothing paused the run, so a paused backup is not reported as
                // completed.
                if (OnDownloadCompleted != null && !MailBackup.Common.Constants.IsPause)
                {
                    OnDownloadCompleted();
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ScanFolderItems", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "ScanFolderItems", ex.StackTrace);
            }
        }

        /// <summary>
        /// To Get List of Skipped mails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetSkippedMailList()
        {
            // Outside the demo, asks the reader for the mails it skipped and writes one CSV row
            // per mail through DumpArrayList. Nothing happens when no reader is registered or the
            // list is empty.
            string p_strUserName = string.Empty;
            ICloudReader objReader2 = null;
            ArrayList p_arrSkippedMailList = null;
            try
            {
                if (!MailBackup.Common.Constants.IsDemoVersion)
                {
                    p_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                    objReader2 = GetReaderObject(p_strUserName);
                    if (objReader2 != null)
                    {
                        p_arrSkippedMailList = objReader2.GetSkippedMailList();
                    }
                    if (p_arrSkippedMailList != null)
                    {
                        if (p_arrSkippedMailList.Count > 0)
                        {
                            DumpArrayList(p_strUserName, p_arrSkippedMailList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetSkippedMailList", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "GetSkippedMailList", ex.StackTrace);
            }
        }

        /// <summary>
        ///  To write failure item to log file.
        /// </summary>
        /// <param name="p_strUserName"></param>
        /// <param name="p_arrSkippedMailList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DumpArrayList(string p_strUserName, ArrayList p_arrSkippedMailList)
        {
            // Each item must be a Mail. The first item that is not throws and ends the dump, with
            // rows for earlier items already written.
            try
            {
                for (int count = 0; count < p_arrSkippedMailList.Count; count++)
                {
                    TORTEZA.SysMessagingItems.Mail mail = ((TORTEZA.SysMessagingItems.Mail)p_arrSkippedMailList[count]);
                    writeToFile(p_strUserName, mail.Subject, "Due to some error mail is skipped", mail.m_strFolderPath, mail.m_objMailID.m_strMailID);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DumpArrayList", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DumpArrayList", ex.StackTrace);
            }
        }

        /// <summary>
        ///  To Delete Mail from Server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DeleteServerMails()
        {
            // Asks the current record's reader to delete the downloaded mails on the server; with
            // no reader, the null access is logged.
            string p_strUserName = string.Empty;
            ICloudReader objReader2 = null;
            try
            {
                p_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                objReader2 = GetReaderObject(p_strUserName);
                objReader2.DeleteServerMails();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DeleteServerMails", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "DeleteServerMails", ex.StackTrace);
            }
        }

        /// <summary>
        ///  To do Logout from Server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Logout()
        {
            // Logs the current record's reader out; ScanFolderItems calls it only after the mail
            // folders end without a pause.
            string p_strUserName = string.Empty;
            ICloudReader objReader2 = null;
            try
            {
                p_strUserName = m_ObjViewDTO.m_ObjCurrentRecord.UserName;
                objReader2 = GetReaderObject(p_strUserName);
                objReader2.LOGOUT();
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "Logout", ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", "Logout", ex.StackTrace);
            }
        }

        /// <summary>
        ///  To get Last Error Code
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetLastErrorCode()
        {
            // Returns the reader's last error code without touching m_iErrorCode. Returns 0 when
            // the lookup or the call throws, including when no reader is registered.
            string strMethodName = "GetLastErrorCode";
            ICloudReader objReader2 = null;
            string strErrorMessage = null;
            int p_iErrorCode = int.MinValue;
            try
            {
                objReader2 = GetReaderObject(m_ObjViewDTO.m_ObjCurrentRecord.UserName);
                p_iErrorCode = objReader2.GetLastErrorCode(out strErrorMessage);
                return p_iErrorCode;
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex.Message);
                MessageConst.m_ExceptionLogger.LogError("ReadingManager", strMethodName, ex.StackTrace);
            }
            return 0;
        }

    }
    #endregion
}
