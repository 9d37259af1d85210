/*
 * Turns an attachment that carries an embedded item into a Redemption attachment on a parent item
 * that already exists. The main method finds the folder that holds the parent and creates a new
 * item of the embedded item's kind in that folder. It fills that item through the matching
 * per-type mapping method, saves it as a .msg file in the temp folder, attaches that file to the
 * parent, and hands the new attachment back through the ref parameter. Errors are logged, not
 * rethrown. The finally block deletes the temp file if it exists and releases the COM wrappers it
 * created for items and collections. A second helper reports whether any attachment of a mail is
 * an OLE object.
 */
using System;
using System.IO;
using Logger;
using System.Net.Mail;
using PSTWriter;
using System.Runtime.InteropServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        //Note that for embedded mail attachments, only Mail, Contact, Appointment, Notes, Task, Journal and Distlist are allowed
        protected void MapToRDOEmbeddedAttachmentObject(string iCallerType, ref object p_ParentObject, ref Redemption.RDOAttachment p_rdoAttach, TORTEZA.SysMessagingItems.Attachment attach)
        {
            // Declared before the try so the finally block can reach whatever path was built and
            // delete that file.
            string strInputFilename = null;
            // A null parent returns at once, before any path is built, any item is created or
            // anything is logged.
            if (p_ParentObject == null)
                return;
            // A null or empty FileName falls back to "Untitled", so the temp file always gets a
            // non-empty base name.
            if (!string.IsNullOrEmpty(attach.FileName))
                strInputFilename = attach.FileName;
            else
                strInputFilename = "Untitled";
            // The name goes through removeInvalidChar before it becomes part of a path, and the
            // result is the base name used from here on.
            strInputFilename = removeInvalidChar(strInputFilename);

            // Any existing extension is replaced with .msg, because SaveAs writes MSG format. With
            // temp folder C:\Tmp, "Report.pdf" and "Report" both become C:\Tmp\Report.msg, and
            // "a.b.c" becomes C:\Tmp\a.b.msg. GetFileNameWithoutExtension also drops any directory
            // part still left in the name.
            if (string.IsNullOrEmpty(Path.GetExtension(strInputFilename)))
                strInputFilename = m_strTempFolderPath + Path.DirectorySeparatorChar + strInputFilename + ".msg";
            else
                strInputFilename = m_strTempFolderPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(strInputFilename) + ".msg";
            
            // Typed views of the parent. The first switch sets only the one that matches
            // iCallerType. The else-if chains below test them in a fixed order to pick the
            // Attachments collection the new file goes into.
            Redemption.RDOMail objParentRDOMail = null;
            Redemption.RDOContactItem objParentRDOContact = null;
            Redemption.RDOAppointmentItem objParentRDOAppt = null;
            Redemption.RDONoteItem objParentRDONote = null;
            Redemption.RDOTaskItem objParentRDOTask = null;
            Redemption.RDOJournalItem objParentRDOJrnl = null;
            Redemption.RDODistListItem objParentRDODistLst = null;
            // Folder that holds the parent. The new embedded item is created in this folder, so it
            // lives in the parent's store until it is written out to disk.
            Redemption.RDOFolder objParentFolder = null;

            // New Redemption items, one variable per embedded kind. At most one is set in a call,
            // and the finally block releases whichever one was.
            Redemption.RDOMail objRDOMail = null;
            Redemption.RDOContactItem objRDOContact = null;
            Redemption.RDOAppointmentItem objRDOAppt = null;
            Redemption.RDONoteItem objRDONote = null;
            Redemption.RDOTaskItem objRDOTask = null;
            Redemption.RDOJournalItem objRDOJrnl = null;
            Redemption.RDODistListItem objRDODistLst = null;

            // The embedded message cast to its concrete model type. That object is what the
            // mapping methods read from.
            TORTEZA.SysMessagingItems.Mail objEmbeddedMail = null;
            TORTEZA.SysMessagingItems.ContactItem objEmbeddedContact = null;
            TORTEZA.SysMessagingItems.AppointmentItem objEmbeddedAppt = null;
            TORTEZA.SysMessagingItems.TaskItem objEmbeddedTask = null;
            TORTEZA.SysMessagingItems.JournalItem objEmbeddedJrnl = null;
            TORTEZA.SysMessagingItems.NoteItem objEmbeddedNote = null;
            TORTEZA.SysMessagingItems.DistListItem objEmbeddedDistLst = null;

            // The folder's Items collection and the parent's Attachments collection are kept in
            // locals so the finally block can release them.
            Redemption.RDOItems objRDOItems = null;
            Redemption.RDOAttachments objRDOAttachments = null;

            try
            {
                // The cases are full type names in lower case, so callers must pass the parent's
                // type name in that form. That is the same form built for the embedded message
                // below. Each case casts p_ParentObject to the matching RDO type and takes its
                // Parent as the folder. If the object does not match the type named, the cast
                // throws InvalidCastException and the catch below logs it.
                switch (iCallerType)
                {
                    case "torteza.sysmessagingitems.mail":
                        objParentRDOMail = (Redemption.RDOMail)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDOMail.Parent;

                        break;
                    case "torteza.sysmessagingitems.contactitem":
                        objParentRDOContact = (Redemption.RDOContactItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDOContact.Parent;
                        break;
                    case "torteza.sysmessagingitems.appointmentitem":
                        objParentRDOAppt = (Redemption.RDOAppointmentItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDOAppt.Parent;
                        break;
                    case "torteza.sysmessagingitems.noteitem":
                        objParentRDONote = (Redemption.RDONoteItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDONote.Parent;
                        break;
                    case "torteza.sysmessagingitems.taskitem":
                        objParentRDOTask = (Redemption.RDOTaskItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDOTask.Parent;
                        break;
                    case "torteza.sysmessagingitems.journalitem":
                        objParentRDOJrnl = (Redemption.RDOJournalItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDOJrnl.Parent;
                        break;
                    case "torteza.sysmessagingitems.distlistitem":
                        objParentRDODistLst = (Redemption.RDODistListItem)p_ParentObject;
                        objParentFolder = (Redemption.RDOFolder)objParentRDODistLst.Parent;
                        break;
                }
                // The embedded message's runtime type name, lowercased, picks the kind of item to
                // create. If that type is not one of the listed cases, no item is created and no
                // attachment is added.
                string strEmbeddedType = attach.EmbeddedMessage.GetType().ToString().ToLower();
                // The new item is added through the folder's Items collection, which ties it to
                // the parent's store while it is being filled.
                objRDOItems = objParentFolder.Items;
                switch (strEmbeddedType)
                {
                    // Every case follows the same order: create the item, cast the embedded
                    // message, clear UnRead on the source, map the fields, save to the temp path,
                    // then attach the file. SaveAs has to come before Attachments.Add because Add
                    // is given the path of the file that SaveAs wrote.
                    case "torteza.sysmessagingitems.mail":

                        // Items.Add takes the item kind as an int, so the rdoItemType value is
                        // cast. The result is cast to the typed RDO interface the mapper expects.
                        objRDOMail = (Redemption.RDOMail)objRDOItems.Add((int)Redemption.rdoItemType.rdoMail);
                        objEmbeddedMail = (TORTEZA.SysMessagingItems.Mail)attach.EmbeddedMessage;
                        objEmbeddedMail.UnRead = false;
                        // EmailItemToRDOMail fills the new mail from the embedded model object
                        // through the ref parameter. The other kinds use their own mapper, each
                        // taking the model object and the new item.
                        EmailItemToRDOMail(objEmbeddedMail, ref objRDOMail, false);
                        // Written to strInputFilename in MSG format. That file is the input for
                        // the Attachments.Add calls just below.
                        objRDOMail.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        // Only one parent variable is non-null, so exactly one branch runs. Add
                        // gets the temp path, a null type, attach.Position and a display name, and
                        // the new attachment is stored straight into the ref parameter.
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position, attach.FileName);
                        }
                        else if (objParentRDOAppt !=null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position , attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if(objParentRDOTask !=null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null , attach.Position, attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position, attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            // A distribution-list parent is the only one given attach.DisplayName
                            // as the attachment name. All other parents get attach.FileName. The
                            // same split holds in every case below.
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.DisplayName);
                        }
                        break;
                    case "torteza.sysmessagingitems.contactitem":
                        // An embedded contact becomes a new contact item in the parent's folder.
                        // ContactItemToRDOCont fills it, and it is then saved and attached exactly
                        // as in the mail case.
                        objRDOContact = (Redemption.RDOContactItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoContactItem);
                        objEmbeddedContact = (TORTEZA.SysMessagingItems.ContactItem)attach.EmbeddedMessage;
                        objEmbeddedContact.UnRead = false;
                        // The contact mapper takes no extra flag, unlike the mail mapper.
                        ContactItemToRDOCont(objEmbeddedContact, ref objRDOContact);
                        objRDOContact.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position , attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.DisplayName);
                        }
                        break;
                    case "torteza.sysmessagingitems.appointmentitem":

                        // An embedded appointment becomes a new appointment item.
                        // AppointmentItemToRDOAppt fills it before the save and attach steps.
                        objRDOAppt = (Redemption.RDOAppointmentItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoAppointmentItem);
                        objEmbeddedAppt = (TORTEZA.SysMessagingItems.AppointmentItem)attach.EmbeddedMessage;
                        objEmbeddedAppt.UnRead = false;
                        AppointmentItemToRDOAppt(objEmbeddedAppt, ref objRDOAppt);
                        objRDOAppt.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position, attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.DisplayName);
                        }
                        break;
                    case "torteza.sysmessagingitems.noteitem":
                        // Note items are created with the rdoNotesItem kind and filled by
                        // NoteItemToRDONote. The same save-then-attach sequence follows.
                        objRDONote = (Redemption.RDONoteItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoNotesItem);
                        objEmbeddedNote = (TORTEZA.SysMessagingItems.NoteItem)attach.EmbeddedMessage;
                        objEmbeddedNote.UnRead = false;
                        NoteItemToRDONote(objEmbeddedNote, ref objRDONote);
                        objRDONote.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null , attach.Position, attach.DisplayName);
                        }
                        break;



                    case "torteza.sysmessagingitems.taskitem":

                        // An embedded task becomes a new task item. TaskItemToRDOTask fills it
                        // before the MSG save.
                        objRDOTask = (Redemption.RDOTaskItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoTaskItem);
                        objEmbeddedTask = (TORTEZA.SysMessagingItems.TaskItem)attach.EmbeddedMessage;
                        objEmbeddedTask.UnRead = false;
                        TaskItemToRDOTask(objEmbeddedTask, ref objRDOTask);
                        objRDOTask.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null ,attach.Position, attach.DisplayName);
                        }
                        break;

                    case "torteza.sysmessagingitems.journalitem":

                        // An embedded journal entry becomes a new journal item.
                        // JournalItemToRDOJrnl fills it before the MSG save.
                        objRDOJrnl = (Redemption.RDOJournalItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoJournalItem);
                        objEmbeddedJrnl = (TORTEZA.SysMessagingItems.JournalItem)attach.EmbeddedMessage;
                        objEmbeddedJrnl.UnRead = false;
                        JournalItemToRDOJrnl(objEmbeddedJrnl, ref objRDOJrnl);
                        objRDOJrnl.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.DisplayName);
                        }

                        break;
                    case "torteza.sysmessagingitems.distlistitem":
                        // An embedded distribution list becomes a new distribution-list item.
                        // DistListItemToRDODistLst fills it, and it is then saved and attached
                        // like the others.
                        objRDODistLst = (Redemption.RDODistListItem)objRDOItems.Add((int)Redemption.rdoItemType.rdoDistListItem);
                        objEmbeddedDistLst = (TORTEZA.SysMessagingItems.DistListItem)attach.EmbeddedMessage;
                        objEmbeddedDistLst.UnRead = false;
                        DistListItemToRDODistLst(objEmbeddedDistLst, ref objRDODistLst);
                        objRDODistLst.SaveAs(strInputFilename, (int)Redemption.rdoSaveAsType.olMSG);
                        if (objParentRDOMail != null)
                        {
                            objRDOAttachments = objParentRDOMail.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOContact != null)
                        {
                            objRDOAttachments = objParentRDOContact.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null, attach.Position, attach.FileName);
                        }
                        else if (objParentRDOAppt != null)
                        {
                            objRDOAttachments = objParentRDOAppt.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDONote != null)
                        {
                            objRDOAttachments = objParentRDONote.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOTask != null)
                        {
                            objRDOAttachments = objParentRDOTask.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDOJrnl != null)
                        {
                            objRDOAttachments = objParentRDOJrnl.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position , attach.FileName);
                        }
                        else if (objParentRDODistLst != null)
                        {
                            objRDOAttachments = objParentRDODistLst.Attachments;
                            p_rdoAttach = objRDOAttachments.Add(strInputFilename, null,attach.Position ,attach.DisplayName);
                        }
                        break;

                }


                // Saving the attachment commits it on the parent. The parent item itself is not
                // saved here, so the caller still has to save it for the change to persist.
                p_rdoAttach.Save();


            }
            catch (System.Exception ex)
            {
                // Any failure is logged with its message and stack trace and then swallowed, from
                // a bad cast to a failed SaveAs or Add. The caller sees no exception, and
                // p_rdoAttach keeps whatever it held when the failure happened.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);

            }
            finally
            {
                //Delete temp file
                if (File.Exists(strInputFilename))
                    File.Delete(strInputFilename);

                // Each new item wrapper is released with Marshal.ReleaseComObject and its local is
                // set to null. objRDOAttachments holds only the collection taken in the branch
                // that ran, so that is the one released.
                if (objRDOMail != null)
                    Marshal.ReleaseComObject(objRDOMail);
                objRDOMail = null;
                if (objRDOContact != null)
                    Marshal.ReleaseComObject(objRDOContact);
                objRDOContact = null;
                if (objRDOAppt != null)
                    Marshal.ReleaseComObject(objRDOAppt);
                objRDOAppt = null;
                if (objRDONote != null)
                    Marshal.ReleaseComObject(objRDONote);
                objRDONote = null;
                if (objRDOTask != null)
                    Marshal.ReleaseComObject(objRDOTask);
                objRDOTask = null;
                if (objRDOJrnl != null)
                    Marshal.ReleaseComObject(objRDOJrnl);
                objRDOJrnl = null;
                if (objRDODistLst != null)
                    Marshal.ReleaseComObject(objRDODistLst);
                objRDODistLst = null;
                if (objRDOItems != null)
                    Marshal.ReleaseComObject(objRDOItems);
                objRDOItems = null;
                if (objRDOAttachments != null)
                    Marshal.ReleaseComObject(objRDOAttachments);
                objRDOAttachments = null;
                // The folder reference is only dropped here, not passed to ReleaseComObject. The
                // parent object came from the caller and is left alone.
                objParentFolder = null;
            }
        }
          
        /// <summary>
        /// Returns true as soon as one attachment of the mail has IsOLEObject set. A null mail, a
        /// null Attachments collection or an empty one gives false without entering the loop.
        /// </summary>
        private bool IsOLEObjectPresent(TORTEZA.SysMessagingItems.Mail p_objMail)
        {

            bool blnReturn = false;
            // Passed with CLASS_NAME to LogError so each logged error names this method.
            string strMethodName = "IsOLEObjectPresent";
            try
            {
                if (p_objMail == null || p_objMail.Attachments == null || p_objMail.Attachments.Count == 0)
                    return blnReturn;

                // Count is read once, and attachments are then fetched by index from 0 up to Count
                // minus 1.
                int cnt = p_objMail.Attachments.Count;
                for (short i = 0; i < cnt; i++)
                {
                    // The inner try keeps one failing attachment from ending the search. The error
                    // is logged and the loop moves on to the next index.
                    try
                    {

                        // The indexer result is cast to Attachment. An entry of another type
                        // throws InvalidCastException, and the inner catch handles it.
                        TORTEZA.SysMessagingItems.Attachment atch = (TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[i];
                        if (atch != null && atch.IsOLEObject)
                        {
                            // The first OLE attachment found settles the answer, so the loop stops
                            // there.
                            blnReturn = true;
                            break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // The extra "In loop" line marks errors from a single attachment, apart
                        // from errors caught by the outer handler.
                        m_objLogFile.LogInformation("In loop");
                        m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);


                    }

                }
            }
            catch (System.Exception ex)
            {
                // The outer catch covers failures reading Attachments or Count themselves. In that
                // case the method returns false, because nothing set the flag yet.
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);


            }

            // Returns the flag: true only if an OLE attachment was found before the loop ended or
            // an error cut it short.
            return blnReturn;
        }



    }
}
