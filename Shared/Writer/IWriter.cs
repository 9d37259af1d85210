using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    #region Delegates
    /// <summary>
    /// Raised when an item is exported
    /// </summary>
    public delegate void ExportSuccess(ItemInfo p_Info);

    /// <summary>
    /// Raised when an item fails to export
    /// </summary>
    public delegate void ExportFailure(ItemInfo p_Info);

    /// <summary>
    /// Raised when the destination drive is full
    /// </summary>
    public delegate void ExportDriveFull();

    /// <summary>
    /// Raised when the writer changes the name of an exported file
    /// </summary>
    public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);
    #endregion

    /// <summary>
    /// Interface of all writer objects
    /// </summary>
    public interface IWriter
    {
        /// <summary>
        /// Continue when the disk is full
        /// </summary>
        bool DiskFullContinue { get; set; }

        /// <summary>
        /// Raised when the name of an exported file is changed
        /// </summary>
        event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Adds a folder to the output
        /// </summary>
        bool AddFolder(Folder p_objFolder);

        /// <summary>
        /// Adds the item of the params to the folder
        /// </summary>
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        /// <summary>
        /// Closes the output
        /// </summary>
        void Release();
    }

    /// <summary>
    /// Factory each writer DLL derives from; found by reflection and called as CreateInstance
    /// </summary>
    public abstract class IWriterFactory
    {
        public abstract IWriter CreateInstance(SysWriterCommon.CreateWriterParams p_objCreateParam);
    }
}
