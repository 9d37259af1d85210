/*
 * Turns one appointment into a row of its folder's calendar CSV. SaveCalendar casts the generic
 * item to AppointmentItem and has createCSVFiles open or create the APPOINTMENT writer in
 * exportInstance. It then walks the header property names for IPM_APPOINTMENT in csv_headers and
 * fills a dictionary of text values. Most values are read by reflection, and a few code values are
 * mapped to labels. Attachments are written to disk while the AttachmentPath column is built, and
 * the row is appended only when p_diskFullInfo is true.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CSVExport;
using Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CSVWriter
{
    internal class CalendarCSV : CSVBaseClass
    {
        #region Private Variable(s)

        /// <summary>
        /// These hide the base class's CLASS_NAME and m_objLogFile, so code in this class logs as
        /// CalendarToCSV while inherited methods keep the base name.
        /// </summary>
        private static string CLASS_NAME = "CalendarToCSV";
        public static ExceptionLogger m_objLogFile = new ExceptionLogger(CLASS_NAME);
        private CreateWriterParams _object_WriterParams = null;
        private Dictionary<string, CSVParams> m_header_content;
        /// <summary>
        /// Holds one writer per item kind for this instance; createCSVFiles replaces the
        /// APPOINTMENT entry on every SaveCalendar call.
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();
        private CSVExport.CSVExport m_add_item_csv_export = null;

        Dictionary<string, string> f_DicMailProperties = null;
        bool m_item_added = false;
        /// <summary>
        /// This field is not assigned in this class, so split_csv_ifMaxSize_exceed always receives
        /// 0.
        /// </summary>
        private long m_CSV_Size = 0;
        /// <summary>
        /// DestinationFolderPath and Subject are overwritten at the start of each SaveCalendar
        /// call, so values from one call do not reach the next.
        /// </summary>
        string DestinationFolderPath = string.Empty;
        string Subject = string.Empty;

        #endregion Private Variable(s)
        #region Constructor

        public CalendarCSV(CreateWriterParams p_objCreateParam)
        {
            _object_WriterParams = p_objCreateParam;
            m_header_content = p_objCreateParam.csv_headers;
        }
        #endregion Constructor

        #region Methods
        #region convert_calendat_item_from_Outlook_Redemption_To_GenericMail

        /// <summary>
        /// The cast to AppointmentItem is outside any try, so a different item type throws
        /// InvalidCastException to the caller. SavedFilePath is set to null and never reassigned;
        /// the CSV path is reported through f_InfoObj instead. Returns the AddEntry result, or true
        /// when no row is written.
        /// </summary>
        internal bool SaveCalendar(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {
            bool m_bReturn = true;
            String funName = "SaveMail";
            SavedFilePath = null;
            object temp_data;
            Type type = p_objParams.objGenericMsgItem.GetType();
            f_DicMailProperties = new System.Collections.Generic.Dictionary<string, string>();
            TORTEZA.SysMessagingItems.AppointmentItem objCalendarItem = (TORTEZA.SysMessagingItems.AppointmentItem)p_objParams.objGenericMsgItem;

            Subject = objCalendarItem.Subject;
            DestinationFolderPath = p_objParams.DestinationFolderPath;
            // An empty subject becomes No Subject, which then names the attachment folder in the
            // AttachmentPath column.
            if (string.IsNullOrEmpty(Subject))
            {
                Subject = "No Subject";
            }
            // Collapses doubled backslashes that follow a non-space character, so D:\Out\\Cal
            // becomes D:\Out\Cal. The leading \\ of a UNC path has nothing before it and is kept.
            if (p_objParams.DestinationFolderPath.Contains("\\\\"))
                DestinationFolderPath = System.Text.RegularExpressions.Regex.Replace(p_objParams.DestinationFolderPath, @"(?<=\S)\\\\", @"\");

            // TryGetValue leaves m_add_item_csv_export null when csv_headers has no APPOINTMENT
            // entry, because createCSVFiles then stores nothing.
            createCSVFiles("APPOINTMENT", p_objFolder, _object_WriterParams, exportInstance);
            exportInstance.TryGetValue("APPOINTMENT", out m_add_item_csv_export);

            #region populate the f_DicMailProperties dictionary 
            // Each header key yields one entry, even when computing the value throws: the catch
            // adds the key with whatever temp_data held, usually empty, so the row keeps its
            // column count. A key with no matching property makes GetProperty return null, and the
            // resulting exception gives an empty value.
            foreach (string wKey in m_header_content[TORTEZA.SysMessagingItems.IPMClassType.IPM_APPOINTMENT.ToString()].properties.Keys)
            {
                temp_data = new object();
                temp_data = "";
                try
                {
                    // Lists each attachment as DestinationFolderPath\Subject\name, using FileName
                    // or else DisplayName, joined by " , " with no separator after the last.
                    // Attachments with neither name are skipped. For example, a.pdf and b.doc
                    // under subject Plan give ...\Plan\a.pdf , ...\Plan\b.doc. The files
                    // themselves are then written by the base class overload.
                    if (wKey == "AttachmentPath")
                    {
                        if (p_objParams.objGenericMsgItem.Attachments != null)
                        {
                            for (int j = 0; j < p_objParams.objGenericMsgItem.Attachments.Count; j++)
                            {
                                TORTEZA.SysMessagingItems.Attachment attach = (TORTEZA.SysMessagingItems.Attachment)p_objParams.objGenericMsgItem.Attachments[j];
                                if (j == (p_objParams.objGenericMsgItem.Attachments.Count - 1))
                                {
                                    if (!string.IsNullOrEmpty(attach.FileName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        temp_data = temp_data + DestinationFolderPath + "\\" + Subject + "\\" + attach.FileName;
                                    }
                                    else if (!string.IsNullOrEmpty(attach.DisplayName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        temp_data = temp_data + DestinationFolderPath + "\\" + Subject + "\\" + attach.DisplayName;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(attach.FileName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        temp_data = temp_data + DestinationFolderPath + "\\" + Subject + "\\" + attach.FileName + " , ";
                                    }
                                    else if (!string.IsNullOrEmpty(attach.DisplayName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        temp_data = temp_data + DestinationFolderPath + "\\" + Subject + "\\" + attach.DisplayName + " , ";
                                    }
                                }
                            }
                            if (temp_data.ToString().Contains("\\\\"))
                                temp_data = System.Text.RegularExpressions.Regex.Replace(temp_data.ToString(), @"(?<=\S)\\\\", @"\");

                            SaveAllAttachmentsToDestFolder(p_objParams, true);
                        }
                    }
                    else if (wKey == "NetMeetingType")
                    {
                        // Codes 0 to 4 map to labels; any other value leaves the column empty.
                        switch (objCalendarItem.NetMeetingType)
                        {
                            case 0:
                                temp_data = "Appointment";
                                break;
                            case 1:
                                temp_data = "Anniversary";
                                break;
                            case 2:
                                temp_data = "All Day Event";
                                break;
                            case 3:
                                temp_data = "Meeting Invitation";
                                break;
                            case 4:
                                temp_data = "Reminder";
                                break;
                        }
                    }
                    else if (wKey == "BusyStatus")
                    {
                        // Codes 2, 1 and 3 map to Busy, Tentative and Out of Office; any other
                        // value, including 0, is written as Free.
                        if (objCalendarItem.BusyStatus == 2)
                            temp_data = "Busy";
                        else if (objCalendarItem.BusyStatus == 1)
                            temp_data = "Tentative";
                        else if (objCalendarItem.BusyStatus == 3)
                            temp_data = "Out of Office";
                        else
                            temp_data = "Free";
                    }
                    else if (wKey == "Importance")
                    {
                        // 2 is High and 1 is Normal; every other value, including 0, becomes Low.
                        if (objCalendarItem.Importance == 2)
                            temp_data = "High";
                        else if (objCalendarItem.Importance == 1)
                            temp_data = "Normal";
                        else
                            temp_data = "Low";
                    }
                    else if (wKey == "FolderPath")
                    {
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            temp_data = p_objParams.DestinationFolderPath;
                    }
                    else if (wKey == "AbsoluteFilePath")
                    {
                        // Builds the calendar CSV path from DestinationFolderPath and the folder
                        // path, then collapses doubled backslashes as above. An empty
                        // DestinationFolderPath leaves the column empty.
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            temp_data = p_objParams.DestinationFolderPath + "\\" + p_objFolder.m_folderPath + "_Calendars.csv";
                        if (temp_data.ToString().Contains("\\\\"))
                            temp_data = System.Text.RegularExpressions.Regex.Replace(temp_data.ToString(), @"(?<=\S)\\\\", @"\");

                    }
                    else if (wKey == "HTMLBody")
                    {
                        temp_data = type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null);
                    }
                    else if (wKey == "RTFBody")
                    {
                        temp_data = type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null);
                    }
                    else if (wKey == "RecurrenceType")
                    {
                        // A label is written only when RecurrenceString is set. The constant cases
                        // match only a boxed int from 0 to 3, giving Daily to Yearly, and anything
                        // else becomes empty. A non-recurring item gets null here, which the check
                        // below turns into empty text.
                        temp_data = type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null);

                        if (!string.IsNullOrEmpty(objCalendarItem.RecurrenceString))
                        {
                            switch (temp_data)
                            {
                                case 0:
                                    temp_data = "Daily";
                                    break;
                                case 1:
                                    temp_data = "Weekly";
                                    break;
                                case 2:
                                    temp_data = "Monthly";
                                    break;
                                case 3:
                                    temp_data = "Yearly";
                                    break;
                                default:
                                    temp_data = "";
                                    break;
                            }
                        }
                        else
                        {
                            temp_data = null;
                        }
                    }
                    else if (wKey == "To")
                    {
                        try
                        {
                            string recipients = Convert.ToString(type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null));
                            if (recipients != null && recipients.Contains(';'))
                            {
                                string[] recipientList = recipients.Split(';');
                                recipients = null;
                                foreach (string recipient in recipientList)
                                {
                                    if (recipient.Contains("@"))
                                    {
                                        recipients = recipients + recipient + ";";
                                    }
                                }
                                temp_data = recipients;
                            }
                            else
                            {
                                temp_data = type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, "->" + funName + " :: ", ex);
                        }
                    }
                    else
                        temp_data = type.GetProperty(wKey).GetValue(p_objParams.objGenericMsgItem, null);

                    // Null values become empty text so the ToString call below does not fail.
                    if (temp_data == null)
                    {
                        temp_data = "";
                    }
                    f_DicMailProperties.Add(wKey, temp_data.ToString());
                }
                catch (Exception ex)
                {
                    //Log write
                    m_objLogFile.LogError(CLASS_NAME, "->" + funName + " :: ", ex);
                    m_objLogFile.LogError(CLASS_NAME, "->" + funName, " StackTrace:: " + ex.StackTrace);
                    if (temp_data == null)
                    {
                        temp_data = "";
                    }
                    f_DicMailProperties.Add(wKey, temp_data.ToString());
                }
            }

            #endregion
            // The row is written only when p_diskFullInfo is true. split_csv_ifMaxSize_exceed runs
            // before AddEntry, and m_DestinationFilePath is read after both, so f_InfoObj gets the
            // writer's path as it stands after the row is added.
            if (p_diskFullInfo == true)
            {
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                m_bReturn = m_item_added = m_add_item_csv_export.AddEntry(f_DicMailProperties);
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                // The property dictionary is dropped after the row is written; the next call
                // builds a new one.
                if (f_DicMailProperties != null)
                {
                    f_DicMailProperties = null;
                }
            }

            return m_bReturn;
        }
        #endregion convert_calendat_item_from_Outlook_Redemption_To_GenericMail
        #endregion Methods

    }
}
