/*
 * Turns one mail item into a row of CSV values for the note class and hands it to the CSV
 * exporter. The mail's EML file is parsed by Aspose.Email for subject, sender, priority,
 * attachments, headers and body, and by Chilkat for recipients and the return-receipt flag. Size,
 * dates and the unread flag come from the Mail object. A switch resolves each configured column,
 * and a MailBee parse drives attachment saving and fills p_objParams.AttachmentsName. The row is
 * written and its path recorded only when p_diskFullInfo is true.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using System.Collections;
using CSVExport;
using TORTEZA.SysMessagingItems;

namespace CSVWriter
{
    /// <summary>
    /// Defines the <see cref="MailsCSV" />
    /// </summary>
    class MailsCSV : CSVBaseClass
    {

        /// <summary>
        /// Defines the CLASS_NAME
        /// </summary>
        private static string CLASS_NAME = "MailsToCSV";

        /// <summary>
        /// Defines the m_objLogFile
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(CLASS_NAME);


        /// <summary>
        /// Defines the f_DicMailProperties
        /// </summary>
        private Dictionary<string, string> f_DicMailProperties = new Dictionary<string, string>();

        /// <summary>
        /// Defines the m_header_content
        /// </summary>
        private Dictionary<string, CSVParams> m_header_content = null;

        /// <summary>
        /// Defines the m_add_item_csv_export
        /// </summary>
        private CSVExport.CSVExport m_add_item_csv_export = null;

        /// <summary>
        /// Defines the exportInstance
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();

        /// <summary>
        /// Defines the _object_WriterParams
        /// </summary>
        CreateWriterParams _object_WriterParams = null;

        /// <summary>
        /// Defines the m_CSV_Size
        /// </summary>
        private long m_CSV_Size = 0;

        /// <summary>
        /// Defines the m_Saved_file_path
        /// </summary>
        string m_Saved_file_path = string.Empty;

        /// <summary>
        /// Defines the DestinationFolderPath
        /// </summary>
        string DestinationFolderPath = string.Empty;

        /// <summary>
        /// Defines the m_item_added
        /// </summary>
        private bool m_item_added = false;

        /// <summary>
        /// Defines the Subject
        /// </summary>
        string Subject = string.Empty;

        /// <summary>
        /// Defines the PlainTextBody1
        /// </summary>
        string PlainTextBody1 = string.Empty;

        /// <summary>
        /// Defines the PlainTextBody2
        /// </summary>
        string PlainTextBody2 = string.Empty;

        /// <summary>
        /// Defines the PlainTextBody3
        /// </summary>
        string PlainTextBody3 = string.Empty;

        /// <summary>
        /// Set on each call from the return-receipt flag of the Chilkat parse, and written as
        /// "True" or "False" in the ReturnReceipt column.
        /// </summary>
        bool ReturnReceipt;
        /// <summary>
        /// Holds the mail's UnRead flag; ReadStatus writes its inverse, and UnReadStatus writes it
        /// as is.
        /// </summary>
        bool ReadUnRead;


        /// <summary>
        /// Initializes a new instance of the <see cref="MailsCSV"/> class.
        /// </summary>
        /// <param name="p_objCreateParam">The p_objCreateParam<see cref="CreateWriterParams"/></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MailsCSV(CreateWriterParams p_objCreateParam)
        {
            // The parameters are kept for createCSVFiles on each save, and the header map is read
            // per call under the IPM_NOTE key.
            _object_WriterParams = p_objCreateParam;
            m_header_content = p_objCreateParam.csv_headers;
        }

        /// <summary>
        /// The SaveMail
        /// </summary>
        /// <param name="p_objParams">The p_objParams<see cref="CreateParams"/></param>
        /// <param name="SavedFilePath">The SavedFilePath<see cref="string"/></param>
        /// <param name="p_diskFullInfo">The p_diskFullInfo<see cref="bool"/></param>
        /// <param name="p_objFolder">The p_objFolder<see cref="Folder"/></param>
        /// <param name="f_InfoObj">The f_InfoObj<see cref="ItemInfo"/></param>
        /// <returns>The <see cref="bool"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SaveMail(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {
            // Stays true when p_diskFullInfo is false, since then no row is written.
            bool isSavedSuccess = true;
            const string func_name = "SaveMail";
            // Reassigned from m_Saved_file_path just before returning.
            SavedFilePath = null;
            // Asks the base class to prepare the mail CSV output under the key "NOTE" in
            // exportInstance, which the next line reads back.
            createCSVFiles("NOTE", p_objFolder, _object_WriterParams, exportInstance);
            exportInstance.TryGetValue("NOTE", out m_add_item_csv_export);

            Mail objMail = (Mail)p_objParams.objGenericMsgItem;
            DestinationFolderPath = p_objParams.DestinationFolderPath;

            string eml_file_path = objMail.m_strEMLFilePath;

            // Integer division gives whole kilobytes rounded down: a 5000-byte mail gives 4, and
            // anything under 1024 bytes gives 0.
            int int_msgsize = objMail.Size / 1024;
            DateTime CreationTime = objMail.CreationTime;
            DateTime LastModificationTime = objMail.LastModificationTime;
            DateTime ReceivedDateTime = objMail.ReceivedDateTime;
            DateTime SentOn = objMail.SentOn;

            // UnRead feeds both read-status columns.
            ReadUnRead = objMail.UnRead;
            Subject = objMail.Subject;
            // The overflow body parts are cleared per call because the body columns fill them only
            // for long bodies. Without this reset, a short mail would repeat the previous mail's
            // overflow text.
            PlainTextBody2 = string.Empty;
            PlainTextBody3 = string.Empty;

            Aspose.Email.MailMessage msg = null;
            Aspose.Email.Mime.HeaderCollection headers = null;

            // This load and the Chilkat one sit outside the per-column try, so an EML file that
            // Aspose cannot load makes SaveMail throw to its caller instead of writing a row.
            msg = Aspose.Email.MailMessage.Load(eml_file_path);

            // A fresh map per call keeps the previous mail's columns out of this row; Add would
            // throw on a key already present.
            f_DicMailProperties = new Dictionary<string, string>();

            Chilkat.Email message_mime = new Chilkat.Email();
            message_mime.LoadEml(eml_file_path);
            // The Chilkat parse is the only source of the return-receipt flag and of the recipient
            // lists below.
            ReturnReceipt = message_mime.ReturnReceipt;

            int i = 0;
            string mail_to = string.Empty;

            // The fallback matters for attachment paths, which use Subject as their folder name.
            if (string.IsNullOrEmpty(Subject))
                Subject = "No Subject";

            // Doubled backslashes after a non-space character become one, while a leading UNC pair
            // is kept: "D:\\out" becomes "D:\out".
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))

                DestinationFolderPath = System.Text.RegularExpressions.Regex.Replace(p_objParams.DestinationFolderPath, @"(?<=\S)\\\\", @"\");

            // Recipients are read until GetTo returns null. Each gets a leading space, and all but
            // the last get a trailing comma, so "a@x" and "b@y" give " a@x, b@y". With no
            // recipients the value is an empty string.
            while (message_mime.GetTo(i) != null)
            {
                if (i < message_mime.NumTo - 1)
                    mail_to = mail_to + " " + message_mime.GetTo(i) + ",";
                else
                    mail_to = mail_to + " " + message_mime.GetTo(i);
                i++;
            }
            // Semicolons inside any returned entry become ", " as well.
            mail_to = mail_to.Replace(";", ", ");


            i = 0;
            string mail_cc = string.Empty;
            // Cc is built the same way as To: the loop stops when GetCC returns null, and NumCC
            // leaves the last entry without a comma.
            while (message_mime.GetCC(i) != null)
            {
                if (i < message_mime.NumCC - 1)
                    mail_cc = mail_cc + " " + message_mime.GetCC(i) + ",";
                else
                    mail_cc = mail_cc + " " + message_mime.GetCC(i);
                i++;
            }
            mail_cc = mail_cc.Replace(";", ", ");

            i = 0;
            string mail_bcc = string.Empty;
            // Bcc follows the same pattern, using GetBcc and NumBcc.
            while (message_mime.GetBcc(i) != null)
            {
                if (i < message_mime.NumBcc - 1)
                    mail_bcc = mail_bcc + " " + message_mime.GetBcc(i) + ",";
                else
                    mail_bcc = mail_bcc + " " + message_mime.GetBcc(i);
                i++;
            }
            mail_bcc = mail_bcc.Replace(";", ", ");

            // Column names come from the IPM_NOTE header entry; only names matching a case below
            // get a value, and any other name is written as an empty string.
            foreach (var item in m_header_content[IPMClassType.IPM_NOTE.ToString()].properties.Keys)
            {
                // Starts as an empty string, so unmatched or empty columns write "" and the
                // attachment and header loops have a base to append to.
                object field_value = new object();
                field_value = "";

                try
                {
                    switch (item)
                    {
                        case "Subject":
                            if (!string.IsNullOrEmpty(msg.Subject))

                                field_value = msg.Subject;

                            break;

                        case "From":
                            // A sender that cannot be read, such as a missing From, is swallowed
                            // here without logging and leaves the column empty.
                            try
                            {
                                // The address is written with the display name in parentheses,
                                // such as "a@x (Sales)"; only the display name is written when
                                // there is no address.
                                if (!string.IsNullOrEmpty(msg.From.Address))

                                    field_value = msg.From.Address + " (" + msg.From.DisplayName + ")";

                                else if (!string.IsNullOrEmpty(msg.From.DisplayName))

                                    field_value = msg.From.DisplayName;

                            }
                            catch (Exception)
                            {
                            }
                            break;

                        case "To":
                            if (!string.IsNullOrEmpty(mail_to))

                                field_value = mail_to;

                            break;

                        case "Cc":
                            if (!string.IsNullOrEmpty(mail_cc))
                                field_value = mail_cc;
                            break;

                        case "Bcc":
                            if (!string.IsNullOrEmpty(mail_bcc))
                                field_value = mail_bcc;
                            break;

                        case "AttachmentPath":
                            // A mail with no Aspose attachments leaves the column empty and skips
                            // attachment saving entirely.
                            if (msg.Attachments.Count > 0)
                            {
                                for (int j = 0; j < msg.Attachments.Count; j++)
                                {
                                    // Each path is DestinationFolderPath, Subject and the
                                    // attachment name joined by backslashes, followed by " ,
                                    // ". The final separator is then cut back by dropping the last
                                    // six characters.
                                    field_value = field_value + DestinationFolderPath + "\\" + Subject + "\\" + msg.Attachments[j].Name + " ,     ";
                                }
                                field_value = field_value.ToString().Substring(0, field_value.ToString().Length - 6);

                                // AttachmentsName is replaced with a new list here, so it holds
                                // names from this mail only.
                                ArrayList attachments = new ArrayList();
                                p_objParams.AttachmentsName = new ArrayList();
                                MailBee.Mime.MailMessage objMessagee = null;
                                objMessagee = new MailBee.Mime.MailMessage();
                                objMessagee.LoadMessage(eml_file_path);
                                // objMail.Attachments is wrapped in a one-element list and taken
                                // back out, so attchmentsList is that same collection viewed as an
                                // ArrayList.
                                attachments.Add(objMail.Attachments);
                                ArrayList attchmentsList = (ArrayList)attachments[0];
                                int numAttchments = 0;
                                MailBee.Mime.AttachmentCollection attachMailCol = objMessagee.Attachments;
                                MailBee.Mime.Attachment objAttach = null;
                                // A non-zero MailBee count overrides the count from the Mail
                                // object, so the loop follows the MailBee parse whenever that
                                // parse found attachments.
                                if (attchmentsList != null && attchmentsList.Count > 0)
                                    numAttchments = attchmentsList.Count;
                                if (attachMailCol != null && attachMailCol.Count > 0)
                                    numAttchments = attachMailCol.Count;

                                if (numAttchments > 0)
                                {
                                    for (int j = 0; j < numAttchments; j++)
                                    {
                                        string fileName = null;
                                        // Indexes past the MailBee collection are skipped, which
                                        // matters when the count came from the Mail object
                                        // instead.
                                        if (attachMailCol.Count > 0 && attachMailCol.Count > j)
                                        {
                                            objAttach = attachMailCol[j];
                                        }
                                        else
                                            continue;
                                        string attachmentext = System.IO.Path.GetExtension(objAttach.Filename);

                                        // An attachment without a file name is recorded as
                                        // "Attach".
                                        if (!string.IsNullOrEmpty(objAttach.Filename))
                                        {
                                            fileName = objAttach.Filename;
                                        }
                                        else
                                        {
                                            fileName = "Attach";
                                        }

                                        if ((System.IO.Path.GetExtension(objAttach.Filename) == null) || (System.IO.Path.GetExtension(objAttach.Filename) == ""))
                                        {
                                            if ((attachmentext != null) && (fileName != null))
                                            {
                                                if (!string.IsNullOrEmpty(fileName))
                                                {
                                                    if (string.IsNullOrEmpty(System.IO.Path.GetExtension(fileName)) && (!string.IsNullOrEmpty(attachmentext)))
                                                    {
                                                        fileName = fileName + attachmentext;
                                                    }
                                                }
                                                else
                                                {
                                                    fileName = "Attach.eml";
                                                }

                                            }

                                        }



                                        // An attachment named exactly "winmail.dat"
                                        // (case-sensitive comparison) is neither saved nor listed.
                                        if (string.Compare(fileName, "winmail.dat") == 0)
                                            continue;
                                        // Names longer than 104 characters are cut to their first
                                        // 96 characters plus the extension after the last dot. A
                                        // 120-character name ending ".pdf" becomes 96 characters
                                        // plus ".pdf", 100 in all, and a name without a dot is cut
                                        // to 96.
                                        if (fileName.Length - 4 > 100)
                                        {
                                            string fileExtension = string.Empty;
                                            if (fileName.Contains("."))
                                                fileExtension = fileName.Substring(fileName.LastIndexOf("."));

                                            fileName = fileName.Substring(0, 96) + fileExtension;
                                        }
                                        // Saving is handed to the base class with the MailBee
                                        // attachment; the possibly shortened fileName is only
                                        // recorded in AttachmentsName.
                                        SaveAllAttachmentsToDestFolder(p_objParams, objAttach, true);
                                        p_objParams.AttachmentsName.Add(fileName);
                                    }
                                }


                            }
                            break;


                        case "AbsoluteFilePath":
                            // DestinationFolderPath and the folder's m_folderPath are joined with
                            // no separator, then "_Mails.csv" is added, so "D:\out\" and "Inbox"
                            // give "D:\out\Inbox_Mails.csv".
                            if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))

                                field_value = DestinationFolderPath + p_objFolder.m_folderPath + "_Mails.csv";

                            break;
                        case "Size":
                            // An int's text is never empty, so the kilobyte size is always
                            // written; the same holds for the DateTime columns below.
                            if (!string.IsNullOrEmpty(int_msgsize.ToString()))

                                field_value = int_msgsize;

                            break;
                        case "Importance":
                            // The Aspose priority value is stored, and its text is what reaches
                            // the row.
                            if (!string.IsNullOrEmpty(msg.Priority.ToString()))

                                field_value = msg.Priority;

                            break;
                        case "CreationTime":
                            // DateTime values are stored as objects and become text through
                            // ToString when added to the row, so they follow the current culture's
                            // format.
                            if (!string.IsNullOrEmpty(CreationTime.ToString()))

                                field_value = CreationTime;

                            break;
                        case "LastModificationTime":
                            if (!string.IsNullOrEmpty(LastModificationTime.ToString()))

                                field_value = LastModificationTime;

                            break;
                        case "ReceivedDateTime":
                            if (!string.IsNullOrEmpty(ReceivedDateTime.ToString()))

                                field_value = ReceivedDateTime;

                            break;
                        case "SentOn":
                            if (!string.IsNullOrEmpty(SentOn.ToString()))

                                field_value = SentOn;

                            break;

                        case "ReturnReceipt":
                            // Chilkat's flag is written as the text "True" or "False".
                            if (ReturnReceipt)
                            {
                                field_value = "True";
                            }

                            else
                            {
                                field_value = "False";
                            }
                            break;

                        case "ReadStatus":
                            // ReadStatus is the inverse of the Mail object's UnRead flag, while
                            // UnReadStatus below writes that flag directly.
                            if (ReadUnRead)
                            {
                                field_value = "False";
                            }
                            else
                            {
                                field_value = "True";
                            }
                            break;


                        case "UnReadStatus":
                            if (ReadUnRead)
                            {
                                field_value = "True";
                            }

                            else

                            {
                                field_value = "False";
                            }

                            break;
                        case "InternetHeader":
                            // With ShowInternetHeader set, every header is listed. Otherwise a
                            // fixed set is first removed from the Aspose message itself, and the
                            // remaining headers are listed.
                            if (p_objParams.ShowInternetHeader)
                            {
                                if (!string.IsNullOrEmpty(msg.Headers.ToString()))
                                {
                                    headers = msg.Headers;
                                    // Each header is written as "name : value , " using only its
                                    // first value, so the text ends with a trailing " , ".
                                    for (var k = 0; k < headers.Count; k++)
                                    {
                                        var header = headers.AllKeys;
                                        var value = headers.GetValues(header[k]);

                                        field_value = field_value + header[k] + " : " + value[0] + " , ";



                                    }
                                }
                            }
                            else
                            {
                                // completely removing headers from msg not just string
                                if (!string.IsNullOrEmpty(msg.Headers.ToString()))
                                {
                                    msg.Headers.Remove("Message-ID");
                                    msg.Headers.Remove("X-Mailer");
                                    msg.Headers.Remove("X-MIMETrack");
                                    msg.Headers.Remove("X-Notes-Item");
                                    msg.Headers.Remove("CKX-Bounce-Address");
                                    msg.Headers.Remove("FromAddress");
                                    msg.Headers.Remove("Content-Disposition");
                                    msg.Headers.Remove("Importance");
                                    msg.Headers.Remove("Priority");
                                    msg.Headers.Remove("Sensitivity");
                                    msg.Headers.Remove("Content-Transfer-Encoding");
                                    msg.Headers.Remove("Status");
                                    msg.Headers.Remove("Final-Recipient");
                                    msg.Headers.Remove("Reporting – MTA");
                                    msg.Headers.Remove("Content-ID");
                                    msg.Headers.Remove("Disposition-Notification-To");

                                    // The remaining headers are listed in the same "name : first
                                    // value , " form as above.
                                    headers = msg.Headers;
                                    for (var k = 0; k < headers.Count; k++)
                                    {
                                        var header = headers.AllKeys;
                                        var value = headers.GetValues(header[k]);
                                        field_value = field_value + header[k] + " : " + value[0] + " , ";
                                    }
                                }

                            }
                            break;

                        case "PlainTextBody(1)":
                            // Bodies over 30000 characters are spread across the three body
                            // columns. A 70000-character body gives 30000 here, 30000 in
                            // PlainTextBody(2) and 10000 in PlainTextBody(3); anything past 60000
                            // stays uncut in the third column.
                            if (!string.IsNullOrEmpty(msg.Body))
                            {


                                // Stored in fields because the PlainTextBody(2) and (3) cases read
                                // the overflow left here, so the header map must yield
                                // PlainTextBody(1) before them.
                                PlainTextBody1 = msg.Body;

                                if (PlainTextBody1.Length > 30000)
                                {
                                    PlainTextBody2 = PlainTextBody1.Substring(30000);
                                    PlainTextBody1 = PlainTextBody1.Substring(0, 30000);
                                }
                                field_value = PlainTextBody1;


                            }
                            break;

                        case "PlainTextBody(2)":
                            if (!string.IsNullOrEmpty(PlainTextBody2))
                            {
                                // Splits the remainder again at 30000 characters and leaves the
                                // rest for PlainTextBody(3).
                                if (PlainTextBody2.Length > 30000)
                                {
                                    PlainTextBody3 = PlainTextBody2.Substring(30000);
                                    PlainTextBody2 = PlainTextBody2.Substring(0, 30000);
                                }
                                field_value = PlainTextBody2;
                            }
                            break;

                        case "PlainTextBody(3)":
                            if (!string.IsNullOrEmpty(PlainTextBody3))
                                field_value = PlainTextBody3;
                            break;
                    }

                    // ToString turns whatever was stored into text, such as the kilobyte number,
                    // the priority value or a formatted DateTime.
                    f_DicMailProperties.Add(item, field_value.ToString());
                }
                catch (Exception ex1)
                {
                    // A failing column is logged and written empty, discarding any partly built
                    // value, so every configured column still gets an entry.
                    field_value = "";
                    m_objLogFile.LogError(CLASS_NAME, "->" + func_name + " :: ", ex1); m_objLogFile.LogError(CLASS_NAME, "->" + func_name, " StackTrace:: " + ex1.StackTrace);
                    f_DicMailProperties.Add(item, field_value.ToString());

                }

                finally
                {

                    field_value = null;

                }
            }

            // The row is written only when p_diskFullInfo is true. The exporter's size check runs
            // first and receives m_CSV_Size, which this class leaves at 0.
            if (p_diskFullInfo == true)
            {
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                // AddEntry's result becomes both the return value and m_item_added.
                isSavedSuccess = m_item_added = m_add_item_csv_export.AddEntry(f_DicMailProperties);

                // m_Saved_file_path keeps this path across calls, so a later call with
                // p_diskFullInfo false still returns the last written file through SavedFilePath.
                f_InfoObj.SavedFilePath = m_Saved_file_path = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                if (f_DicMailProperties != null)

                {
                    f_DicMailProperties = null;

                }
            }
            SavedFilePath = m_Saved_file_path;
            // The Aspose message is disposed only after every column has been read, since the
            // attachment, header and body cases all use it.
            msg.Dispose();
            return isSavedSuccess;
        }
    }


}
