/*
 * Creates the application's views on demand, caches one instance of each in a hashtable keyed by
 * view name, and tells the hosting form which view to show through OnUpdateUI. Every view it
 * builds, except AboutUs, is given this navigator, one shared ViewDTO and the caller's Manager, so
 * data entered in one view is visible to the others. Events raised by the login and backup option
 * views are re-raised to the navigator's own subscribers. ResetAllUserControls drops the cached
 * views and the shared DTO, so later navigation builds fresh views.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MailBackup.View;
using MailBackup.Common;
using MailBackup.Properties;
using System.Diagnostics;

namespace MailBackup.Presenter
{
    internal class Navigator
    {
        SysFrmLoginInfo m_ObjLoginInfo;

        SysFrmBackupOption m_ObjBackupOption;

        SysFrmThrottlingOption m_ObjThrottlingOption;

        SysFrmBackupHistory m_ObjBackupHistory;

        SysFrmBackupProgress m_ObjBackupProgress;

        AboutUs m_ObjAboutUs;

        /// <summary>
        /// Cache of created views, keyed by the ViewNames member's name as a string (for example
        /// "SysFrmLoginInfo"); Hashtable.Add rejects a duplicate key, so each view type has at most
        /// one cached instance until a reset.
        /// </summary>
        Hashtable m_HTObjStoreView;

        /// <summary>
        /// Single data object passed to each view constructor; it is replaced on reset, and only
        /// views built afterwards receive the new instance.
        /// </summary>
        ViewDTO m_ObjViewDTO;

        #region[Events]

        /// <summary>
        /// Raised after each navigation with the view name actually chosen, which may differ from
        /// the one requested, and the view object, which can be null if creation failed.
        /// </summary>
        public event updateUI OnUpdateUI;

        public event FolderList OnFolderListFound;

        public event UpdatePerc OnUpdatePerc;

        public event UpdateUserName OnUpdateUserName;

        public event ChangeResourceFile OnChangeResourceFile;

        #endregion

        public delegate void updateUI(Common.ViewNames View, object Obj);

        public delegate void FolderList(Hashtable p_ObjFolderList);

        public delegate void UpdatePerc(float p_PercVal);

        public delegate void UpdateUserName(string p_UserName);

        public delegate void ChangeResourceFile();


        /// <summary>
        /// Forwards a percentage reported by the backup option view to this navigator's
        /// subscribers; an exception thrown by a subscriber is logged here and does not reach the
        /// view.
        /// </summary>
        void BackupOption_OnUpdatePerc(float p_PercVal)
        {
            try
            {
                if (OnUpdatePerc != null)
                {
                    OnUpdatePerc(p_PercVal);
                }
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "BackupOption_OnUpdatePerc", e);
            }
        }

        /// <summary>
        /// Forwards the folder list found by the login view to OnFolderListFound subscribers,
        /// logging rather than rethrowing any subscriber exception.
        /// </summary>
        void p_ObjSysFrmLoginInfo_OnFolderListFound(Hashtable p_HTFolderList)
        {
            try
            {
                if (OnFolderListFound!=null)
                {
                    OnFolderListFound(p_HTFolderList);
                }
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "p_ObjSysFrmLoginInfo_OnFolderListFound", e);
            }
        }

        

        /// <summary>
        /// Register the backup option events
        /// </summary>
        private void RegisterBackupOptionEvents(SysFrmBackupOption p_ObjBackupOption)
        {
            try
            {
                // Called only for a freshly constructed option view, so the handler is attached
                // once per instance.
                p_ObjBackupOption.OnUpdatePerc += new SysFrmBackupOption.UpdatePerc(BackupOption_OnUpdatePerc);
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "RegisterBackupOptionEvents", e);
            }
        }

        /// <summary>
        /// Register the login info event
        /// </summary>
        private void RegisterLoginInfoEvents(SysFrmLoginInfo p_ObjSysFrmLoginInfo)
        {
            try
            {
                p_ObjSysFrmLoginInfo.OnFolderListFound += new SysFrmLoginInfo.FolderList(p_ObjSysFrmLoginInfo_OnFolderListFound);

            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "RegisterLoginInfoEvents", e);
            }
        }

        /// <summary>
        /// Explicit constructor to instantiate a object
        /// </summary>
        public Navigator()
        {
            // Memory allocation to collection
            m_HTObjStoreView = new Hashtable();
            m_ObjViewDTO = new ViewDTO();
        }


        /// <summary>
        /// Create a register the objects from the handled view
        /// </summary>
        /// <param name="p_ViewName">Type of the view name</param>
        /// <returns>New object with the type defined in namespace</returns>
        private object CreateAndRegister(ViewNames p_ViewName, Manager p_ManagerObj)
        {
            object l_ObjGotView = null;
            try
            {
                // A cached view is returned unchanged; the switch below runs only on the first
                // request for a view, or on the first one after a reset.
                l_ObjGotView = this.LookUpInHashTable(p_ViewName);

                if (l_ObjGotView == null)
                {
                    switch (p_ViewName)
                    {
                        case ViewNames.SysFrmLoginInfo:
                            m_ObjLoginInfo = new SysFrmLoginInfo(this, m_ObjViewDTO, p_ManagerObj);
                            RegisterLoginInfoEvents(m_ObjLoginInfo);
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjLoginInfo);
                            return m_ObjLoginInfo;
                        // Building the history view also builds the backup option view if it is
                        // not cached yet, so its percentage events are wired early; a later
                        // request for SysFrmBackupOption then finds it in the cache and does not
                        // add it twice.
                        case ViewNames.SysFrmBackupHistory:
                            m_ObjBackupHistory = new SysFrmBackupHistory(this, m_ObjViewDTO, p_ManagerObj);

                            // Publishes the user name stored in the login part of the shared DTO;
                            // the option view case below does the same when it is first built.
                            if (this.OnUpdateUserName != null)
                            {
                                OnUpdateUserName(m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName);
                            }
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjBackupHistory);

                            if (!m_HTObjStoreView.Contains(ViewNames.SysFrmBackupOption.ToString()))
                            {
                                m_ObjBackupOption = new SysFrmBackupOption(this, m_ObjViewDTO, p_ManagerObj);
                                RegisterBackupOptionEvents(m_ObjBackupOption);
                                m_HTObjStoreView.Add(ViewNames.SysFrmBackupOption.ToString(), m_ObjBackupOption);
                            }

                            return m_ObjBackupHistory;
                        case ViewNames.SysFrmBackupOption:
                            m_ObjBackupOption = new SysFrmBackupOption(this, m_ObjViewDTO, p_ManagerObj);

                            if (this.OnUpdateUserName != null)
                            {
                                OnUpdateUserName(m_ObjViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName);
                            }

                            RegisterBackupOptionEvents(m_ObjBackupOption);
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjBackupOption);
                            return m_ObjBackupOption;
                        case ViewNames.SysFrmThrottlingOption:
                            m_ObjThrottlingOption = new SysFrmThrottlingOption(this, m_ObjViewDTO, p_ManagerObj);
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjThrottlingOption);
                            return m_ObjThrottlingOption;
                        case ViewNames.SysFrmBackupProgress:
                            m_ObjBackupProgress = new SysFrmBackupProgress(this, m_ObjViewDTO, p_ManagerObj);
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjBackupProgress);
                            return m_ObjBackupProgress;
                        case ViewNames.SysFrmAboutUs:
                            // Unlike the other views, AboutUs receives no navigator, DTO or
                            // manager.
                            m_ObjAboutUs = new AboutUs();
                            m_HTObjStoreView.Add(p_ViewName.ToString(), m_ObjAboutUs);
                            return m_ObjAboutUs;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a duplicate key from Hashtable.Add, is logged and the
                // method falls through to return what the lookup found, which is null for a view
                // that was not cached.
                MessageConst.m_ExceptionLogger.LogError("Navigator", "CreateAndRegister", e.Message);
                MessageConst.m_ExceptionLogger.LogError("Navigator", "CreateAndRegister", e.StackTrace);
            }

            // Also reached when p_ViewName matches no case, which returns null.
            return l_ObjGotView;
        }

        /// <summary>
        /// Find the object from the hashtable and return the object which is appropriate with the specific user view type
        /// </summary>
        /// <param name="p_ViewName">Type of the view name</param>
        /// <returns>Found object or Null</returns>
        internal object LookUpInHashTable(ViewNames p_ViewName)
        {
            // Stays null when the view has not been created yet or the cache was reset.
            object l_ObjFoundView = null;
            try
            {
                if (m_HTObjStoreView.ContainsKey(p_ViewName.ToString()) == true)
                {
                    l_ObjFoundView = m_HTObjStoreView[p_ViewName.ToString()];

                }
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "LookUpInHashTable", e.Message);
                MessageConst.m_ExceptionLogger.LogError("Navigator", "LookUpInHashTable", e.StackTrace);
            }

            return l_ObjFoundView;

        }


        /// <summary>
        /// Navigate a user to destine view
        /// </summary>
        /// <param name="p_SpecificView"></param>
        public void NavigateToView(Common.ViewNames p_SpecificView, Manager p_MangObj)
        {
            object l_ObjView = null;
            try
            {
                // A request for the backup option view is redirected to the progress view while an
                // export is running or after one has completed; for example, asking for
                // SysFrmBackupOption with Constants.IsExporting true creates or returns
                // SysFrmBackupProgress.
                if (p_SpecificView == ViewNames.SysFrmBackupOption)
                {
                    if (Constants.IsExporting)
                        p_SpecificView = ViewNames.SysFrmBackupProgress;
                }

                if (p_SpecificView == ViewNames.SysFrmBackupOption)
                {
                    if (Constants.IsComplete)
                        p_SpecificView = ViewNames.SysFrmBackupProgress;
                }

                l_ObjView = CreateAndRegister(p_SpecificView, p_MangObj);

                // Subscribers receive the possibly redirected name, so it always matches the
                // object that was created or found.
                if (OnUpdateUI != null)
                    OnUpdateUI(p_SpecificView, l_ObjView);
            }
            catch (Exception e)
            {

                MessageConst.m_ExceptionLogger.LogError("Navigator", "NavigateToView", e.Message);
                MessageConst.m_ExceptionLogger.LogError("Navigator", "NavigateToView", e.StackTrace);
            }
        }

        internal History GetViewDtoHistoryObject()
        {
            // Stamps the current history record with the download start time held by the option
            // DTO before returning it.
            m_ObjViewDTO.m_ObjCurrentRecord.DateTime = m_ObjViewDTO.m_ObjSysFrmBackupOptionDTO.m_DtStartDownloadTime;
            return m_ObjViewDTO.m_ObjCurrentRecord;
        }

        internal void ResetAllUserControls()
        {
            try
            {
                // Each cached slot is set to null before the table is cleared. The Hashtable
                // indexer returns null for a missing key, so these checks also work for views that
                // were never created.
                if (m_HTObjStoreView[ViewNames.SysFrmAboutUs.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmAboutUs.ToString()] = null;
                }

                if (m_HTObjStoreView[ViewNames.SysFrmBackupHistory.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmBackupHistory.ToString()] = null;
                }

                if (m_HTObjStoreView[ViewNames.SysFrmBackupOption.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmBackupOption.ToString()] = null;
                }

                if (m_HTObjStoreView[ViewNames.SysFrmBackupProgress.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmBackupProgress.ToString()] = null;
                }

                if (m_HTObjStoreView[ViewNames.SysFrmLoginInfo.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmLoginInfo.ToString()] = null;
                }
                if (m_HTObjStoreView[ViewNames.SysFrmThrottlingOption.ToString()] != null)
                {
                    m_HTObjStoreView[ViewNames.SysFrmThrottlingOption.ToString()] = null;
                }
                // With a new ViewDTO, views built after the reset start without the earlier login
                // and option data, and Clear empties the cache so every view is rebuilt on its
                // next navigation.
                m_ObjViewDTO = new ViewDTO();
                m_HTObjStoreView.Clear();
            }
            catch (Exception e)
            {
                MessageConst.m_ExceptionLogger.LogError("Navigator", "ResetAllUserControls", e.Message);
                MessageConst.m_ExceptionLogger.LogError("Navigator", "ResetAllUserControls", e.StackTrace);
            }
        }

        /// <summary>
        /// Reads the global Constants.IsExporting flag, because the navigator keeps no export state
        /// of its own.
        /// </summary>
        internal bool CheckIsExporting()
        {
            return Constants.IsExporting;
        }

        /// <summary>
        /// Has no try/catch, so unlike the other forwarding methods, an exception from a subscriber
        /// reaches the caller.
        /// </summary>
        internal void ChangeMainFormResources()
        {
            if (OnChangeResourceFile != null)
            {
                OnChangeResourceFile();
            }
        }
    }
}
