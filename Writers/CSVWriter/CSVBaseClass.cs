/*
 * Writes mail-store items out as CSV files and saves their attachments to disk. createCSVFiles
 * prepares one CSVExport for each item kind in a folder and stores it in a dictionary the caller
 * owns. It names the file after the folder's last path segment, then either writes a header row or
 * opens the existing file for appending. Both SaveAllAttachmentsToDestFolder overloads build a
 * destination folder and pass every path through GetShortFilePathIfExceedsLongPath and the
 * RemoveInvalidChars helpers before writing. GetShortFilePathIfExceedsLongPath uses
 * CreateNewFileIsFileExistAlready to avoid overwriting files, and moves paths over 242 characters
 * into a BRASATRO subfolder. Errors are logged through the static logger and mostly swallowed, so
 * callers see failure only through return values.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CSVExport;
using Logger;
using MailBee.Mime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CSVWriter
{
    class CSVBaseClass
    {
        #region Variable Declaration
        /// <summary>
        /// Tag written with every log entry from this class. CalendarCSV declares its own
        /// CLASS_NAME and m_objLogFile, which hide these, so methods defined here still log under
        /// this name.
        /// </summary>
        private static string CLASS_NAME = "CsvManager";
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(CLASS_NAME);
        /// <summary>
        /// createCSVFiles takes a parameter with the same name, so that method reads the parameter,
        /// not this field.
        /// </summary>
        private CreateWriterParams _object_WriterParams = null;
        /// <summary>
        /// Folder-suffix counter for the generic-item overload of SaveAllAttachmentsToDestFolder.
        /// It is reset to 1 on each call, so numbering starts again for every item.
        /// </summary>
        int counter = 0;
        #endregion

        #region Methods

        /// <summary>
        /// Prepares the CSV writer for one item kind in one folder and stores it under pString_key
        /// in exportInstance. Nothing happens unless csv_headers has an entry for the key. Failures
        /// are logged and not rethrown.
        /// </summary>
        public void createCSVFiles(String pString_key, TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.Writer.SysWriterCommon.CreateWriterParams _object_WriterParams, Dictionary<string, CSVExport.CSVExport> exportInstance)
        {
            CSVExportParams oParams = null;
            try
            {
                string sPath = string.Empty;
                long oCsvSize = 0;
                if (_object_WriterParams.csv_headers.ContainsKey(pString_key))
                {
                    CSVExport.CSVExport m_Add_Item_CSVExport = null;
                    oParams = new CSVExportParams();
                    // The output folder is the writer root joined to the folder's own path and
                    // made absolute. Plain concatenation is used, so p_strPath must end with a
                    // separator or m_folderPath must start with one.
                    oParams.sDestinationPath = Path.GetFullPath(_object_WriterParams.p_strPath + p_objFolder.m_folderPath);
                    string[] folder = p_objFolder.m_folderPath.Split('\\');
                    // The default name is the last backslash-separated segment plus .csv; for
                    // example, m_folderPath \Inbox\Work gives Work.csv. A trailing backslash would
                    // leave an empty last segment and a file named .csv.
                    oParams.sFileName = folder[folder.Count() - 1] + ".csv";

                    // Known kinds replace the default with a suffixed name; for example, NOTE in
                    // folder Work gives Work_Mails.csv. Any other key keeps Work.csv.
                    switch (pString_key)
                    {
                        case "NOTE":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Mails.csv";
                            break;
                        case "APPOINTMENT":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Calendars.csv";
                            break;
                        case "CONTACT":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Contacts.csv";
                            break;
                        case "TASK":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Tasks.csv";
                            break;
                        case "JOURNAL":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Journals.csv";
                            break;
                        case "STICKYNOTE":
                            oParams.sFileName = folder[folder.Count() - 1] + "_Notes.csv";
                            break;
                    }
                    

                    oCsvSize = _object_WriterParams.SizeLimit;
                    if (oParams != null)
                    {
                        // sPath is assigned inside the condition, and the reassignment below
                        // depends on that assignment. The directory is created when missing so the
                        // CSV file can be opened in it.
                        if (!Directory.Exists(sPath = oParams.sDestinationPath))
                        {
                            Directory.CreateDirectory(sPath);
                        }
                    }
                    oParams.sDestinationPath = sPath;

                    m_Add_Item_CSVExport = new CSVExport.CSVExport(oParams);
                    // A new file gets a header row from the key's properties when they are set. An
                    // existing file is opened for appending, so earlier rows are kept and no
                    // second header is written.
                    if (!File.Exists(oParams.sDestinationPath + "\\" + oParams.sFileName))
                    {
                        if (_object_WriterParams.csv_headers[pString_key].properties != null)
                        {
                            m_Add_Item_CSVExport.AddCSVHeader(_object_WriterParams.csv_headers[pString_key].properties);
                        }
                    }
                    else
                    {
                        m_Add_Item_CSVExport.appendCSVFile();
                    }
                    // Removing before adding replaces any writer already stored for the key;
                    // Dictionary.Add alone would throw on a duplicate key.
                    exportInstance.Remove(pString_key);
                    exportInstance.Add(pString_key, m_Add_Item_CSVExport);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "->createCSVFiles :: ", ex);
                m_objLogFile.LogError(CLASS_NAME, "->createCSVFiles", " StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores all the attachments in the given path
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="p_attach"></param>
        /// <returns></returns>
        public bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, MailBee.Mime.Attachment p_attach, bool p_diskFullInfo)
        {
            bool m_bRet = true;
            string destinationFilePath = null;
            string temp_AttachmentPath = null;
            string attachmentPath = null;
            string m_strPath = null;
            bool isLongPath = false;
            try
            {
                // When p_diskFullInfo is false the loop body never runs, so nothing is saved and
                // true is returned. Every path through the body ends in break, so the loop makes
                // at most one pass.
                while (p_diskFullInfo == true)
                {
                    try
                    {
                        // The folder path is DestinationFolderPath plus
                        // DestinationFileNameWithoutExtension, possibly redirected by
                        // GetShortFilePathIfExceedsLongPath and then cleaned of invalid
                        // characters. An IOException is ignored and the computed path kept. Any
                        // other error falls back to an Attach subfolder of DestinationFolderPath.
                        try
                        {
                            //Get Clean Folder Path.
                            m_strPath = p_Params.DestinationFolderPath.TrimEnd('\\');

                            //Build the Destination File Path
                            destinationFilePath = Path.GetFullPath(m_strPath + "\\" + p_Params.DestinationFileNameWithoutExtension);

                            //CHECK IF THE PATH IS LONGPATH, IF SO CREATE THE SHORTPATH.
                            isLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destinationFilePath);

                            //REMOVE INVALID CHARECTERS FRM FILEPATH
                            destinationFilePath = RemoveInvalidCharsFromFilePath(destinationFilePath);

                            //CREATE DIRECTORY if doesn't exist
                            if (!Directory.Exists(destinationFilePath))
                            {
                                Directory.CreateDirectory(destinationFilePath);
                            }
                        }
                        catch (System.IO.IOException)
                        {
                        }
                        catch (Exception)
                        {
                            destinationFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\Attach";
                            if (!Directory.Exists(destinationFilePath)) Directory.CreateDirectory(destinationFilePath);
                        }

                        //try saving the Attachment(s)
                        if (p_attach != null)
                        {
                            // The file name comes from Name, else Filename, else the fixed name
                            // Attachment, cleaned of invalid file-name characters. The full path
                            // is then cleaned and length-checked again. That check can move it
                            // into the BRASATRO folder or add a (n) suffix when the file already
                            // exists.
                            if (!string.IsNullOrEmpty(p_attach.Name))
                                attachmentPath = destinationFilePath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                            else if (!string.IsNullOrEmpty(p_attach.Filename))
                                attachmentPath = destinationFilePath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            else
                                attachmentPath = destinationFilePath + "\\Attachment";

                            // REMOVE INVALID CHARS FROM PATH
                            attachmentPath = RemoveInvalidCharsFromFilePath(attachmentPath);

                            // GET SOTR FILE PATH IF LONG PATH EXISTS
                            isLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attachmentPath);

                            //*******SAVE ATTACHEMNT***************
                            p_attach.Save(attachmentPath, true);
                            
                            // Builds temp_AttachmentPath from the folder the file was saved in.
                            // Normally it is that folder's last segment plus the cleaned name, so
                            // D:\Out\Msg1\a.pdf gives Msg1\a.pdf. When that folder is BRASATRO and
                            // Name is set, the whole directory is kept instead.
                            attachmentPath = System.IO.Path.GetDirectoryName(attachmentPath);
                            temp_AttachmentPath = attachmentPath.Remove(0, attachmentPath.LastIndexOf(@"\") + 1);

                            if (temp_AttachmentPath != "BRASATRO")
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    temp_AttachmentPath = temp_AttachmentPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else
                                    temp_AttachmentPath = temp_AttachmentPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    temp_AttachmentPath = attachmentPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else
                                    temp_AttachmentPath = temp_AttachmentPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }
                        }
                        // Reached after a successful save and also when p_attach is null, so a
                        // null attachment counts as success.
                        m_bRet = true;
                        break;
                    }
                    catch (Exception oEx)
                    {
                        // An error from path building or saving is logged and reported as false,
                        // and the loop ends.
                        m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder :: ", oEx);
                        m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder", " StackTrace:: " + oEx.StackTrace);
                        m_bRet = false;
                        break;
                    }
                }
            }
            catch (Exception oEx)
            {
                m_bRet = false;
                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder :: ", oEx);
                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder", " StackTrace:: " + oEx.StackTrace);
            }
            return m_bRet;
        }


        /// <summary>
        /// Saves every attachment of p_Params.objGenericMsgItem into a new folder named after
        /// DestinationFileNameWithoutExtension. It returns true when the item has no attachments.
        /// It also returns true without writing anything when p_diskFullInfo is false.
        /// </summary>
        public bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, bool p_diskFullInfo)
        {
            bool m_bRet = true;
            string destinationFilePath = null;
            System.IO.FileStream oFileStream = null;
            bool isLongPath = false;
            try
            {
                while (p_diskFullInfo == true)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            destinationFilePath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            destinationFilePath = destinationFilePath + "\\" + p_Params.DestinationFileNameWithoutExtension;
                            isLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destinationFilePath);
                            destinationFilePath = RemoveInvalidCharsFromFilePath(destinationFilePath);
                            try
                            {
                                // While the folder exists, a (n) suffix is added to the base name,
                                // so each item's attachments get their own folder. For example, if
                                // Report and Report(1) both exist, the folder becomes Report(2).
                                counter = 1;
                                string fileName = destinationFilePath;
                                while (Directory.Exists(destinationFilePath))
                                {
                                    destinationFilePath = fileName + "(" + counter++ + ")";
                                }
                                if (!Directory.Exists(destinationFilePath)) Directory.CreateDirectory(destinationFilePath);
                            }
                            catch (System.IO.IOException)
                            {
                            }
                            catch (Exception e)
                            {
                                // Folder-creation errors other than IOException are logged, and
                                // the attachments are still written to the computed folder. An
                                // IOException is ignored silently.
                                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder :: ", e);
                                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder", " StackTrace:: " + e.StackTrace);
                            }

                            string attachmentFullPath = null;
                            foreach (TORTEZA.SysMessagingItems.Attachment attachment in p_Params.objGenericMsgItem.Attachments)
                            {
                                attachmentFullPath = null;
                                // A missing file name becomes Untitled.eml.
                                if (string.IsNullOrEmpty(attachment.FileName))
                                    attachment.FileName = "Untitled.eml";

                                // extension is read here, before the ContactPhoto rename below.
                                // For an embedded message, its lower-cased runtime type name
                                // chooses the extension: contacts get .Vcf, appointments .ics, and
                                // journals, tasks and notes .eml. Other types keep
                                // attachment.Extension unchanged.
                                string extension = Path.GetExtension(attachment.FileName);
                                if (string.IsNullOrEmpty(extension) && attachment.FileName == "ContactPhoto")
                                    attachment.FileName = attachment.FileName + ".jpg";
                                string itemType = attachment.EmbeddedMessage != null ? attachment.EmbeddedMessage.GetType().ToString().ToLower() : string.Empty;
                                if (itemType.Equals("torteza.sysmessagingitems.contactitem"))
                                    attachment.Extension = ".Vcf";
                                else if (itemType.Equals("torteza.sysmessagingitems.appointmentitem"))
                                    attachment.Extension = ".ics";
                                else if (itemType.Equals("torteza.sysmessagingitems.journalitem"))
                                    attachment.Extension = ".eml";
                                else if (itemType.Equals("torteza.sysmessagingitems.taskitem"))
                                    attachment.Extension = ".eml";
                                else if (itemType.Equals("torteza.sysmessagingitems.noteitem"))
                                    attachment.Extension = ".eml";

                                // A name that already has an extension is used as is; otherwise
                                // attachment.Extension is appended. For example, FileName Minutes
                                // with an embedded appointment gives Minutes.ics.
                                if (!string.IsNullOrEmpty(extension))
                                    attachmentFullPath = destinationFilePath + "\\" + RemoveInvalidCharsFromFileName(attachment.FileName);
                                else
                                    attachmentFullPath = destinationFilePath + "\\" + RemoveInvalidCharsFromFileName(attachment.FileName + attachment.Extension);

                                attachmentFullPath = RemoveInvalidCharsFromFilePath(attachmentFullPath);
                                isLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attachmentFullPath);

                                // An embedded Mail is rebuilt as a file through MailManipulator:
                                // as .eml when Extension is empty or .eml, as .msg when it is
                                // .msg. With any other extension nothing is written for it. Every
                                // other attachment is written from AsArray, and FileMode.Create
                                // replaces any file already at that path. A null AsArray leaves an
                                // empty file.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator convertMailItem = new MailManipulator();
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {
                                        TORTEZA.SysMessagingItems.Mail mailItem = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;
                                        convertMailItem.convertEmailItemToEml(ref mailItem, attachmentFullPath, attachmentFullPath);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {
                                        TORTEZA.SysMessagingItems.Mail mailItem = (TORTEZA.SysMessagingItems.Mail)attachment.EmbeddedMessage;
                                        convertMailItem.convertEmailItemToMsg(ref mailItem, attachmentFullPath, attachmentFullPath);
                                    }
                                }
                                else
                                {
                                    using (oFileStream = new System.IO.FileStream(attachmentFullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        if (attachment.AsArray != null)
                                            oFileStream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                    }
                                }

                            }
                        }
                        m_bRet = true;
                        break;
                    }
                    catch (Exception oEx)
                    {
                        // Any failure stops the remaining attachments and returns false without
                        // logging; the disk-space message check leads to the same result.
                        if (oEx.Message.Contains("There is not enough space on the disk"))
                        {
                            m_bRet = false;
                            break;
                        }
                        else
                        {
                            m_bRet = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                m_bRet = false;
                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder :: ", oEx);
                m_objLogFile.LogError(CLASS_NAME, "->SaveAllAttachmentsToDestFolder", " StackTrace:: " + oEx.StackTrace);
            }
            finally
            {
                // The using block has already disposed the last stream, and calling Dispose again
                // on a FileStream has no effect.
                if (oFileStream != null)
                {
                    oFileStream.Dispose();
                    oFileStream = null;
                }
            }
            return m_bRet;
        }

        /// <summary>
        /// Sets teh file path
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(String ShortFolderPath, ref String DestinationFilePath)
        {
            // Rewrites DestinationFilePath so it neither names an existing file nor exceeds 242
            // characters, and returns true only when the length rule applied. The path is first
            // made unique, then split into name and extension at the last dot. If the file name
            // has no dot, Substring throws, and the catch keeps the whole name and leaves FileExt
            // null, which concatenates as nothing.
            bool IsPathExceed = false;
            string sTemp_DestinationFilePath = DestinationFilePath;
            string FileName = null, FileExt = null;
            try
            {
                if (!string.IsNullOrEmpty(sTemp_DestinationFilePath))
                {
                    if (File.Exists(sTemp_DestinationFilePath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(sTemp_DestinationFilePath);
                        sTemp_DestinationFilePath = DestinationFilePath;
                    }

                    FileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        FileName = FileName.Substring(0, FileName.LastIndexOf('.'));
                        FileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));

                    }
                    catch (Exception)
                    {
                    }
                    // Over 242 characters, the file moves to a BRASATRO subfolder of
                    // ShortFolderPath, or of its own parent folder when ShortFolderPath is empty.
                    // That subfolder is created if missing.
                    if (DestinationFilePath.Length > 242)
                    {
                        IsPathExceed = true;
                    }
                    if (IsPathExceed)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }

                        sTemp_DestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\BRASATRO\\" + FileName;
                        if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\BRASATRO\\"))
                        {
                            Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\BRASATRO");
                        }
                        // If the path is still too long, the name loses one character at a time
                        // until the path without the extension fits, stopping at one character.
                        // For example, a 250-character path with a 20-character name loses 8
                        // characters. The extension is added after this check, and the result is
                        // made unique again.
                        int FileNameLenfth = FileName.Length;
                        if (sTemp_DestinationFilePath.Length > 242)
                        {
                            while (sTemp_DestinationFilePath.Length > 242)
                            {
                                if (FileNameLenfth == 1)
                                {
                                    break;
                                }
                                sTemp_DestinationFilePath = ShortFolderPath.TrimEnd('\\') + "\\BRASATRO\\" + FileName.Substring(0, FileNameLenfth - 1);
                                FileNameLenfth--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = sTemp_DestinationFilePath + FileExt;
                        }

                        string temp_DestinationFilePath = sTemp_DestinationFilePath + FileExt;
                        if (File.Exists(temp_DestinationFilePath))
                        {
                            temp_DestinationFilePath = CreateNewFileIsFileExistAlready(temp_DestinationFilePath);
                            sTemp_DestinationFilePath = temp_DestinationFilePath;
                        }
                        else
                            sTemp_DestinationFilePath = sTemp_DestinationFilePath + FileExt;
                    }
                    else
                    {
                        // A path within the limit keeps its possibly renamed form, and the method
                        // returns false.
                        sTemp_DestinationFilePath = DestinationFilePath;
                    }
                }

                // A null or empty input passes through unchanged and the method returns false.
                DestinationFilePath = sTemp_DestinationFilePath;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetShortFilePathIfExceedsLongPath", "Exception : " + ex);
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            return IsPathExceed;
        }

        /// <summary>
        /// If file with same name exist then create new one.
        /// </summary>
        internal string CreateNewFileIsFileExistAlready(string p_strFilePath)
        {
            // Returns the input when no file exists at that path. Otherwise it inserts (n) before
            // the extension, counting from 1 until a free name is found; with a.csv and a(1).csv
            // present, it returns a(2).csv. Only files are checked, not directories. On an
            // exception, the last path tried is returned.
            const string funName = "CreateNewFileIsFileExistAlready";
            string m_SourceFolderPath = string.Empty;
            string strFileName = string.Empty;
            string strFileFormat = string.Empty;
            int iCount = 1;
            try
            {
                strFileName = Path.GetFileNameWithoutExtension(p_strFilePath);
                m_SourceFolderPath = Path.GetDirectoryName(p_strFilePath);
                strFileFormat = Path.GetExtension(p_strFilePath);

                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = m_SourceFolderPath + "\\" + strFileName + "(" + iCount++ + ")" + strFileFormat;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, funName, "Exception : " + ex);
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            return p_strFilePath;

        }

        /// <summary>
        /// Invalid Charecters from file paths
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        public String RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string localFile = null;
            string path = null;
            try
            {
                // The part before the first backslash, such as the drive C:, is kept as is so its
                // colon survives. Everything from that backslash on has invalid path characters
                // and * " ? / > < : replaced by _, so C:\a:b\c?.txt becomes C:\a_b\c_.txt.
                // Backslashes are kept. A null path, or one with no backslash, makes Substring
                // fail; the error is logged and an empty string is returned.
                path = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                localFile = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (char invalidChar in Path.GetInvalidPathChars())
                {
                    localFile = localFile.Replace(invalidChar, '_');
                }
                localFile = localFile.Replace("*", "_");
                localFile = localFile.Replace("\"", "_");
                localFile = localFile.Replace("?", "_");
                localFile = localFile.Replace("/", "_");
                localFile = localFile.Replace(">", "_");
                localFile = localFile.Replace("<", "_");
                localFile = localFile.Replace(":", "_");
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "RemoveInvalidCharsFromFilePath", "Exception : " + ex);
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            return path + localFile;
        }

        /// <summary>
        /// Invalid Charecters from file name
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Replaces every character that is invalid in a file name, including backslash, slash
            // and colon, with _, so the result is a single path segment; a/b:c.txt becomes
            // a_b_c.txt. A null input fails on the first Replace, which is logged, and null is
            // returned.
            string localfile = filename;
            try
            {
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    localfile = localfile.Replace(invalidChar, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME + "->", "RemoveInvalidCharsFromFileName :: ", ex);
                m_objLogFile.LogError(CLASS_NAME + "->", "RemoveInvalidCharsFromFileName", "StackTrace :: " + ex.StackTrace);
            }
            return localfile;
        }

        /// <summary>
        /// Converts RTF text to plain text by turning it into HTML through MailManipulator and then
        /// stripping the markup. On any error, including null input, the original object is
        /// returned unchanged.
        /// </summary>
        public object get_rtf_content_to_plaint_text(object p_temp_data)
        {
            MailManipulator convertMailItem = null;
            try
            {
                convertMailItem = new MailManipulator();
                return convertMailItem.StripHTML(convertMailItem.Convert_RTF_to_HTML_UsingAspose(p_temp_data.ToString()));
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME + "->", "get_rtf_content_to_plaint_text", "StackTrace :: " + ex.StackTrace);
            }
            return p_temp_data;
        }
        #endregion

    }
}
