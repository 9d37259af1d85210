using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Redemption;
using Logger;

namespace PSTWriter
{
    /// <summary>
    /// RedemptionWriter's IWriter members, folder and split helpers, and the saving of items into the PST.
    /// </summary>
    public partial class RedemptionWriter : PSTWriter
    {
        private ExceptionLogger m_objLogFile = new ExceptionLogger("PSTWriter");

        #region IWriter
        /// <summary>
        /// Closes the PST store.
        /// </summary>
        public override void Release()
        {
            try
            {
                CloseExistingSession();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "Release", ex);
            }
        }

        public override Guid GetWriterID()
        {
            return m_guid;
        }
        #endregion

        #region Folders
        /// <summary>
        /// Creates the folder's path (each level) in the PST.
        /// </summary>
        private RDOFolder CreateRDOFolder(Folder p_objFolder)
        {
            return CreateFolderIfNotPresent(p_objFolder.m_folderPath);
        }

        private bool CheckIfFolderMatches(RDOFolder p_objFolder, string p_strFolderName)
        {
            return string.Equals(p_objFolder.Name, p_strFolderName, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Split
        /// <summary>
        /// Goes on in a new PST at the path given once the current one reached its size limit.
        /// </summary>
        private void splitNewPST(string p_strNewPSTFileName)
        {
            try
            {
                CloseExistingSession();
                //CreatePST splits the path at '\\' (Path.Combine gave the platform's separator)
                CreatePST(p_strNewPSTFileName.Replace(Path.DirectorySeparatorChar, '\\'), Mode.Create);
                ExportFileInfo l_objFileInfo = new ExportFileInfo();
                l_objFileInfo.OriginalFileName = m_originalPSTFileName;
                l_objFileInfo.ChangedFileName = p_strNewPSTFileName;
                RaiseOnFileNameChanged(l_objFileInfo);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "splitNewPST", ex);
            }
        }
        #endregion

        #region Save items
        /// <summary>
        /// Saves a mail into the folder of the PST: its EML file when there is one, else the Mail's properties.
        /// </summary>
        private bool saveSysEmailToPST(Mail p_objMail, string p_strEmlFilePath, string p_strFolderPath, string p_strPstFileName, out string p_strEntryID, bool p_bIsDraft)
        {
            bool l_bSaved = false;
            RDOFolder l_objRDOFolder = null;
            RDOMail l_objRDOMail = null;
            p_strEntryID = null;
            try
            {
                l_objRDOFolder = CreateFolderIfNotPresent(p_strFolderPath);
                l_objRDOMail = l_objRDOFolder.Items.Add(rdoItemType.olMailItem);
                if (!string.IsNullOrEmpty(p_strEmlFilePath) && File.Exists(p_strEmlFilePath))
                {
                    l_objRDOMail.Import(p_strEmlFilePath, (int)PSTFormatsType.olRFC822_Redemption);
                    l_objRDOMail.MessageClass = "IPM.Note";
                    l_objRDOMail.UnRead = p_objMail.UnRead;
                    l_objRDOMail.Sent = !p_bIsDraft;
                }
                else
                {
                    EmailItemToRDOMail(p_objMail, ref l_objRDOMail, p_bIsDraft);
                }
                l_bSaved = SaveRDOItem(l_objRDOMail, "saveSysEmailToPST");
                p_strEntryID = l_objRDOMail.EntryID;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "saveSysEmailToPST", ex);
            }
            finally
            {
                if (l_objRDOMail != null)
                    Marshal.ReleaseComObject(l_objRDOMail);
                if (l_objRDOFolder != null)
                    Marshal.ReleaseComObject(l_objRDOFolder);
            }
            return l_bSaved;
        }

        private bool SaveNoteItemToPST(GenericMessageItem p_objMessageItem, string p_strFolderPath)
        {
            return SaveItemToPST(p_strFolderPath, rdoItemType.rdoNotesItem, "SaveNoteItemToPST", delegate (RDOMail p_objRDOItem)
            {
                RDONoteItem l_objRDONote = (RDONoteItem)p_objRDOItem;
                return NoteItemToRDONote((NoteItem)p_objMessageItem, ref l_objRDONote);
            });
        }

