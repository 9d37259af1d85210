// Stand-in for Redemption (Outlook Redemption: RDOSession, RDOPstStore, RDOFolder, RDOMail and the other RDO items),
// which is COM over Outlook's MAPI, a host program these machines lack. Only the members the PST writer (Writers/PSTWriter)
// calls. It writes no real PST: the "store" file at the path given to LogonPstStore is plain XML that holds the store's
// folders and, for each saved item, its properties, fields, recipients and attachments (content in base64), so a run
// can be checked:
//   <PstStore Name="..."><Folder Name="Top of Personal Folders"><Folder Name="Inbox"><Item EntryID="..">
//     <Property Name="Subject">...</Property> ... <Attachment FileName=".." ...>base64</Attachment></Item></Folder>...
// Import of a MIME file (EML) reads it with MimeKit; SaveAs writes the item's XML to the path given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Redemption
{
    #region Enums
    public enum rdoItemType { olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3, olJournalItem = 4, olNoteItem = 5, olDistributionListItem = 7,
        rdoMail = 0, rdoAppointmentItem = 1, rdoContactItem = 2, rdoTaskItem = 3, rdoJournalItem = 4, rdoNotesItem = 5, rdoDistListItem = 7 }
    public enum rdoSaveAsType { olMSG = 3, olVCard = 6, olICal = 8, olRFC822 = 1024 }
    public enum rdoAttachmentType { olByValue = 1, olOLE = 6 }
    public enum rdoMailRecipientType { olOriginator = 0 }
    public enum rdoMeetingStatus { olMeeting = 1 }
    public enum rdoBusyStatus { }
    public enum rdoNetMeetingType { }
    public enum rdoNoteColor { }
    public enum rdoTaskDelegationState { }
    public enum rdoFileUnderId { }
    public enum rdoGender { }
    public enum rdoMailingAddress { }
    public enum rdoRecurrenceType { olRecursDaily = 0, olRecursWeekly = 1, olRecursMonthly = 2, olRecursMonthNth = 3, olRecursYearly = 5, olRecursYearNth = 6,
        rdoRecurrenceDaily = 0, rdoRecurrenceWeekly = 1, rdoRecurrenceMonthly = 2, rdoRecurrenceMonthNth = 3, rdoRecurrenceYearly = 5, rdoRecurrenceYearNth = 6 }
    public enum rdoRecurrenceEndKind { olOn = 0, rdoEndAfterEndDate = 1, rdoEndAfterN = 2 }
    public enum rdoDaysOfWeek { dowSunday = 1, dowMonday = 2, dowTuesday = 4, dowWednesday = 8, dowThursday = 16, dowFriday = 32, dowSaturday = 64,
        dowWeekday = 62, dowWeekend = 65, dowDayOfMonth = 127 }
    public enum rdoUserPropertyType { olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6, olDuration = 7, olKeywords = 11, olCurrency = 14, olInteger = 20 }
    #endregion

    #region Session and store
    public class RDOSession
    {
        internal RDOPstStore m_objStore;

        public bool LoggedOn { get { return m_objStore != null; } }

        /// <summary>Opens the store file at the path (reads it if it exists, else creates it).</summary>
        public RDOPstStore LogonPstStore(string Path, object Format = null, string DisplayName = null)
        {
            m_objStore = new RDOPstStore(Path, DisplayName);
            return m_objStore;
        }

        public void Logoff()
        {
            m_objStore = null;
        }

        /// <summary>Folder under the root of the logged-on store by its path ("A\B"); null when there is none.</summary>
        public RDOFolder GetFolderFromPath(string Path)
        {
            RDOFolder l_objFolder = m_objStore.IPMRootFolder;
            foreach (string l_strName in Path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                l_objFolder = l_objFolder.Folders.Find(l_strName);
                if (l_objFolder == null)
                    return null;
            }
            return l_objFolder;
        }
    }

    public class RDOSessionClass : RDOSession
    {
    }

    public class RDOPstStore
    {
        internal XmlDocument m_objDoc = new XmlDocument();
        private string m_strPath;

        internal RDOPstStore(string p_strPath, string p_strDisplayName)
        {
            m_strPath = p_strPath;
            if (File.Exists(p_strPath))
                m_objDoc.Load(p_strPath);
            else
            {
                XmlElement l_objStore = m_objDoc.CreateElement("PstStore");
                l_objStore.SetAttribute("Name", p_strDisplayName ?? System.IO.Path.GetFileNameWithoutExtension(p_strPath));
                XmlElement l_objRoot = m_objDoc.CreateElement("Folder");
                l_objRoot.SetAttribute("Name", "Top of Personal Folders");
                l_objStore.AppendChild(l_objRoot);
                m_objDoc.AppendChild(l_objStore);
                Save();
            }
        }

        public RDOFolder IPMRootFolder { get { return new RDOFolder(this, (XmlElement)m_objDoc.DocumentElement.FirstChild); } }

        public void ValidateIPMTree()
        {
        }

        internal void Save()
        {
            m_objDoc.Save(m_strPath);
        }
    }
    #endregion

    #region Folders
    public interface IRDOFolders : IEnumerable
    {
    }

    public class RDOFolder
    {
        internal RDOPstStore m_objStore;
        internal XmlElement m_objElement;

        internal RDOFolder(RDOPstStore p_objStore, XmlElement p_objElement)
        {
            m_objStore = p_objStore;
            m_objElement = p_objElement;
        }

        public string Name { get { return m_objElement.GetAttribute("Name"); } }
        public RDOFolders Folders { get { return new RDOFolders(this); } }
        public RDOItems Items { get { return new RDOItems(this); } }
    }

    public class RDOFolders : IRDOFolders
    {
        private RDOFolder m_objParent;

        internal RDOFolders(RDOFolder p_objParent)
        {
            m_objParent = p_objParent;
        }

        /// <summary>Adds a sub folder; like MAPI, fails when one of that name is there already.</summary>
        public RDOFolder Add(string Name, object FolderType = null)
        {
            if (Find(Name) != null)
                throw new InvalidOperationException("MAPI_E_COLLISION: folder '" + Name + "' exists");
            XmlElement l_objFolder = m_objParent.m_objElement.OwnerDocument.CreateElement("Folder");
            l_objFolder.SetAttribute("Name", Name);
            m_objParent.m_objElement.AppendChild(l_objFolder);
            m_objParent.m_objStore.Save();
            return new RDOFolder(m_objParent.m_objStore, l_objFolder);
        }

        internal RDOFolder Find(string p_strName)
        {
            foreach (RDOFolder l_objFolder in this)
                if (string.Equals(l_objFolder.Name, p_strName, StringComparison.OrdinalIgnoreCase))
                    return l_objFolder;
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objParent.m_objElement.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Folder")
                .Select(e => new RDOFolder(m_objParent.m_objStore, e)).ToList().GetEnumerator();
        }
    }

    public class RDOItems
    {
        private RDOFolder m_objFolder;

        internal RDOItems(RDOFolder p_objFolder)
        {
            m_objFolder = p_objFolder;
        }

        /// <summary>New item of the type given (rdoItemType); it goes into the folder when saved.</summary>
        public RDOMail Add(object Type = null)
        {
            RDOMail l_objItem;
            switch (Type == null ? 0 : Convert.ToInt32(Type))
            {
                case 1: l_objItem = new RDOAppointmentItem(); break;
                case 2: l_objItem = new RDOContactItem(); break;
                case 3: l_objItem = new RDOTaskItem(); break;
                case 4: l_objItem = new RDOJournalItem(); break;
                case 5: l_objItem = new RDONoteItem(); break;
                case 7: l_objItem = new RDODistListItem(); break;
                default: l_objItem = new RDOMail(); break;
            }
            l_objItem.m_objFolder = m_objFolder;
            return l_objItem;
        }
    }
    #endregion

    #region Property bag
    /// <summary>Holds the properties set on an RDO object (not a Redemption class: the stand-in's storage).</summary>
    public abstract class RDOPropertyBag
    {
        internal Dictionary<string, object> m_objProps = new Dictionary<string, object>();

        internal T G<T>([CallerMemberName] string p_strName = null)
        {
            object l_objValue;
            return m_objProps.TryGetValue(p_strName, out l_objValue) && l_objValue is T ? (T)l_objValue : default(T);
        }

        internal void S(object p_objValue, [CallerMemberName] string p_strName = null)
        {
            m_objProps[p_strName] = p_objValue;
        }

        public RDOFields Fields { get { return new RDOFields(this); } }

        public void set_Fields(object PropTag, object Value)
        {
            Fields[PropTag] = Value;
        }

        internal virtual XmlElement Write(XmlElement p_objParent, string p_strName)
        {
            XmlElement l_objNode = p_objParent.OwnerDocument.CreateElement(p_strName);
            WriteProperties(l_objNode);
            p_objParent.AppendChild(l_objNode);
            return l_objNode;
        }

        internal void WriteProperties(XmlElement p_objElement)
        {
            foreach (KeyValuePair<string, object> l_objProp in m_objProps)
            {
                if (l_objProp.Value == null || "".Equals(l_objProp.Value))
                    continue;
                XmlElement l_objNode = p_objElement.OwnerDocument.CreateElement("Property");
                l_objNode.SetAttribute("Name", l_objProp.Key);
                l_objNode.InnerText = ToText(l_objProp.Value);
                p_objElement.AppendChild(l_objNode);
            }
        }

        internal static string ToText(object p_objValue)
        {
            if (p_objValue is DateTime)
                return ((DateTime)p_objValue).ToString("o");
            if (p_objValue is byte[])
                return Convert.ToBase64String((byte[])p_objValue);
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Fields[proptag]: MAPI properties by tag (int) or by DASL name (string).</summary>
    public class RDOFields
    {
        private RDOPropertyBag m_objOwner;

        internal RDOFields(RDOPropertyBag p_objOwner)
        {
            m_objOwner = p_objOwner;
        }

        public object this[object PropTag]
        {
            set { m_objOwner.m_objProps[PropTag is string ? (string)PropTag : "0x" + Convert.ToUInt32(PropTag).ToString("X8")] = value; }
        }
    }
    #endregion
}
