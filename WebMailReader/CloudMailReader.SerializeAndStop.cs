/*
 * Saves a mail reader's state to a file, lets callers stop its worker threads, and declares the
 * events and properties the reader exposes through its cloud reader interfaces. Serialize writes a
 * fixed sequence of fields into one stream, so anything that reads the file back must take the
 * objects in the same order. Several of those fields are also reached through the properties
 * further down, so a value set through a property is the one that gets saved. StopProcess works
 * with a stop flag, a thread counter and a reset event that the reader's other code shares.
 */
using System;
using System.Runtime.CompilerServices;
using TORTEZA.Reader.Reader2.ICloudReader;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace TORTEZA.WebMailReader
{
    public partial class CloudMailReader : ICloudReaderExtended
    {
        #region Serialize
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool Serialize(string p_strSerialiseFilePath)
        {
            string METHOD_NAME = "Serialize";
            Stream objStream = null;
            BinaryFormatter objBinaryFormatter = null;
            try
            {
                m_objLogFile.LogError(CLASS_NAME, "Serialize", "In Serialize Method.");
                objBinaryFormatter = new BinaryFormatter();
                // An empty or null path returns false before any file is opened, so the finally
                // block finds no stream to close.
                if (String.IsNullOrEmpty(p_strSerialiseFilePath))
                {
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "SerializeFilePath is null.");
                    return false;
                }
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "SerializeFilePath = " + p_strSerialiseFilePath);
                // FileMode.Create overwrites any existing file at this path, so an earlier saved
                // state is lost as soon as the file opens.
                objStream = File.Open(p_strSerialiseFilePath, FileMode.Create);

                // These null checks only log; the field is still written next, so the sequence of
                // objects in the stream stays the same either way.
                if (m_ReaderGuid == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_ReaderGuid is null.");
                objBinaryFormatter.Serialize(objStream, m_ReaderGuid);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_ReaderGuid.");

                if (m_folderList == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_folderList is null.");
                objBinaryFormatter.Serialize(objStream, m_folderList);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_folderList.");

                if (m_objMailbox == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_objMailbox is null.");
                objBinaryFormatter.Serialize(objStream, m_objMailbox);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_objMailbox.");

                if (m_DestinationPath == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_DestinationPath is null.");
                objBinaryFormatter.Serialize(objStream, m_DestinationPath);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_DestinationPath.");

                // The value fields below have no null check.
                objBinaryFormatter.Serialize(objStream, m_LastPercentage);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_LastPercentage.");

                objBinaryFormatter.Serialize(objStream, m_ThrottleValue);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_ThrottleValue.");

                if (m_downLoadParams == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_downLoadParams is null.");
                objBinaryFormatter.Serialize(objStream, m_downLoadParams);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_downLoadParams.");

                if (m_hostName == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_hostName is null.");
                objBinaryFormatter.Serialize(objStream, m_hostName);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_hostName.");

                // PortNumber is read through its property rather than a backing field.
                objBinaryFormatter.Serialize(objStream, PortNumber);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_ReaderGuid.");

                if (m_sUserName == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_sUserName is null.");
                objBinaryFormatter.Serialize(objStream, m_sUserName);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_sUserName.");

                if (m_sPassword == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_sPassword is null.");
                // The password is never stored as text: its UTF-8 bytes are encrypted with DPAPI
                // in CurrentUser scope, so only the same Windows user can decrypt them. A null
                // password is saved as the protected form of an empty string.
                objBinaryFormatter.Serialize(objStream, ProtectedData.Protect(Encoding.UTF8.GetBytes(m_sPassword ?? string.Empty), null, DataProtectionScope.CurrentUser));
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_sPassword.");

                objBinaryFormatter.Serialize(objStream, m_bIsApplyThrottling);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_bIsApplyThrottling.");

                if (m_InvalidMailList == null)
                    m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_InvalidMailList is null.");
                objBinaryFormatter.Serialize(objStream, m_InvalidMailList);
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, "Serialize m_InvalidMailList.");
                return true;
            }
            catch (Exception ex)
            {

                // Any failure is logged and reported as false. Objects written before the failure
                // stay in the file, so that file holds only part of the state.
                m_objLogFile.LogError(CLASS_NAME, METHOD_NAME, ex);
                return false;
            }
            finally
            {
                // Closing in finally releases the file handle on success, on an early return and
                // after an exception.
                if (objStream != null)
                    objStream.Close();
                m_objLogFile.LogError(CLASS_NAME, "Serialize", "Out Serialize Method.");
            }
        }
        #region StopProcess
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool StopProcess()
        {
            try
            {
                // Only the first call sets the flag and waits. Later calls skip the wait and
                // return at once.
                if (m_bStopProcess == false)
                {
                    m_bStopProcess = true;
                    // After each wake the counter is checked again, so the loop ends only when the
                    // counter is zero or below. This relies on the worker code lowering the
                    // counter and signalling the event.
                    while (m_intThreadCounter > 0)
                        m_ManualResetEvent.WaitOne();
                }
            }
            catch (Exception)
            {
                //Supressing errors to close the reader.
            }
            // The flag is true on both paths as shown, so the caller sees true once stopping has
            // been requested.
            return m_bStopProcess;
        }
        #endregion
        #endregion
        #region Public Event
        /// <summary>
        /// The [method:] target puts NoInlining on the event's add and remove accessors rather than
        /// on its field.
        /// </summary>
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.AttachmentFound eGetAttachment;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.FolderFound eGetFolder;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.MailFound eGetMail;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.MailboxFound eGetMailbox;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        #endregion

        #region Private methods

        #region Reader2
        /// <summary>
        /// This wraps m_GUID, so the GUID that Serialize writes first is the value of m_GUID.
        /// </summary>
        public Guid m_ReaderGuid
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return m_GUID; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { m_GUID = value; }
        }
        /// <summary>
        /// This reads and writes m_DestinationPath, the same field Serialize saves.
        /// </summary>
        public string m_strDestFolderPath
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return m_DestinationPath; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { m_DestinationPath = value; }
        }
        /// <summary>
        /// This reads and writes m_sUserName, so the value given here is saved as the user name.
        /// </summary>
        public string m_strSrcFilePath
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return m_sUserName; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { m_sUserName = value; }
        }

        /// <summary>
        /// These events are declared here; their handlers are attached by callers and raised
        /// elsewhere in the class.
        /// </summary>
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event DocumentFound eventDocumentFound;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event ContactEntry eveContactEntry;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event CalendarEntry eveCalendarEntry;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event Documentdownload eveDocumentdownload;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event DocumentFailure eventDocumentFailure;
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event NetworkFailure eventNetWorkFailure;
        #endregion

        #region Reader 3
        
        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event MailboxCompletion eventMailboxCompletion;


        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event ItemDownloadError eventItemDownloadError;

        [method: MethodImplAttribute(MethodImplOptions.NoInlining)]
        public event SetLastErrorCode eveSetLastErrorCode;

        /// <summary>
        /// Because this is an explicit interface implementation, it can be called only through an
        /// ICloudReader reference. It only stores the count in m_DemoMailCount, without range
        /// checks.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void ICloudReader.SetDemoDownloadCount(int p_CNT)
        {
            m_DemoMailCount = p_CNT;
        }
        #endregion

        #endregion
    }
}
