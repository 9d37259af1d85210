using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// called when calendar item is found
    /// </summary>
    /// <param name="p_objAppointment">object implementing AppointmentItem</param>
    public delegate void CalendarFound(AppointmentItem p_objAppointment);

    /// <summary>
    /// called when contact item is found
    /// </summary>
    /// <param name="p_objContact">object implementing IContactItem</param>
    public delegate void ContactFound(ContactItem p_objContact);

    /// <summary>
    /// called when distribution list is found
    /// </summary>
    /// <param name="p_objDistList">object implementing DistList</param>
    public delegate void DistributionListFound(DistListItem p_objDistList);

    /// <summary>
    /// called when Task is found
    /// </summary>
    /// <param name="p_objTask">object implementing ITaskItem</param>
    public delegate void TaskFound(TaskItem p_objTask);

    /// <summary>
    /// called when Note is found
    /// </summary>
    /// <param name="p_objNote">object implementing INoteItem</param>
    public delegate void NoteFound(NoteItem p_objNote);

    /// <summary>
    ///  called when Journal item is found
    /// </summary>
    /// <param name="p_objJournal">object implementing IJournalItem interface</param>
    public delegate void JournalFound(JournalItem p_objJournal);

    /// <summary>
    /// any reader implementing IReader2 should implement these methods
    /// </summary>
    public interface IReader2 : IReader
    {
        //Public events
        /// <summary>
        /// event fired when calendar item is found
        /// </summary>
        event CalendarFound eventCalendarFound;

        /// <summary>
        /// event fired when contact item is found
        /// </summary>
        event ContactFound eventContactFound;

        /// <summary>
        /// event fired when task item is found
        /// </summary>
        event TaskFound eventTaskFound;

        /// <summary>
        /// event fired when note item is found
        /// </summary>
        event NoteFound eventNoteFound;

        /// <summary>
        /// event fired when journal item is found
        /// </summary>
        event JournalFound eventJournalFound;

        /// <summary>
        /// event fired when Distribution list item is found
        /// </summary>
        event DistributionListFound eventDistListFound;

        //Methods

        /// <summary>
        /// this method returns list of contactIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get contacts</param>
        /// <param name="p_objContactIDs">output set of ContactID</param>
        /// <returns>count of total number of contacts being returned</returns>
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);

        /// <summary>
        /// this method returns list of CalendarIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Calendar</param>
        /// <param name="p_objCalendarIDs">output set of AppointmentID</param>
        /// <returns>count of total number of Calendar being returned</returns>
        uint GetCalendarList(GetParams p_objGetParams, TORTEZA.SysMessagingItems.AppointmentID[] p_objCalendarIDs);

        /// <summary>
        /// this method returns list of NotesIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get notes</param>
        /// <param name="p_objNotesIDs">output set of NoteID</param>
        /// <returns>count of total number of notes being returned</returns>
        uint GetNoteList(GetParams p_objGetParams, TORTEZA.SysMessagingItems.NoteID[] p_objNotesIDs);

        /// <summary>
        /// this method returns list of TaskIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get tasks</param>
        /// <param name="p_objTaskIDs">output set of TaskID</param>
        /// <returns>count of total number of tasks being returned</returns>
        uint GetTaskList(GetParams p_objGetParams, TORTEZA.SysMessagingItems.TaskID[] p_objTaskIDs);

        /// <summary>
        /// this method returns list of JournalIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Journal</param>
        /// <param name="p_objJournalIDs">output set of JournalID</param>
        /// <returns>count of total number of Journal being returned</returns>
        uint GetJournalList(GetParams p_objGetParams, TORTEZA.SysMessagingItems.JournalID[] p_objJournalIDs);

        /// <summary>
        /// this method returns list of MailIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get MailSet</param>
        /// <param name="p_objMailId">output set of MailID</param>
        /// <returns>count of total number of MailSet being returned</returns>
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);

        /// <summary>
        /// this method returns list of DistributionListIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get DistributionList</param>
        /// <param name="p_objDistributionListIDs">output set of DistributionListIDs</param>
        /// <returns>count of total number of distribution lists being returned</returns>
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs);

        /// <summary>
        /// this method returns list of Folder PstIDs from the file.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get folder items</param>
        /// <param name="p_objFolderIds">FolderID</param>
        /// <returns>count of total number of items being returned</returns>
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);

        /// <summary>
        /// this method returns Journal Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Journal</param>
        /// <param name="p_objJournalID">JournalID</param>
        /// <returns>IJournal</returns>
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);

        /// <summary>
        /// this method returns Note Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Note</param>
        /// <param name="p_objNoteID">NoteID</param>
        /// <returns>INote</returns>
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);

        /// <summary>
        /// this method returns Task Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Task</param>
        /// <param name="p_objTaskID">TaskID</param>
        /// <returns>ITask</returns>
        TaskItem GetTask(GetParams p_objGetParams, TORTEZA.SysMessagingItems.TaskID p_objTaskID);

        /// <summary>
        /// this method returns Contact Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Contact</param>
        /// <param name="p_objContactID">ContactID</param>
        /// <returns>ContactItem</returns>
        ContactItem GetContact(GetParams p_objGetParams, TORTEZA.SysMessagingItems.ContactID p_objContactID);

        /// <summary>
        /// this method returns Appointment/Calendar Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get Calendar</param>
        /// <param name="p_objCalendarID">AppointmentID</param>
        /// <returns>AppointmentItem</returns>
        AppointmentItem GetCalendar(GetParams p_objGetParams, TORTEZA.SysMessagingItems.AppointmentID p_objCalendarID);

        /// <summary>
        /// this method returns DistributionList Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get DistributionList</param>
        /// <param name="p_objDistributionListID">DistributionListID</param>
        /// <returns>DistListItem</returns>
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);

        /// <summary>
        /// this method returns Mail Item requested for.
        /// </summary>
        /// <param name="p_objGetParams">parameters required to get email</param>
        /// <param name="p_objMailId">ID of email to get</param>
        /// <returns>MailItem</returns>
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
    }
}
