/*
 * Abstract base for a serializable message item: it holds the item's class string and enum,
 * attachment and recipient lists, custom property maps, encryption and signing flags and file path
 * data, mostly through plain get/set properties. Setting AbsoluteFilePath also fills FileName, so
 * the two stay linked unless FileName is set later. Dispose releases every Attachment held in
 * Attachments and then drops the class string and recipient list.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public abstract class GenericMessageItem : GenericEntity, IDisposable
    {

        protected long m_msgID = 0;
        protected DataTable m_msgAttachments = null;
        protected DataTable m_msgRecipients = null;
        protected string m_IPMClass = null;

        public bool m_IsDeleted = false;

        protected ArrayList m_Attachments = null;

        protected ArrayList m_Recipients = null;

        /// <summary>
        /// Both custom property maps are public and stay null until something assigns them.
        /// </summary>
        public Hashtable m_objCustomPropertiesHash=null;
        public System.Collections.Generic.Dictionary<string, int> m_objCustomPropertiesDataType = null;

        /// <summary>
        /// IPM Class
        /// </summary>
        public IPMClassType m_objIPMClassType = IPMClassType.IPM_Unknown;

        public int AttachmentCount = 0;
        public double m_ItemSize = 0.0;
        private object m_ExtraMailProperties = null;

        #region Encrypt & digital signed Agent

        private string m_strSourceFilePath = null;
        private bool m_isEncrypted=false;
        private bool m_IsAttach = false;
        private bool m_isDigitalSign = false;
        private string m_enum_encryptoinmethod = String.Empty;
        private string m_SignBy = string.Empty;
        private string m_absolutePath = string.Empty;
        private string m_OriginalName = string.Empty;

        /// <summary>
        /// Each subclass decides how to copy state from source and what the returned bool means.
        /// </summary>
        public abstract bool Clone(object source);

        public string SignBy
        {
            get { return m_SignBy; }
            set { m_SignBy = value; }
        }
        public bool IsEncrypted
        {
            get { return m_isEncrypted; }
            set { m_isEncrypted = value; }
        }
        public bool IsAttach
        {
            get { return m_IsAttach; }
            set { m_IsAttach = value; }
        }
        public bool IsDigitalSign
        {
            get { return m_isDigitalSign; }
            set { m_isDigitalSign = value; }
        }
        public string Encryptoinmethod
        {
            get { return m_enum_encryptoinmethod; }
            set { m_enum_encryptoinmethod = value; }
        }
        public object ExtraMailProperties
        {
            get { return m_ExtraMailProperties; }
            set { m_ExtraMailProperties = value; }
        }

        public string IPMClass
        {
            get { return m_IPMClass; }
            set { m_IPMClass = value; }
        }

        public bool IsDeleted
        {
            get { return m_IsDeleted; }
            set { m_IsDeleted = value; }
        }

        public ArrayList Attachments
        {
            get { return m_Attachments; }
            set { m_Attachments = value; }
        }
        public ArrayList Recipients
        {
            get { return m_Recipients; }
            set { m_Recipients = value; }
        }
        public string SourceFilePath
        {
            get { return m_strSourceFilePath; }
            set { m_strSourceFilePath = value; }
        }
        public string AbsoluteFilePath
        {
            get { return m_absolutePath; }
            // The setter stores the path first and then derives FileName from its last segment,
            // e.g. "C:\mail\a.msg" gives "a.msg".
            set
            {
                m_absolutePath = value;
                try
                {
                    m_OriginalName = System.IO.Path.GetFileName(value);
                }
                catch (Exception) { }
            }
        }
        public string FileName
        {
            get { return m_OriginalName; }
            // Setting FileName directly overrides the derived name until AbsoluteFilePath is set
            // again.
            set { m_OriginalName = value; }
        }
        #endregion
        /// <summary>
        /// Subclasses that override Dispose should call this base version so that attachments are
        /// still released.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.Attachments != null)
            {
                for (int i = 0; i < this.Attachments.Count; i++)
                {
                    // The "as" cast skips any list entry that is not an Attachment, so mixed or
                    // null entries are ignored rather than throwing.
                    Attachment att = this.Attachments[i] as Attachment;
                    if (att != null)
                        att.Dispose();
                }
            }
            // The Attachments list itself is kept, so after Dispose it still holds the disposed
            // Attachment objects.
            IPMClass = null;
            Recipients = null;
        }
    }
}
