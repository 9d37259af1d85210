/*
 * Carries the choices made in one view to the next: login details, backup options, throttling time
 * slots, history records and progress counts. The outer constructor creates the login, backup and
 * throttling holders so views can write into them straight away. The history list, the current
 * record and any progress holder are left for callers to create. All fields are internal and
 * written directly, with no checks.
 */
namespace MailBackup.Common
{
    using TORTEZA.SysMessagingItems;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Holds the data shared between the views
    /// </summary>
    internal class ViewDTO
    {
        internal SysFrmLoginInfoDTO m_ObjSysFrmLoginInfoDTO = null;
        internal SysFrmBackupOptionDTO m_ObjSysFrmBackupOptionDTO = null;
        internal SysFrmThrottlingOptionDTO m_ObjSysFrmThrottlingDTO = null;
        /// <summary>
        /// Stays null after construction; a caller must assign a list before adding to it.
        /// </summary>
        internal List<History> m_HistoryDto = null;
        internal History m_ObjCurrentRecord = null;

        internal ViewDTO()
        {
            this.m_ObjSysFrmLoginInfoDTO = new SysFrmLoginInfoDTO();
            this.m_ObjSysFrmBackupOptionDTO = new SysFrmBackupOptionDTO();
            this.m_ObjSysFrmThrottlingDTO = new SysFrmThrottlingOptionDTO();
        }

        internal class SysFrmLoginInfoDTO
        {
            internal string m_strUserName = null;
            internal string m_strPassword = null;
            internal bool m_bRememberCred = false;

            public SysFrmLoginInfoDTO()
            {
                // Both strings start empty rather than null, so readers can call string methods on
                // them without a null check.
                this.m_strUserName = string.Empty;
                this.m_strPassword = string.Empty;
            }
        }

        /// <summary>
        /// Class SysFrmBackupOptionDTO to maintain Backup options available for user  
        /// </summary>
        internal class SysFrmBackupOptionDTO
        {
            internal bool m_bisEmailSelect = false;
            internal bool m_bisCalendarSelect = false;
            internal bool m_bisContactSelect = false;
            internal bool m_bisDocSelect = false;
            internal bool m_bisRBEML = false;
            internal bool m_bisRBMSG = false;
            internal bool m_bisRBPST = false;
            internal bool m_bisRBMBOX = false;
            internal bool m_bIsDeleteAfterDownload = false;
            internal bool m_bIsApplyFilter = false;
            internal string m_strDestPath = null;
            /// <summary>
            /// DateTime.MinValue is the starting value of each date field here and is assigned
            /// again in the constructor.
            /// </summary>
            internal DateTime m_DtFromDate = DateTime.MinValue;
            internal DateTime m_DtToDate = DateTime.MinValue;
            internal bool m_bIsTimeIntervals = false;
            /// <summary>
            /// Stays null until a caller assigns the folder selection.
            /// </summary>
            internal List<Folder> m_LstSelectedFolders = null;
            internal DateTime m_DtStartDownloadTime = DateTime.MinValue;
            public SysFrmBackupOptionDTO()
            {
                this.m_strDestPath = string.Empty;
                this.m_DtFromDate = DateTime.MinValue;
                this.m_DtToDate = DateTime.MinValue;
                this.m_DtStartDownloadTime = DateTime.MinValue;
            }
        }

        internal class SysFrmThrottlingOptionDTO
        {
            internal DataTable m_DTObjTimeSlot = null;
            internal DateTime m_FromTime = DateTime.MinValue;
            internal DateTime m_ToTime = DateTime.MinValue;
            internal Decimal m_decInternalBW = 0.00m;
            internal Decimal m_decThrottleVal = 0.00m;

            internal SysFrmThrottlingOptionDTO()
            {
                this.m_DTObjTimeSlot = new DataTable();
                this.m_FromTime = DateTime.MinValue;
                this.m_ToTime = DateTime.MinValue;
                // Column order and types fix the row layout: each row added must give two DateTime
                // values, a long and a float, in that order, or Rows.Add throws.
                this.m_DTObjTimeSlot.Columns.Add("From Date", typeof(DateTime));
                this.m_DTObjTimeSlot.Columns.Add("To Date", typeof(DateTime));
                this.m_DTObjTimeSlot.Columns.Add("Internal Bandwidth", typeof(long));
                this.m_DTObjTimeSlot.Columns.Add("Throttle Value", typeof(float));
            }
        }

        /// <summary>
        /// Not created by the ViewDTO constructor; each counter starts at zero.
        /// </summary>
        internal class SysFrmProgressDTO
        {
            internal int m_iPercVal = 0;
            internal int m_iEmailCount = 0;
            internal int m_iCalCount = 0;
            internal int m_iContCount = 0;
            internal int m_iDocmCount = 0;

            public SysFrmProgressDTO()
            {
            }
        }
    }
}