        private bool SaveDistListToPST(GenericMessageItem p_objMessageItem, string p_strFolderPath)
        {
            return SaveItemToPST(p_strFolderPath, rdoItemType.rdoDistListItem, "SaveDistListToPST", delegate (RDOMail p_objRDOItem)
            {
                RDODistListItem l_objRDODistList = (RDODistListItem)p_objRDOItem;
                return DistListItemToRDODistLst((DistListItem)p_objMessageItem, ref l_objRDODistList);
            });
        }

        private bool SaveJournalItemToPST(GenericMessageItem p_objMessageItem, string p_strFolderPath)
        {
            return SaveItemToPST(p_strFolderPath, rdoItemType.rdoJournalItem, "SaveJournalItemToPST", delegate (RDOMail p_objRDOItem)
            {
                RDOJournalItem l_objRDOJournal = (RDOJournalItem)p_objRDOItem;
                return JournalItemToRDOJrnl((JournalItem)p_objMessageItem, ref l_objRDOJournal);
            });
        }

        /// <summary>
        /// A distribution list's members are not mapped: the item keeps its message class.
        /// </summary>
        public bool DistListItemToRDODistLst(DistListItem p_objDistList, ref RDODistListItem p_objRDODistList)
        {
            p_objRDODistList.MessageClass = p_objDistList.IPMClass;
            return true;
        }

        /// <summary>
        /// A journal entry's fields are not mapped: the item keeps its message class.
        /// </summary>
        public bool JournalItemToRDOJrnl(JournalItem p_objJournal, ref RDOJournalItem p_objRDOJournal)
        {
            p_objRDOJournal.MessageClass = p_objJournal.IPMClass;
            return true;
        }

        /// <summary>
        /// Adds an item of the type given to the folder, fills it and saves it.
        /// </summary>
        private bool SaveItemToPST(string p_strFolderPath, rdoItemType p_objType, string p_strMethodName, Func<RDOMail, bool> p_fnFill)
        {
            bool l_bSaved = false;
            RDOFolder l_objRDOFolder = null;
            RDOMail l_objRDOItem = null;
            try
            {
                l_objRDOFolder = CreateFolderIfNotPresent(p_strFolderPath);
                l_objRDOItem = l_objRDOFolder.Items.Add(p_objType);
                if (p_fnFill(l_objRDOItem))
                    l_bSaved = SaveRDOItem(l_objRDOItem, p_strMethodName);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, p_strMethodName, ex);
            }
            finally
            {
                if (l_objRDOItem != null)
                    Marshal.ReleaseComObject(l_objRDOItem);
                if (l_objRDOFolder != null)
                    Marshal.ReleaseComObject(l_objRDOFolder);
            }
            return l_bSaved;
        }

        /// <summary>
        /// Week of the month (first ... last) as the recurrence pattern's instance (1 ... 5).
        /// </summary>
        void setInstanceValue(ref int p_intInstance, Weeks p_objWeek)
        {
            switch (p_objWeek)
            {
                case Weeks.first: p_intInstance = 1; break;
                case Weeks.second: p_intInstance = 2; break;
                case Weeks.third: p_intInstance = 3; break;
                case Weeks.fourth: p_intInstance = 4; break;
                case Weeks.last: p_intInstance = 5; break;
            }
        }

        /// <summary>
        /// Saves the item; while the drive is full it asks to free space (DiskFullContinue) and tries again.
        /// </summary>
        private bool SaveRDOItem(RDOMail p_objRDOItem, string p_strMethodName)
        {
            while (DiskFullContinue)
            {
                try
                {
                    p_objRDOItem.Save();
                    return true;
                }
                catch (Exception ex)
                {
                    if (!ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                    {
                        m_objLogFile.LogError(CLASS_NAME, p_strMethodName, ex);
                        break;
                    }
                    RaiseOnExportDriveFull();
                }
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Numbers the writer compares with.
    /// </summary>
    internal static class Constants
    {
        internal const int MINUS_ONE = -1;
        internal const int NUM_ZERO = 0;
        internal const int NUM_TWO = 2;
        internal const int NUM_FOUR = 4;
        internal const int NUM_SIX = 6;
    }

    /// <summary>
    /// Marshal.ReleaseComObject for the writer: under Mono the Redemption stand-in's objects are not COM objects,
    /// and the framework's ReleaseComObject throws for them, so only real COM objects are handed on.
    /// </summary>
    internal static class Marshal
    {
        internal static int ReleaseComObject(object p_objCom)
        {
            return System.Runtime.InteropServices.Marshal.IsComObject(p_objCom) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(p_objCom) : 0;
        }
    }
}
