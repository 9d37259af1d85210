/*
 * Defines the shared base for writers: subclasses implement folder and item writing, writer
 * identity and release, while the base holds a disk-full continue flag and four export events.
 * Subclasses report progress by calling the Raise methods, each of which invokes its event only
 * when a handler is attached.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using System;
using System.Windows.Forms;
using CreateParams = TORTEZA.Writer.CreateParams;
using Redemption;


namespace PSTWriter
{
    public abstract class PSTWriter : TORTEZA.Writer.IWriter
    {

        public abstract bool AddFolder(Folder p_objFolder);
        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        public abstract Guid GetWriterID();
        public abstract void Release();

        #region (BND) - [Disk Full Limit Check]
        /// <summary>
        /// Defaults to false; the public field and the DiskFullContinue property read and write the
        /// same value, so either can change it.
        /// </summary>
        public bool m_blDiskFullContinue = false;
        #endregion

        #region (ADD) Save exceptions
       

        #region Methods
        public event ExportSuccess OnExportSuccess;

        public event ExportFailure OnExportFailure;

        public event ExportDriveFull OnExportDriveFull;

        public event ExportFileNameChanged onExportFileNameChanged;

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            // Without this check, raising the event with no subscribers would throw a
            // NullReferenceException.
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            // Same guard as the other Raise methods, so calling it with no subscriber does
            // nothing.
            if (onExportFileNameChanged != null) onExportFileNameChanged(p_objEptFileInfo);
        }
        #endregion
        #endregion

        #region (BND) - [Disk Full Limit Check]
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
        #endregion
    }
}
