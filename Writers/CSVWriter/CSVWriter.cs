/*
 * Exports mail items and messenger entities into CSV files through a class that the host drives
 * via IWriter. The constructor decrypts one XML property list per item type and builds a header
 * map from item-type name to the columns to export; the map lives in the caller's
 * CreateWriterParams and in m_header_content. AddItem sends each item to Add, which hands a typed
 * mail item to its per-type CSV helper, or a generic entity to ExportGenericEntities, and then
 * reports the outcome through the success or failure event. Generic entities share one CSVExport
 * per type name, created on first use by createCSVFiles. Release deletes the temporary folder and
 * saves the CSV held in m_add_item_csv_export.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CSVExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SautinSoft;
using TORTEZA.MailExaminerCommon;
using System.Xml;
using Logger;
using System.Reflection;

namespace CSVWriter
{
    /// <summary>
    /// Writer that turns each item passed to AddItem into a CSV row and reports the result through
    /// the export events.
    /// </summary>
    public class CSVWriter : IWriter
    {
        #region Variable Declaration

        /// <summary>
        /// Per-type helpers for typed items; each is created from the same CreateWriterParams and
        /// called by the matching case in Add.
        /// </summary>
        private MailsCSV ObjMailsToCSV;
        private CalendarCSV ObjCalendarToCSV;
        private ContactsCSV ObjContactsToCSV;
        private JournalCSV ObjJournalToCSV;
        private StickyNotesCSV ObjStickyNotesCSV;
        private TaskCSV ObjTaskToCSV;
        /// <summary>
        /// Disposed in Release when set; nothing shown here assigns it beyond null.
        /// </summary>
        private UseOffice m_objOffice;

        private FileStream m_destination_file_stream = null;
        private StreamReader m_destination_stream_reader = null;
        private FileStream m_source_file_stream = null;
        private StreamWriter m_source_stream_writer = null;

        private string m_DestinationFolderPath = null;
        /// <summary>
        /// Exporter that ExportGenericEntities used last. Release saves only the exporter held
        /// here, not every entry in exportInstance.
        /// </summary>
        private CSVExport.CSVExport m_add_item_csv_export = null;
        /// <summary>
        /// Export settings field; nothing in this class sets it beyond null.
        /// </summary>
        private CSVExport.CSVExportParams m_CSVExportParam = null;
        /// <summary>
        /// Temporary folder with the CSV_Export suffix, set by each AddItem call and deleted
        /// recursively by Release.
        /// </summary>
        private string temp_storage = string.Empty;
        private string m_source_html_file = null;
        private string m_destination_text_file_for_html = null;
        private string m_destination_text_file_for_rtf = null;
        private string m_source_rtf_file = null;
        private bool m_item_added = false;
        /// <summary>
        /// Exporters for generic entities, keyed by the entity's full type name, so every entity of
        /// one type goes to the same CSV file.
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = null;
        /// <summary>
        /// The same dictionary object as the writer params' csv_headers. Keys are item-type names
        /// and each value lists property name to display name for the columns.
        /// </summary>
        private Dictionary<string, CSVParams> m_header_content = null;
        /// <summary>
        /// Size limit copied from SizeLimit in createCSVFiles and passed to
        /// split_csv_ifMaxSize_exceed before each generic row is added.
        /// </summary>
        private long m_CSV_Size = 0;
        /// <summary>
        /// Destination folder of the CSVExport most recently built by createCSVFiles.
        /// </summary>
        private string m_Saved_file_path = string.Empty;
        private string m_Original_file_path = string.Empty;
        /// <summary>
        /// Static, so every CSVWriter instance logs through this one logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("CSVWriter");
        #endregion

        #region Constructor
        private CreateWriterParams _object_WriterParams;
        private string DestinationFolderPath = string.Empty;
        /// <summary>
        /// Builds the header map and the helpers. Every failure inside, including a bad license,
        /// only reaches the log, so the object is always returned, possibly with a partly filled
        /// header map.
        /// </summary>
        public CSVWriter(CreateWriterParams p_objCreateParam)
        {
            ObjMailsToCSV = null;
            ObjCalendarToCSV = null;
            ObjContactsToCSV = null;
            ObjJournalToCSV = null;
            ObjStickyNotesCSV = null;
            ObjTaskToCSV = null;
            m_objOffice = null;
            m_destination_file_stream = null;
            m_destination_stream_reader = null;
            m_source_file_stream = null;
            m_source_stream_writer = null;
            m_DestinationFolderPath = null;
            m_add_item_csv_export = null;
            m_CSVExportParam = null;
            temp_storage = string.Empty;
            m_source_html_file = null;
            m_destination_text_file_for_html = null;
            m_destination_text_file_for_rtf = null;
            m_source_rtf_file = null;
            m_item_added = false;
            exportInstance = null;
            m_header_content = null;
            m_CSV_Size = 0;
            m_Saved_file_path = string.Empty;
            m_Original_file_path = string.Empty;
            _object_WriterParams = null;
            DestinationFolderPath = string.Empty;

            // A missing ShowInPDF, Name or DisplayName attribute, or a repeated Name, throws
            // inside this try. That skips every later item type and the license check, and is only
            // logged.
            try
            {
                CSVParams email_param = new CSVParams();
                CSVParams calendar_param = new CSVParams();
                CSVParams contact_param = new CSVParams();
                CSVParams task_param = new CSVParams();
                CSVParams journal_param = new CSVParams();
                CSVParams stickynote_param = new CSVParams();
                // Replaces any header map the caller had with a new one. The caller's params
                // object and m_header_content both end up referring to this dictionary.
                p_objCreateParam.csv_headers = new Dictionary<string, CSVParams>();
                email_param.properties = new Dictionary<string, string>();
                calendar_param.properties = new Dictionary<string, string>();
                contact_param.properties = new Dictionary<string, string>();
                task_param.properties = new Dictionary<string, string>();
                FileProtection objProtection = new FileProtection();
                // One XmlDocument is reused for all six files; each LoadXml replaces the previous
                // content.
                XmlDocument doc = new XmlDocument();
                XmlNodeList Properties = null;
                string xmlString = string.Empty;
                string xmlPath = string.Empty;

                // These helpers are built before any header entry exists and are built again
                // further down once every entry has been added.
                ObjMailsToCSV = new MailsCSV(p_objCreateParam);
                ObjCalendarToCSV = new CalendarCSV(p_objCreateParam);
                ObjContactsToCSV = new ContactsCSV(p_objCreateParam);
                ObjTaskToCSV = new TaskCSV(p_objCreateParam);
                ObjJournalToCSV = new JournalCSV(p_objCreateParam);
                ObjStickyNotesCSV = new StickyNotesCSV(p_objCreateParam);
                exportInstance = new Dictionary<string, CSVExport.CSVExport>();
                m_header_content = p_objCreateParam.csv_headers;
                _object_WriterParams = p_objCreateParam;
                m_DestinationFolderPath = p_objCreateParam.p_strPath;
                //Email.
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\EmialProperties.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                // Only properties whose ShowInPDF converts to true become columns, keyed by Name
                // with DisplayName as the header text. For example, a node with Name Subject,
                // DisplayName Subject and ShowInPDF true adds one column.
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        email_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                // The key is the enum's text, so later lookups must use the ItemType name, not a
                // CLR type name.
                p_objCreateParam.csv_headers.Add(ItemType.EmailItem.ToString(), email_param);

                //Calendar.          
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\CalendarPropertiesFormCSV.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        calendar_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add(ItemType.CalendarItem.ToString(), calendar_param);

                //Contact.            
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\ContactProperties.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        contact_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add(ItemType.ContactItem.ToString(), contact_param);

                //Task.
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\XML\TaskPropertiesFormCSV.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        task_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add(ItemType.TaskItem.ToString(), task_param);

                //Journal.
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\JournalProperties.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        journal_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add(ItemType.JournalItem.ToString(), journal_param);

                //StickyNotes.
                xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\StickyNoteProperties.xml";
                xmlString = objProtection.DecryptXMLFile(xmlPath);
                doc.LoadXml(xmlString);
                Properties = doc.GetElementsByTagName("Property");
                foreach (XmlNode property in Properties)
                {
                    if (Convert.ToBoolean(property.Attributes["ShowInPDF"].Value))
                        stickynote_param.properties.Add(property.Attributes["Name"].Value, property.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add(ItemType.NoteItem.ToString(), stickynote_param);

                // The helpers are created again from the same params object, now that csv_headers
                // holds every entry added above.
                ObjMailsToCSV = new MailsCSV(p_objCreateParam);
                ObjCalendarToCSV = new CalendarCSV(p_objCreateParam);
                ObjContactsToCSV = new ContactsCSV(p_objCreateParam);
                ObjTaskToCSV = new TaskCSV(p_objCreateParam);
                ObjJournalToCSV = new JournalCSV(p_objCreateParam);
                ObjStickyNotesCSV = new StickyNotesCSV(p_objCreateParam);
                exportInstance = new Dictionary<string, CSVExport.CSVExport>();
                m_header_content = p_objCreateParam.csv_headers;
                _object_WriterParams = p_objCreateParam;
                m_DestinationFolderPath = p_objCreateParam.p_strPath;

                // The license check runs last. A false result throws, but the catch below logs the
                // exception, so construction still completes.
                if (!ValidateLic())
                {
                    throw new Exception(" === Invalid license ");
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", "CSVWriter Constructor", "Exception : " + excep);
            }
        }

        /// <summary>
        /// Creates a CSVExport for one header key and stores it in exportInstance. Nothing happens
        /// when the key is absent from csv_headers.
        /// </summary>
        private void createCSVFiles(string pString_key, Folder p_objFolder)
        {
            CSVExportParams objParams = null;
            try
            {
                if (_object_WriterParams.csv_headers.ContainsKey(pString_key))
                {
                    CSVExport.CSVExport export_instance = null;
                    objParams = new CSVExportParams();
                    // The path is the writer root joined with the folder path. For example,
                    // p_strPath "E:\Out" and m_folderPath "\Inbox" give destination "E:\Out\Inbox"
                    // and file name "\Inbox.csv".
                    objParams.sDestinationPath = _object_WriterParams.p_strPath + p_objFolder.m_folderPath;
                    objParams.sFileName = p_objFolder.m_folderPath + ".csv";
                    // The size limit is refreshed from the writer params each time an exporter is
                    // created.
                    m_CSV_Size = _object_WriterParams.SizeLimit;

                    if (objParams != null)
                    {
                        m_Saved_file_path = objParams.sDestinationPath;
                    }
                    objParams.sDestinationPath = m_Saved_file_path;
                    export_instance = new CSVExport.CSVExport(objParams);

                    // In Normal mode a new file starts with the configured header row; in Append
                    // mode the exporter continues an existing file and no header is written.
                    if (_object_WriterParams.objMode == Mode.Normal)
                    {
                        if (_object_WriterParams.csv_headers[pString_key].properties != null)
                        {
                            export_instance.AddCSVHeader(_object_WriterParams.csv_headers[pString_key].properties);
                        }
                    }
                    else if (_object_WriterParams.objMode == Mode.Append)
                    {
                        export_instance.appendCSVFile();
                    }
                    // Removing before adding replaces any earlier exporter for the key instead of
                    // throwing on a duplicate.
                    exportInstance.Remove(pString_key);
                    exportInstance.Add(pString_key, export_instance);
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", "createCSVFiles", "Exception : " + excep);
            }
        }
        #endregion

        #region IWriter Members
        #region Events
        /// <summary>
        /// Declared for the interface; RaiseOnExportDriveFull throws NotSupportedException, so this
        /// class never raises it.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull = null;

        /// <summary>
        /// Event which is used for return the status of export write fail and any other reasons
        /// </summary>
        public event ExportFailure OnExportFailure = null;

        /// <summary>
        /// Event which is used for return the status of export write success.
        /// </summary>
        public event ExportSuccess OnExportSuccess = null;
        #endregion

        /// <summary>
        /// Entry point for one item. It returns true only when the type-specific save reported
        /// success, and raises exactly one success or failure event per call.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo m_object_ItemInfo = new ItemInfo();
            // The suffix is written back into p_objParams, so the caller's object keeps the longer
            // path after the call.
            p_objParams.TempStorageFolderPath = p_objParams.TempStorageFolderPath + @"\CSV_Export";
            temp_storage = p_objParams.TempStorageFolderPath;
            bool created = false;
            bool itemCreated = false;
            // New GUID names on every call give each item its own temporary html, txt and rtf
            // paths inside the CSV_Export folder.
            m_source_html_file = temp_storage + "\\" + System.Guid.NewGuid().ToString() + ".html";
            m_destination_text_file_for_html = temp_storage + "\\" + System.Guid.NewGuid().ToString() + ".txt";
            m_destination_text_file_for_rtf = temp_storage + "\\" + System.Guid.NewGuid().ToString() + ".txt";
            m_source_rtf_file = temp_storage + "\\" + System.Guid.NewGuid().ToString() + ".rtf";

            try
            {
                Add(p_objParams, ref itemCreated, ref created, ref m_object_ItemInfo, p_objFolder);
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", "AddItem Method", "Exception : " + excep);
                m_objLogFile.LogError("STACK TRACE", "", excep.StackTrace.ToString());
            }
            finally
            {
                // This runs even after an exception, so a failed or thrown export still raises the
                // failure event, with ErrorMsg set to "Fail To Export".
                if (itemCreated)
                {
                    RaiseOnExportSuccess(m_object_ItemInfo);
                }
                else
                {
                    m_object_ItemInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(m_object_ItemInfo);
                }
            }
            return itemCreated;
        }

        /// <summary>
        /// Routes an item by kind. A typed message item goes to the helper for its IPM class,
        /// anything else goes through the generic-entity path. Results come back through the ref
        /// flags and the shared ItemInfo, and exceptions are logged, not rethrown.
        /// </summary>
        private void Add(CreateParams p_objParams, ref bool itemCreated, ref bool created, ref ItemInfo f_InfoObj, Folder p_objFolder)
        {
            string strMethodName = "Add";
            Dictionary<string, string> item = new Dictionary<string, string>();
            object creator = null;
            string file_path = null;
            string folder_path = null;
            try
            {
                if (p_objParams.objGenericMsgItem != null)
                {
                    Type objInstanceType = p_objParams.objGenericMsgItem.GetType();
                    // Each case follows the same pattern: build a destination .csv path when both
                    // destination values are present, save through the helper, then copy
                    // identifying fields from the cast item into ItemInfo.
                    switch (p_objParams.objGenericMsgItem.m_objIPMClassType)
                    {
                        case IPMClassType.IPM_NOTE:
                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            // The helper receives ItemInfo by ref and can fill it itself; the
                            // fields set after it overwrite those values.
                            itemCreated = ObjMailsToCSV.SaveMail(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                // The cast relies on IPM_NOTE items being Mail; another runtime
                                // type throws InvalidCastException, which the outer catch logs,
                                // and itemCreated keeps the save's result.
                                Mail tmpMail = (Mail)p_objParams.objGenericMsgItem;
                                f_InfoObj.Type = ItemType.EmailItem;
                                f_InfoObj.Subject = tmpMail.Subject;
                                f_InfoObj.MD5 = tmpMail.MD5;
                                f_InfoObj.EmlPath = tmpMail.m_strEMLFilePath;
                                // ReaderID comes from the mailbox that owns the item's folder,
                                // reached through the mail ID chain.
                                f_InfoObj.ReaderID = tmpMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.SHA1 = tmpMail.SHA1;
                                f_InfoObj.ExportedEntryID = tmpMail.m_objMailID.GetUniqueID();
                            }
                            break;


                        case IPMClassType.IPM_APPOINTMENT:

                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            itemCreated = ObjCalendarToCSV.SaveCalendar(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                AppointmentItem tmpCalendar = (AppointmentItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = tmpCalendar.Subject;
                                f_InfoObj.MD5 = tmpCalendar.MD5;
                                f_InfoObj.Type = ItemType.CalendarItem;
                                f_InfoObj.ReaderID = tmpCalendar.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.SHA1 = tmpCalendar.SHA1;
                                f_InfoObj.ExportedEntryID = tmpCalendar.Appointment_ID.GetUniqueID();
                            }
                            break;

                        // Contacts fill no MD5 or SHA1 here, unlike mail and calendar items. The
                        // same holds for tasks, journals and sticky notes below.
                        case IPMClassType.IPM_CONTACT:
                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            itemCreated = ObjContactsToCSV.SaveContacts(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                ContactItem tmpContact = (ContactItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = tmpContact.Subject;
                                f_InfoObj.Type = ItemType.ContactItem;
                                f_InfoObj.ReaderID = tmpContact.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = tmpContact.Contact_ID.GetUniqueID();
                            }
                            break;

                        case IPMClassType.IPM_TASK:
                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            itemCreated = ObjTaskToCSV.SaveTask(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                TaskItem tmpTask = (TaskItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = tmpTask.Subject;
                                f_InfoObj.Type = ItemType.TaskItem;
                                f_InfoObj.ReaderID = tmpTask.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = tmpTask.Task_ID.GetUniqueID();
                            }
                            break;
                        case IPMClassType.IPM_JOURNAL:
                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            itemCreated = ObjJournalToCSV.SaveJournals(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                JournalItem tmpJournal = (JournalItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = tmpJournal.Subject;
                                f_InfoObj.Type = ItemType.JournalItem;
                                f_InfoObj.ReaderID = tmpJournal.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = tmpJournal.Journal_ID.GetUniqueID();
                            }
                            break;

                        // Sticky notes are recorded with ItemType.NoteItem, matching the key used
                        // for their headers in the constructor.
                        case IPMClassType.IPM_STICKYNOTE:
                            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                folder_path = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }
                            itemCreated = ObjStickyNotesCSV.SaveStickyNotes(p_objParams, out file_path, true, p_objFolder, ref f_InfoObj);
                            if (!itemCreated)
                                created = false;
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                NoteItem tmpStickyNote = (NoteItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = tmpStickyNote.Subject;
                                f_InfoObj.Type = ItemType.NoteItem;
                                f_InfoObj.ReaderID = tmpStickyNote.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = tmpStickyNote.Note_ID.GetUniqueID();
                            }
                            break;
                        // Unknown class types only add log lines. itemCreated stays false, so
                        // AddItem raises the failure event.
                        default:
                            m_objLogFile.LogError("", "", "Default: Type not found: " + p_objParams.objGenericMsgItem.m_objIPMClassType + "Type : " + objInstanceType.FullName);
                            // The type name is matched by substring, so any type whose full name
                            // contains "Mail" is cast to Mail here.
                            if (objInstanceType.FullName.Contains("Mail"))
                            {
                                Mail tmpMail = (Mail)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + tmpMail.SourceFilePath + " Folder path : " + tmpMail.FolderPath + " md5 : " + tmpMail.MD5);
                            }
                            else if (objInstanceType.FullName.Contains("AppointmentItem"))
                            {
                                AppointmentItem tmpCalendar = (AppointmentItem)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + tmpCalendar.SourceFilePath + " Folder path : " + tmpCalendar.FolderPath + " md5 : " + tmpCalendar.MD5);
                            }
                            break;
                    }
                }
                else if (p_objParams.objGenericItem != null)
                {
                    itemCreated = ExportGenericEntities(p_objParams, ref f_InfoObj);
                }

            }

            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", strMethodName, "Exception : " + excep);
                m_objLogFile.LogError("STACK TRACE", "", excep.StackTrace.ToString());
            }
            finally
            {
                item = null;

                if (creator != null)
                {
                    creator = null;
                }
            }
        }
        /// <summary>
        /// Maps a generic entity to its unique ID string by matching its full type name against the
        /// chat, call and SMS constants. Any other type, or a failed lookup, yields null.
        /// </summary>
        private string GetExportedEntryID(GenericEntity pGenericEntity)
        {
            string exportedEntryID = null;
            object uniqueID = null;
            try
            {
                Type objInstanceType = pGenericEntity.GetType();
                switch (objInstanceType.FullName)
                {
                    case Message._CHAT:
                        exportedEntryID = Convert.ToString(getUniqueId(pGenericEntity, Message._ChatID, Message._MethodName));
                        break;
                    case Message._CALL:
                        exportedEntryID = Convert.ToString(getUniqueId(pGenericEntity, Message._CallID, Message._MethodName));
                        break;
                    case Message._SMS:
                        exportedEntryID = Convert.ToString(getUniqueId(pGenericEntity, Message._SMSID, Message._MethodName));
                        break;
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", " GetExportedEntryID : ", "Exception : " + excep);
            }
            return exportedEntryID;
        }
        /// <summary>
        /// Reads the property named pPropertyName by reflection, then calls the method named
        /// pMethodName, with no arguments, on that property's declared type. For a chat, the
        /// property named by Message._ChatID is read and Message._MethodName is invoked on its
        /// value.
        /// </summary>
        private object getUniqueId(GenericEntity pGenericEntity, string pPropertyName, string pMethodName)
        {
            object uniqueID = null;
            object uniqueIDMethodResult = null;
            try
            {
                // If the property does not exist, GetProperty returns null and the next access
                // throws. The catch logs it and the method returns null.
                Type GetUniqueIDPropertieType = pGenericEntity.GetType().GetProperty(pPropertyName).PropertyType;
                uniqueID = pGenericEntity.GetType().GetProperty(pPropertyName).GetValue(pGenericEntity, null);
                uniqueIDMethodResult = GetUniqueIDPropertieType.GetMethod(pMethodName).Invoke(uniqueID, null);
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", " getUniqueId : ", "Exception : " + excep);
            }

            return uniqueIDMethodResult;
        }
        /// <summary>
        /// Writes one CSV row for a generic entity. The row holds one value per header key, read by
        /// reflection, and the entity's file path, ID, MD5 and item type are recorded in p_InfoObj.
        /// It returns the result of AddEntry, or false if anything before it throws.
        /// </summary>
        private bool ExportGenericEntities(CreateParams p_objParams, ref ItemInfo p_InfoObj)
        {
            string strMethodName = "ExportGenericEntities";
            // A Folder built with its default values. Its folder path decides the generic
            // exporter's destination and file name in createCSVFiles.
            Folder objNullFolder = new Folder();
            Dictionary<string, string> GenericMembers = null;
            object propertyValue = null;
            Dictionary<string, string> Values = new Dictionary<string, string>();
            bool Exported = false;
            try
            {
                Type currentType = p_objParams.objGenericItem.GetType();
                // The header map is looked up by the CLR full type name. If there is no entry, the
                // indexer throws, the outer catch logs it and the method returns false.
                GenericMembers = m_header_content[currentType.FullName].properties;

                #region Export by type    

                // The first entity of a type creates its exporter; later entities reuse it from
                // exportInstance. Either way the exporter is also kept in m_add_item_csv_export.
                if (exportInstance.ContainsKey(currentType.FullName))
                {
                    exportInstance.TryGetValue(currentType.FullName, out m_add_item_csv_export);
                }
                else
                {
                    createCSVFiles(currentType.FullName, objNullFolder);
                    exportInstance.TryGetValue(currentType.FullName, out m_add_item_csv_export);
                }
                // Every header key gets exactly one value. A null property becomes an empty
                // string, and a missing or failing property is logged and also stored as an empty
                // string.
                foreach (string currValue in GenericMembers.Keys)
                {
                    propertyValue = new object();
                    try
                    {
                        propertyValue = currentType.GetProperty(currValue).GetValue(p_objParams.objGenericItem, null);
                        if (propertyValue == null)
                        {
                            propertyValue = "";
                        }

                        Values.Add(currValue, propertyValue.ToString());
                    }
                    catch (Exception excep)
                    {
                        m_objLogFile.LogError("CSVWriter", " ExportGenericEntities  Loop : ", "Exception : " + excep);
                        propertyValue = "";
                        Values.Add(currValue, propertyValue.ToString());
                    }
                    propertyValue = null;

                }
                // The size check runs before the row is added, so the exporter can move to a new
                // file once m_CSV_Size is exceeded.
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                Exported = m_add_item_csv_export.AddEntry(Values);
                // Both the saved and the original path are set to the exporter's current file,
                // which can change after a split.
                p_InfoObj.SavedFilePath = p_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;
                p_InfoObj.ExportedEntryID = GetExportedEntryID(p_objParams.objGenericItem);
                try
                {
                    // MD5 is read from the property named by Message._String_Md5_messanger. A
                    // failure is logged but does not stop the export or change the returned
                    // result.
                    p_InfoObj.MD5 = Convert.ToString(currentType.GetProperty(Message._String_Md5_messanger).GetValue(p_objParams.objGenericItem, null));
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("CSVWriter", "->" + strMethodName + " :: ", ex);
                    m_objLogFile.LogError("CSVWriter", "->" + strMethodName, " StackTrace:: " + ex.StackTrace);
                }
                try
                {
                    // Only chat, call and SMS types get an ItemType here; any other type leaves
                    // p_InfoObj.Type as it was.
                    switch (currentType.FullName)
                    {
                        case Message._CHAT:
                            p_InfoObj.Type = ItemType.MessengerChatItem;
                            break;
                        case Message._CALL:
                            p_InfoObj.Type = ItemType.MessengerCallItem;
                            break;
                        case Message._SMS:
                            p_InfoObj.Type = ItemType.MessengerSMSItem;
                            break;
                    }
                }
                catch (Exception excep)
                {
                    m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", " Unable to set the Item type : Exception : " + excep);

                }

                #endregion
                Values = null;
                propertyValue = null;
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", "Exception : " + excep);
            }
            return Exported;
        }
        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore. For
        /// example, "Sent:Items" becomes "Sent_Items" on Windows.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(String filename)
        {
            string sanitisedNameNoPeriods = filename;
            try
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    sanitisedNameNoPeriods = sanitisedNameNoPeriods.Replace(c, '_');
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter->", "RemoveInvalidCharsFromFileName :: ", excep);
                m_objLogFile.LogError("CSVWriter->", "RemoveInvalidCharsFromFileName", "StackTrace :: " + excep.StackTrace);
            }

            return sanitisedNameNoPeriods;
        }


        /// <summary>
        /// Creates one directory level and returns its full path. FolderCreated is true if the
        /// directory exists afterwards. The method returns null only when an exception is thrown.
        /// </summary>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            string DirPath = null;
            FolderCreated = false;
            try
            {
                string PathToCreateFolder_FolderName = PathToCreateFolderIn + "\\" + FolderName;
                // A new directory is created only if the combined path is shorter than 245
                // characters. A longer path that does not exist is still returned, with
                // FolderCreated false.
                if (!System.IO.Directory.Exists(PathToCreateFolder_FolderName) && PathToCreateFolder_FolderName.Length < 245)
                {
                    System.IO.Directory.CreateDirectory(PathToCreateFolder_FolderName);
                    DirPath = PathToCreateFolder_FolderName;
                    FolderCreated = true;
                }
                else
                {
                    DirPath = PathToCreateFolder_FolderName;
                    FolderCreated = System.IO.Directory.Exists(PathToCreateFolder_FolderName);
                }
            }
            catch (System.IO.IOException IOexp)
            {
                bool ADriveFull = true;
                // For an IOException the method only logs; DirPath stays null, which ends the loop
                // in AddFolder.
                int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(IOexp) & 0xFFFF;
                m_objLogFile.LogError("CSVWriter->", "CreateFolder :: ", IOexp);
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("CSVWriter->", "CreateFolder :: ", e);
                m_objLogFile.LogError("CSVWriter->", "CreateFolder", "StackTrace :: " + e.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }

            return DirPath;
        }


        /// <summary>
        /// Recreates a folder's hierarchy under the writer's destination one level at a time. The
        /// result is the FolderCreated value of the last level handled.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            string strMethodName = "AddFolder";
            bool blIsFolderCreated = false;
            string[] strFolderhierarchy = null;
            string strActualFolderPath = null;
            try
            {
                if (p_objFolder == null)
                {
                    m_objLogFile.LogDebug("CSVWriter->" + strMethodName + " :: Folder object is null.");
                }
                else
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                        {
                            // Leading and trailing backslashes are removed before splitting, so
                            // "\Inbox\Work" becomes the levels "Inbox" and "Work".
                            strActualFolderPath = p_objFolder.m_folderPath.Trim('\\');
                            strFolderhierarchy = strActualFolderPath.Split('\\');
                            string rootPath = m_DestinationFolderPath;
                            rootPath = rootPath.TrimEnd('\\');
                            string[] str = m_DestinationFolderPath.Split('\\');
                            // A destination with no backslash, such as "D:", gets a separator,
                            // giving "D:\" so that later paths are rooted at the drive.
                            if (str.Length == 1) //If drive letter
                                rootPath = rootPath + System.IO.Path.DirectorySeparatorChar;
                            // Each level is created inside the previous one: with destination
                            // "E:\Export", the steps are "E:\Export\Inbox", then
                            // "E:\Export\Inbox\Work". A null return stops the loop.
                            for (int i = 0; i < strFolderhierarchy.Length && rootPath != null; i++)
                            {
                                try
                                {
                                    // Invalid characters are replaced per level, so a backslash
                                    // inside a folder name cannot add an extra level.
                                    string pathNew = RemoveInvalidCharsFromFileName(strFolderhierarchy[i]);
                                    rootPath = CreateFolder(rootPath, pathNew, out blIsFolderCreated);
                                }
                                catch (Exception)
                                {
                                    m_objLogFile.LogDebug("CSVWriter->" + strMethodName + " :: Error while creating folder");
                                }
                            }

                        }
                        else
                        {
                            m_objLogFile.LogDebug("CSVWriter->" + strMethodName + " :: Folder path is null");
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogDebug("CSVWriter->" + strMethodName + " :: " + ex.Message);
                    }
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter->", strMethodName + " :: ", excep);
                m_objLogFile.LogError("CSVWriter->", strMethodName, "StackTrace :: " + excep.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                strFolderhierarchy = null;
                strActualFolderPath = null;
            }
            return blIsFolderCreated;
        }

        /// <summary>
        /// Backing value for DiskFullContinue; it is also public, so callers can set it directly.
        /// </summary>
        public bool m_blDiskFullContinue = false;
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }
            set
            {
                m_blDiskFullContinue = value;
            }
        }

        /// <summary>
        /// Not supported by this writer; every call throws NotSupportedException. The members below
        /// that throw behave the same way.
        /// </summary>
        public Guid GetWriterID()
        {
            throw new NotSupportedException();

        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new NotSupportedException();
        }

        public event ExportFileNameChanged onExportFileNameChanged;

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();

        }

        public void RaiseOnExportDriveFull()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Invokes the failure event only when a handler is attached, so calling it with no
        /// subscribers does nothing.
        /// </summary>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// Disposes the office object, deletes the temporary folder with its contents, then saves
        /// the CSV file.
        /// </summary>
        public void Release()
        {
            try
            {
                if (m_objOffice != null)
                {
                    m_objOffice.Dispose();
                    m_objOffice = null;
                }
                // temp_storage is empty until AddItem runs, so calling Release before any item
                // skips the delete.
                if (Directory.Exists(temp_storage))
                {
                    Directory.Delete(temp_storage, true);
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", "Release", "Exception : " + excep);
            }
            // This save runs outside the try, so an exception thrown by saveCSVFile reaches the
            // caller of Release.
            if (m_add_item_csv_export != null)
            {
                m_add_item_csv_export.saveCSVFile();
            }
        }
        #endregion

        #region Aspose License
        /// <summary>
        /// Checks the license file stored next to the executing assembly. Any exception is logged
        /// and counts as an invalid license, so the result is false.
        /// </summary>
        private bool ValidateLic()
        {
            FileProtection objFileProtection = new FileProtection();
            string aspose_license_file_path = null;
            string decrypted_file_path = null;
            bool licence_validation = false;
            try
            {
                string strDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                aspose_license_file_path = strDllPath + @"\" + "unis000.dat";
                licence_validation = objFileProtection.IsValidAsposeLicense(aspose_license_file_path);
            }
            catch (Exception excep)
            {
                m_objLogFile.LogError("CSVWriter", " ====> ValidateLic ===>Invalid lic. ", excep.Message);
                m_objLogFile.LogError("CSVWriter", " ====> ValidateLic ===> ", excep.StackTrace);
            }
            return licence_validation;
        }
        #endregion
    }
}
