#region

using System;
using System.Windows.Forms;
using MailBackup.Common;
using MailBackup.Presenter;

#endregion

namespace MailBackup.View
{
    /// <summary>
    /// Preferences: the time slots in which the download is throttled
    /// </summary>
    public partial class SysFrmThrottlingOption : UserControl
    {
        private ViewDTO.SysFrmThrottlingOptionDTO m_ObjThrottlingDTO;

        internal SysFrmThrottlingOption(Navigator p_ObjNavigator, ViewDTO p_ObjViewDTO, Manager p_ObjManager)
        {
            InitializeComponent();
            m_ObjThrottlingDTO = p_ObjViewDTO.m_ObjSysFrmThrottlingDTO;
            dgvTimeSlots.DataSource = m_ObjThrottlingDTO.m_DTObjTimeSlot;
        }

        /// <summary>
        /// Adds the chosen time slot to the throttling table
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                m_ObjThrottlingDTO.m_FromTime = dtpFromTime.Value;
                m_ObjThrottlingDTO.m_ToTime = dtpToTime.Value;
                m_ObjThrottlingDTO.m_decInternalBW = nudInternalBW.Value;
                m_ObjThrottlingDTO.m_decThrottleVal = nudThrottleVal.Value;
                m_ObjThrottlingDTO.m_DTObjTimeSlot.Rows.Add(m_ObjThrottlingDTO.m_FromTime, m_ObjThrottlingDTO.m_ToTime,
                    (long)m_ObjThrottlingDTO.m_decInternalBW, (float)m_ObjThrottlingDTO.m_decThrottleVal);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("SysFrmThrottlingOption", "btnAdd_Click", ex);
            }
        }
    }
}
