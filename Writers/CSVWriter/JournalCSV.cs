/*
 * Turns one journal item into a row of CSV values and hands that row to the CSV exporter kept for
 * the journal class. The column list comes from the csv_headers entry for IPM_JOURNAL. Each column
 * name picks a special case (attachment paths, the CSV file path, the body) or else a public
 * property of the item, read by reflection. Values are gathered into f_DicMailProperties, and a
 * failing column is logged and still written. The row is added, and the output path stored in the
 * caller's ItemInfo, only when p_diskFullInfo is true.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using TORTEZA.SysMessagingItems;
using CSVExport;

namespace CSVWriter
{
    /// <summary>
    /// Defines the <see cref="JournalCSV" />
    /// </summary>
    class JournalCSV : CSVBaseClass
    {
        /// <summary>
        /// Defines the CLASS_NAME
        /// </summary>
        private static string CLASS_NAME = "CalendarToCSV";

        /// <summary>
        /// Defines the m_objLogFile
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(CLASS_NAME);

        /// <summary>
        /// Defines the _object_WriterParams
        /// </summary>
        CreateWriterParams _object_WriterParams = null;

        /// <summary>
        /// Defines the m_header_content
        /// </summary>
        private Dictionary<string, CSVParams> m_header_content = null;

        /// <summary>
        /// Defines the exportInstance
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();

        /// <summary>
        /// Defines the m_add_item_csv_export
        /// </summary>
        private CSVExport.CSVExport m_add_item_csv_export = null;

        /// <summary>
        /// Defines the f_DicMailProperties
        /// </summary>
        private Dictionary<string, string> f_DicMailProperties = new Dictionary<string, string>();

        /// <summary>
        /// Defines the m_item_added
        /// </summary>
        private bool m_item_added = false;

        /// <summary>
        /// Defines the m_CSV_Size
        /// </summary>
        private long m_CSV_Size = 0;

        /// <summary>
        /// Defines the DestinationFolderPath
        /// </summary>
        string DestinationFolderPath = string.Empty;

        /// <summary>
        /// Defines the AttachmentFolder
        /// </summary>
        string AttachmentFolder = string.Empty;

        /// <summary>
        /// Defines the Body
        /// </summary>
        string Body = string.Empty;


        /// <summary>
        /// Initializes a new instance of the <see cref="JournalCSV"/> class.
        /// </summary>
        /// <param name="p_objCreateParam">The p_objCreateParam<see cref="CreateWriterParams"/></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JournalCSV(CreateWriterParams p_objCreateParam)
        {
            // The parameters are kept for createCSVFiles on each save, and the header map is read
            // per call by class key.
            _object_WriterParams = p_objCreateParam;
            m_header_content = p_objCreateParam.csv_headers;
        }

        /// <summary>
        /// The SaveJournals
        /// </summary>
        /// <param name="p_objParams">The p_objParams<see cref="CreateParams"/></param>
        /// <param name="SavedFilePath">The SavedFilePath<see cref="string"/></param>
        /// <param name="p_diskFullInfo">The p_diskFullInfo<see cref="bool"/></param>
        /// <param name="p_objFolder">The p_objFolder<see cref="Folder"/></param>
        /// <param name="f_InfoObj">The f_InfoObj<see cref="ItemInfo"/></param>
        /// <returns>The <see cref="bool"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SaveJournals(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {
            // Stays true when p_diskFullInfo is false, since then nothing is written and no
            // failure can be reported.
            bool isSavedSuccess = true;
            const string func_name = "SaveJournals";
            // Journal saves never set this out value, so the written path is reported only through
            // f_InfoObj.
            SavedFilePath = null;

            // A fresh map per call keeps columns from the previous item out of this row; Add would
            // throw on a key that is already present.
            f_DicMailProperties = new Dictionary<string, string>();

            object field_value;

            var params_type = p_objParams.objGenericMsgItem.GetType();
            DestinationFolderPath = p_objParams.DestinationFolderPath;

            // The lookbehind collapses a doubled backslash only when a non-space character
            // precedes it. So "D:\\out\\j" becomes "D:\out\j", while the leading pair of a
            // "\\server\share" path has nothing before it and is kept.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                DestinationFolderPath = System.Text.RegularExpressions.Regex.Replace(p_objParams.DestinationFolderPath, @"(?<=\S)\\\\", @"\");

            // Attachment paths point into a subfolder named after the item's destination file name
            // without extension.
            AttachmentFolder = p_objParams.DestinationFileNameWithoutExtension;
            JournalItem objJournalItem = (JournalItem)p_objParams.objGenericMsgItem;

            // Copied into a field because the Body column may rewrite it below.
            Body = objJournalItem.Body;
            // Asks the base class to set up the journal CSV output in exportInstance; the next
            // line fetches the exporter under the same class-name key.
            createCSVFiles(IPMClassType.IPM_JOURNAL.ToString(), p_objFolder, _object_WriterParams, exportInstance);
            exportInstance.TryGetValue(IPMClassType.IPM_JOURNAL.ToString(), out m_add_item_csv_export);

            // Column names and order come from the header configuration. A name that is not a
            // public property of the item makes GetProperty return null, the GetValue call then
            // throws, and the catch still writes an entry.
            foreach (var item in m_header_content[IPMClassType.IPM_JOURNAL.ToString()].properties.Keys)
            {
                // Each column starts as an empty string, so the attachment concatenation has a
                // base and a failed column still has a value.
                field_value = new object();
                field_value = "";
                try
                {
                    if (item == "Attachments")
                    {
                        if (p_objParams.objGenericMsgItem.Attachments != null)
                        {
                            // Paths are joined with " , " and the last one gets no separator. For
                            // a.txt and b.pdf under D:\out with folder J1 the value is
                            // "D:\out\J1\a.txt , D:\out\J1\b.pdf". An attachment with neither
                            // FileName nor DisplayName adds nothing.
                            for (int i = 0; i < p_objParams.objGenericMsgItem.Attachments.Count; i++)
                            {
                                Attachment objAttachments = (Attachment)p_objParams.objGenericMsgItem.Attachments[i];

                                if (i == p_objParams.objGenericMsgItem.Attachments.Count - 1)
                                {

                                    // FileName is preferred, and DisplayName is used only when
                                    // FileName is empty.
                                    if (!string.IsNullOrEmpty(objAttachments.FileName))
                                    {

                                        field_value = field_value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachments.FileName;

                                    }
                                    else if (!string.IsNullOrEmpty(objAttachments.DisplayName))
                                    {
                                        field_value = field_value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachments.DisplayName;


                                    }


                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(objAttachments.FileName))
                                    {

                                        field_value = field_value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachments.FileName + " , ";
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachments.DisplayName))
                                    {
                                        field_value = field_value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachments.DisplayName + " , ";
                                    }


                                }
                            }


                            // The backslash collapse is repeated because a destination folder
                            // ending in a backslash, joined with "\\", yields doubled separators
                            // inside each path.
                            if (field_value.ToString().Contains(@"\\"))

                                field_value = System.Text.RegularExpressions.Regex.Replace(field_value.ToString(), @"(?<=\S)\\\\", @"\");
                        }
                        // Attachment saving is handed to the base class each time the Attachments
                        // column is processed, whether or not the item has an attachment list.
                        SaveAllAttachmentsToDestFolder(p_objParams, true);

                    }
                    else if (item == "AbsoluteFilePath")
                    {
                        // Without a destination folder the column stays empty. Otherwise it names
                        // the journal CSV from the folder's m_folderPath, so "D:\out" and "Inbox"
                        // give "D:\out\Inbox_Journals.csv".
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))

                            field_value = DestinationFolderPath + "\\" + p_objFolder.m_folderPath + "_Journals.csv";

                        if (field_value.ToString().Contains(@"\\"))

                            field_value = System.Text.RegularExpressions.Regex.Replace(field_value.ToString(), @"(?<=\S)\\\\", @"\");
                    }
                    else if (item == "Body")
                    {
                        // A null plain body falls back to the RTFBody property, read by reflection
                        // and converted to text by the base class. If both are null, the else
                        // branch reads the null Body property again and the null check below
                        // writes an empty value.
                        if (Body == null && params_type.GetProperty("RTFBody").GetValue(p_objParams.objGenericMsgItem, null) != null)
                        {
                            field_value = get_rtf_content_to_plaint_text(params_type.GetProperty("RTFBody").GetValue(p_objParams.objGenericMsgItem, null));

                        }
                        else if (Body != null && (Body.ToString().Contains("=0D=0A=") || Body.ToString().Contains("=3D") || Body.ToString().Contains("=0D=0A=\n")))
                        {
                            // Encoded line-break sequences become Environment.NewLine and "=3D"
                            // becomes "=". The longest sequence is replaced first so "=0D=0A=\n"
                            // does not leave a stray newline after the shorter match. For example,
                            // "a=3Db=0D=0A=c" becomes "a=b", a newline, then "c".
                            Body = Body.ToString().Replace("=0D=0A=\n", Environment.NewLine);
                            Body = Body.ToString().Replace("=0D=0A=", Environment.NewLine);
                            Body = Body.ToString().Replace("=3D", "=");
                            field_value = Body;
                        }
                        else
                            field_value = params_type.GetProperty(item).GetValue(p_objParams.objGenericMsgItem, null);

                    }




                    else
                        field_value = params_type.GetProperty(item).GetValue(p_objParams.objGenericMsgItem, null);

                    // A null property value is written as an empty string, so every configured
                    // column gets an entry.
                    if (field_value == null)
                    {
                        field_value = "";

                    }

                    f_DicMailProperties.Add(item, field_value.ToString());

                }

                catch (Exception ex1)
                {
                    // On failure the column still gets an entry. It holds whatever field_value
                    // held when the exception was thrown, such as a partly built attachment list,
                    // or the initial empty string.
                    m_objLogFile.LogError(CLASS_NAME, "->" + func_name + " :: ", ex1); m_objLogFile.LogError(CLASS_NAME, "->" + func_name, " StackTrace:: " + ex1.StackTrace);
                    if (field_value == null)
                    {
                        field_value = "";

                    }
                    f_DicMailProperties.Add(item, field_value.ToString());

                }

                finally
                {

                    field_value = null;

                }
            }

            // The row is written only when the caller passes p_diskFullInfo as true; otherwise the
            // collected map is simply replaced on the next call.
            if (p_diskFullInfo == true)
            {

                // Runs the exporter's size check before the row is added, passing m_CSV_Size,
                // which nothing in this class changes from 0.
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                // AddEntry's result becomes both the return value and m_item_added.
                isSavedSuccess = m_item_added = m_add_item_csv_export.AddEntry(f_DicMailProperties);

                // Both the saved and the original path report the exporter's destination CSV file,
                // not a per-item file.
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                if (f_DicMailProperties != null)

                {
                    f_DicMailProperties = null;

                }
            }

            return isSavedSuccess;

        }
    }
}
