/*
 * Drives the output side of a mail backup: it picks a writer plug-in for the chosen export type,
 * loads it from a DLL named in an encrypted XML configuration file, and then routes each mail to
 * that writer or, for EML, moves the mail's source .eml file into a folder tree under the
 * destination. IntializeWriter or CreateBackupFile must run before AddItem, because they set the
 * export type and the writer instance that AddItem dispatches on. Folder paths carried by each
 * mail are decoded from a modified UTF-7 form and stripped of characters that file names reject. A
 * static mail counter in Constants, seeded by the constructor, grows with each written item and is
 * reported through onItemFound, while renamed output paths are reported through eFileNameChanged.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using TORTEZA.Writer;
using MailBackup.Common;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using Microsoft.Win32;



namespace MailBackup.Model
{
    /// <summary>
    /// Class To impliment IWriter Funcationalities
    /// </summary>
    class WritingManager
    {
        #region Private Member
        /// <summary>
        /// Holds Writer Object
        /// </summary>
        private IWriter m_objWriter;

        /// <summary>
        /// Holds Export type
        /// </summary>
        private ExportType m_ExportType;

        /// <summary>
        /// Holds List Of Folders Retrived From Reader
        /// </summary>
        private List<TORTEZA.SysMessagingItems.Folder> m_LstFolders;
        #endregion

        #region Events and Delegate

        #region Delegate
        /// <summary>
        /// Delegate For Item Found During Export 
        /// </summary>
        /// <param name="p_Obj">Count Of Items Exported So Far</param>
        internal delegate void ItemFound(object p_Obj);

        /// <summary>
        /// Delegate For Export File Name Changed
        /// </summary>
        /// <param name="p_ObjExportInfo">Original And Changed File Name</param>
        internal delegate void FileNameChanged(ExportFileInfo p_ObjExportInfo);
        #endregion

        #region Event
        /// <summary>
        /// Event Occur When Item Is Found 
        /// </summary>
        internal event ItemFound onItemFound;

        /// <summary>
        /// Event Occur When Export File Name Is Changed
        /// </summary>
        internal event FileNameChanged eFileNameChanged;

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        internal WritingManager()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_LstFolders"></param>
        /// <param name="lastEmailCount"></param>
        internal WritingManager(List<TORTEZA.SysMessagingItems.Folder> p_LstFolders, int lastEmailCount)
        {
            // The counter is static in Constants, so this seeds a count shared process-wide; new
            // items continue numbering from lastEmailCount.
            Constants.m_MailCount = lastEmailCount;
            // The list is kept by reference and searched by GetFolderItem; with the parameterless
            // constructor it stays null, and every lookup then logs and yields null.
            m_LstFolders = p_LstFolders;
        }
        #endregion

        #region public Member

        #region Writer Methods

        /// <summary>
        /// Relays the writer's own file-name-changed event to this class's eFileNameChanged
        /// subscribers; CreateBackupFile hooks it up only for the MSG writer.
        /// </summary>
        private void Writer_onExportFileNameChanged(ExportFileInfo p_ObjExportInfo)
        {
            try
            {
                // Checked because raising an event with no subscribers would dereference null.
                if (eFileNameChanged != null)
                {
                    eFileNameChanged(p_ObjExportInfo);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by subscribers are logged here and not passed back into the
                // writer.
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "Writer_onExportFileNameChanged", ex);
            }
        }

        /// <summary>
        /// Create BackUp file depending on ExportType
        /// </summary>
        /// <param name="p_ExportType">Type Of Export</param>
        /// <param name="p_strDestPath">Path For Export</param>
        /// <returns>True On Success Else False</returns>
        public bool CreateBackupFile(ExportType p_ExportType, string p_strDestPath)
        {
            // Starts false so that any exception path, or a writer that failed to load, reports
            // failure.
            bool blnResult = false;
            string WriterClassName = string.Empty;
            string WriterDLLPath = string.Empty;
            try
            {
                // Stored before the writer is built, so AddItem later dispatches on this type even
                // if loading fails.
                m_ExportType = p_ExportType;
                switch (p_ExportType)
                {
                    case ExportType.PST:
                        // Looks up the DLL file name and factory class name for the PST writer in
                        // the configuration XML; both come back empty when no entry matches.
                        GetClassNameFromWriterXMLFile(Constants.WriterName.PSTWriter, out WriterClassName, out WriterDLLPath);
                        // The DLL is resolved relative to the folder of the executing assembly; an
                        // empty DLL name yields just the folder plus a backslash, which
                        // LoadDllFromPathUsingReflection rejects because no such file exists.
                        WriterDLLPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + WriterDLLPath;
                        // For PST, CreateWriterObject also computes a byte size limit for the
                        // output file from the installed Outlook version.
                        IWriter objWriter = (IWriter)CreateWriterObject(p_ExportType, WriterDLLPath, p_strDestPath);
                        if (objWriter == null)
                        {
                            // Logs the full DLL path so a missing or misnamed plug-in can be
                            // traced.
                            Common.MessageConst.m_ExceptionLogger.LogError("WritingManager", "CreateBackupFile", "Writer Object Unable To Initialsise...\n" + WriterDLLPath);
                        }
                        else
                        {
                            m_objWriter = objWriter;
                        }
                        break;
                    case ExportType.MBOX:
                        GetClassNameFromWriterXMLFile(Constants.WriterName.MBOXWriter, out WriterClassName, out WriterDLLPath);
                        WriterDLLPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + WriterDLLPath;
                        IWriter objMBOXWriter = (IWriter)CreateWriterObject(p_ExportType, WriterDLLPath, p_strDestPath);
                        // Unlike the PST case, a null result is stored as is, so the return value
                        // below becomes false.
                        m_objWriter = objMBOXWriter;
                        break;
                    case ExportType.MSG:
                        GetClassNameFromWriterXMLFile(Constants.WriterName.MSGWriter, out WriterClassName, out WriterDLLPath);
                        WriterDLLPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + WriterDLLPath;
                        IWriter objMSGWriter = (IWriter)CreateWriterObject(p_ExportType, WriterDLLPath, p_strDestPath);
                        // Set before storing; a null writer here throws, which the catch turns
                        // into a false result.
                        objMSGWriter.DiskFullContinue = true;
                        m_objWriter = objMSGWriter;
                        // Only the MSG writer is subscribed, so only its rename notifications are
                        // relayed to eFileNameChanged.
                        m_objWriter.onExportFileNameChanged += new ExportFileNameChanged(Writer_onExportFileNameChanged);
                        break;
                    case ExportType.EML:
                        //For Eml No Object Apply Needed
                        break;
                }
                // EML needs no writer because AddItem moves files itself; every other type
                // succeeds only when a writer object is set.
                blnResult = (p_ExportType == ExportType.EML || m_objWriter != null);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "CreateBackupFile", ex);
                return false;
            }
            finally
            {
                WriterDLLPath = null;
            }
            return blnResult;
        }

        /// <summary>
        /// Get Max Pst Size.
        /// </summary>
        /// <returns></returns>
        public int GetMaxPstSize()
        {
            //added for MT PST Seize
            int outlookVersion;
            // The value is in gigabytes, as CreateWriterObject multiplies it by 1024 three times;
            // 18 is kept for any version not listed below.
            int maxPstSize = 18;
            try
            {
                outlookVersion = GetOutlookVersion();
                // Versions pair up: 2000 and 2002 give 2, 2003 and 2007 give 20, 2010 and 2013
                // give 50; GetOutlookVersion answers 2000 when it cannot tell, which maps to 2.
                switch (outlookVersion)
                {
                    case 2000:
                        maxPstSize = 2;
                        break;
                    case 2002:
                        maxPstSize = 2;
                        break;
                    case 2003:
                        maxPstSize = 20;
                        break;
                    case 2007:
                        maxPstSize = 20;
                        break;
                    case 2010:
                        maxPstSize = 50;
                        break;
                    case 2013:
                        maxPstSize = 50;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "GetMaxPstSize", ex);
            }
            return maxPstSize;
        }

        /// <summary>
        /// Get Outlook version.
        /// </summary>
        /// <returns></returns>
        internal int GetOutlookVersion()
        {
            RegistryKey oRegKey = null;
            try
            {
                // Reads the default value of the Outlook.Application\CurVer key under
                // HKEY_CLASSES_ROOT, opened read-only; when the key is absent the method falls
                // through to 2000.
                oRegKey = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer", false);
                string ctVal;
                if (oRegKey != null)
                {
                    // A missing default value is replaced by a name ending in 9, which maps to
                    // 2000.
                    ctVal = oRegKey.GetValue("", "Outlook.Application.9").ToString();

                    // The key is closed before parsing because only the string is needed from here
                    // on.
                    oRegKey.Close();
                    // Only the part after the last dot is compared, e.g. a value ending in .14
                    // gives "14" and thus 2010.
                    int iDotIndex = ctVal.LastIndexOf(".");
                    if (iDotIndex >= 0)
                    {
                        ctVal = ctVal.Remove(0, iDotIndex + 1);
                        if (ctVal.Equals("9"))
                        {
                            return 2000;
                        }
                        else if (ctVal.Equals("10"))
                        {
                            return 2002;
                        }
                        else if (ctVal.Equals("11"))
                        {
                            return 2003;
                        }
                        else if (ctVal.Equals("12"))
                        {
                            return 2007;
                        }
                        else if (ctVal.Equals("14"))
                        {
                            return 2010;
                        }
                        else if (ctVal.Equals("15"))
                        {
                            return 2013;
                        }
                        else if (int.TryParse(ctVal, out int l_iVersion) && l_iVersion > 15)
                        {
                            return 2013;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (oRegKey != null)
                {
                    oRegKey.Close();
                }
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "GetOutlookVersion", ex);
            }
            // 2000 is the fallback for a missing key, an unrecognised suffix or an exception, and
            // it selects the smallest PST limit.
            return 2000;
        }
        #endregion

        #endregion

        #region private Member

        #region Other Methods
        /// <summary>
        /// Finds the writer entry for p_WriterName in the encrypted writer configuration file and
        /// returns its class and DLL names; both outputs stay empty if the file is missing,
        /// decrypts to nothing, has no matching element or throws while parsing.
        /// </summary>
        private void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName)
        {
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            FileProtection objFileProtection = null;
            XmlDocument objXmlDoc = null;
            XmlNodeList objNodes = null;
            try
            {
                if (!File.Exists(Constants.WriterXmlFilePath))
                {
                    return;
                }
                objFileProtection = new FileProtection();
                // The file is stored encrypted; FileProtection turns it into XML text, and an
                // empty result ends the lookup with empty outputs.
                string strxml = objFileProtection.DecryptXMLFile(Constants.WriterXmlFilePath);
                if (string.IsNullOrEmpty(strxml))
                {
                    return;
                }
                objXmlDoc = new XmlDocument();
                objXmlDoc.LoadXml(strxml);
                objNodes = objXmlDoc.GetElementsByTagName(Constants.WriterXMLTagName);
                foreach (XmlNode objNode in objNodes)
                {
                    // An element qualifies only if it carries all three attributes and its name
                    // attribute equals p_WriterName ignoring case; the first qualifying element
                    // wins.
                    if (objNode != null && objNode.Name.ToLower() == Constants.WriterXMLTagName.ToLower() && objNode.Attributes[Constants.RdrWriXMlAttributes.Name] != null && objNode.Attributes[Constants.RdrWriXMlAttributes.Dll] != null && objNode.Attributes[Constants.RdrWriXMlAttributes.ClassName] != null && objNode.Attributes[Constants.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                    {
                        p_FactoryClassName = objNode.Attributes[Constants.RdrWriXMlAttributes.ClassName].Value;
                        p_DllName = objNode.Attributes[Constants.RdrWriXMlAttributes.Dll].Value;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "GetClassNameFromWriterXMLFile", ex);
            }
            finally
            {
                objFileProtection = null;
                objXmlDoc = null;
                objNodes = null;
            }
        }

        /// <summary>
        /// Create Object Writer
        /// </summary>
        /// <param name="p_ExportType"></param>
        /// <param name="p_strDllFullPathToLoad"></param>
        /// <param name="p_strDestPath"></param>
        /// <returns></returns>
        private object CreateWriterObject(ExportType p_ExportType, string p_strDllFullPathToLoad, string p_strDestPath)
        {
            object[] parameterForMethod = null;
            object objWriterObj = null;
            try
            {

                parameterForMethod = new object[1];
                // The writer is always opened in Create mode, with the destination file or folder
                // path chosen by IntializeWriter.
                CreateWriterParams objWriterParam = new CreateWriterParams();
                objWriterParam.objMode = Mode.Create;
                objWriterParam.p_strPath = p_strDestPath; //Value Should be based on Write selection.
                //New Code Added for maxPst size on 11Sep15
                if (p_ExportType == ExportType.PST)
                {
                    // The limit is in gigabytes and held in a long, so the byte product below is
                    // computed in 64 bits.
                    long MaxPstSize = GetMaxPstSize();
                    objWriterParam.SizeLimit = 19;
                    long size100mb = 104857600;   // here 100 mb Size deduct for Header, Format and Unwanted Folders
                    // Worked example: a 20 GB limit gives 20 × 1024³ = 21,474,836,480 bytes, minus
                    // 104,857,600 (100 MB) = 21,369,978,880 bytes; the default 18 gives
                    // 19,222,495,232.
                    objWriterParam.SizeLimit = MaxPstSize * 1024 * 1024 * 1024 - size100mb;
                }
                // The parameter array holds exactly one element, so CreateAndInvoke looks for a
                // CreateInstance method taking a single CreateWriterParams.
                parameterForMethod[0] = objWriterParam;
                // Returns null when the DLL is missing, holds no matching factory, or creation
                // throws; callers must check for null.
                objWriterObj = LoadDllFromPathUsingReflection(p_strDllFullPathToLoad, parameterForMethod);

            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "CreateWriterObject", ex);
            }
            return objWriterObj;
        }

        /// <summary>
        /// Loads the plug-in assembly from disk and builds a writer through the first concrete
        /// class that derives, at any depth, from a type named IWriterFactory and whose direct base
        /// class is abstract.
        /// </summary>
        private object LoadDllFromPathUsingReflection(string p_strDLLFullPathToLoad, object[] p_objParams)
        {
            Assembly asm = null;
            string classparamFullName = string.Empty;
            object resWriterObj = null;
            try
            {
                // A missing file returns null without logging, which is how an empty DLL name from
                // the configuration ends up.
                if (!File.Exists(p_strDLLFullPathToLoad))
                    return null;
                asm = System.Reflection.Assembly.LoadFrom(p_strDLLFullPathToLoad);
                // GetTypes throws if any type in the assembly cannot be loaded; the catch then
                // logs and the method returns null.
                Type[] asmTypes = asm.GetTypes();
                foreach (Type asmType in asmTypes)
                {
                    // Interfaces have no base class to walk, so only classes are considered.
                    if (!asmType.IsInterface && asmType.IsClass)
                    {
                        if (checkBaseType(asmType))
                        {
                            // The abstract-base test is separate from checkBaseType: a class
                            // deriving through a concrete intermediate is not picked even if
                            // IWriterFactory is further up.
                            if (asmType.BaseType != null && asmType.BaseType.IsAbstract)
                            {
                                resWriterObj = CreateAndInvoke(asmType, "CreateInstance", p_objParams);
                                // Stops at the first match, so assembly type order decides when
                                // several factories qualify.
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "LoadDllFromPathUsingReflection", ex);
            }
            return resWriterObj;
        }

        /// <summary>
        /// Creates an instance of p_Type through its public parameterless constructor and calls the
        /// named instance method on it, choosing the method by the runtime types of the arguments;
        /// any failure yields null.
        /// </summary>
        private object CreateAndInvoke(Type p_Type, string p_MethodName, object[] p_ParameterForMethod)
        {
            Type[] types = null;
            MethodInfo mi = null;
            ConstructorInfo objConstructorInfo = null;
            Type type = null;
            object objFactory = null;
            object result = null;
            int i = 0;
            try
            {
                type = p_Type;
                // GetUpperBound(0) + 1 is the array length, e.g. 1 for the single
                // CreateWriterParams.
                types = new Type[p_ParameterForMethod.GetUpperBound(0) + 1];
                foreach (object obj in p_ParameterForMethod)
                {
                    try
                    {
                        // A null argument leaves a null slot in types, which makes GetMethod
                        // throw; the outer catch then logs and returns null.
                        if (obj != null)
                            types[i] = obj.GetType();
                        ++i;
                    }
                    catch (Exception ex)
                    {
                        MessageConst.m_ExceptionLogger.LogError("WritingManager", "CreateAndInvoke", ex);
                    }
                }
                // When no public method of that name and signature exists, mi is null, the Invoke
                // below throws and the result stays null.
                mi = type.GetMethod(p_MethodName, types);
                objConstructorInfo = type.GetConstructor(System.Type.EmptyTypes);
                // GetConstructor returns null when there is no public parameterless constructor;
                // the Invoke then throws and is logged.
                objFactory = objConstructorInfo.Invoke(null);
                // The factory instance is dropped after the call; only the object it returns is
                // kept.
                result = mi.Invoke(objFactory, p_ParameterForMethod);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "CreateAndInvoke", ex);
            }
            finally
            {
                mi = null;
                objConstructorInfo = null;
                objFactory = null;
                type = null;
                types = null;
            }
            return result;
        }

        /// <summary>
        /// Walks up the base-class chain and returns true when some ancestor is named exactly
        /// IWriterFactory; it stops with false at a base named object, compared ignoring case, or
        /// when no base exists. Example: for A : B : IWriterFactory : object, A's base B fails both
        /// tests, the call recurses on B, and B's base matches.
        /// </summary>
        private bool checkBaseType(Type p_type)
        {
            try
            {
                if (p_type != null && p_type.BaseType != null)
                {
                    if (p_type.BaseType.Name.ToLower().CompareTo("object") != 0)
                    {
                        // The match is by simple name and case-sensitive, so a class called
                        // IWriterFactory in any namespace qualifies.
                        if (p_type.BaseType.Name.CompareTo("IWriterFactory") == 0)
                        {
                            return true;
                        }
                        else
                        {
                            return checkBaseType(p_type.BaseType);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "checkBaseType", ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the output path for the chosen export type and creates the writer: for PST and
        /// MBOX the file is the user folder plus userName.pst or userName.mbox (the lowercase enum
        /// name), MSG hands p_strDestPath to the writer unchanged, and EML creates no writer.
        /// </summary>
        internal void IntializeWriter(string p_strDestPathWithUser, ExportType p_ExportType, string p_strUserName, string p_strDestPath)
        {
            string strTemp = string.Empty;
            try
            {
                // Ensures a Temp folder exists beside the executing assembly before any writer is
                // built.
                String FolderPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Temp\\";
                if (!Directory.Exists(FolderPath))
                    Directory.CreateDirectory(FolderPath);

                try
                {
                    if (p_ExportType.Equals(ExportType.PST))
                        strTemp = p_strDestPathWithUser + "\\" + p_strUserName + "." + p_ExportType.ToString().ToLower();
                    if (p_ExportType.Equals(ExportType.MBOX))
                        strTemp = p_strDestPathWithUser + "\\" + p_strUserName + "." + p_ExportType.ToString().ToLower();
                    if (p_ExportType.Equals(ExportType.MSG))
                        strTemp = p_strDestPath;
                    p_strDestPathWithUser = strTemp;
                    // EML skips CreateBackupFile, so this call does not set m_ExportType for EML.
                    if (p_ExportType != ExportType.EML)
                    {
                        // Its boolean result is not checked, so a failed load shows up only in the
                        // log and as a missing writer in later calls.
                        CreateBackupFile(p_ExportType, strTemp);
                    }
                }
                catch (Exception ex)
                {
                    MessageConst.m_ExceptionLogger.LogError("WritingManager", "IntializeWriter", ex);
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "IntializeWriter", ex);
            }
        }

        /// <summary>
        /// If complete file path exceeds the path length limit then generate a shorter file path
        /// in the CDTPL folder and raise an event to notify the front end
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        internal string GetShortFilePathIfExceedsLongPath(string ShortFolderPath, string DestinationFilePath)
        {
            bool blnNeedShortName = false;
            String strNewFilePath = DestinationFilePath;
            string Filename = null;
            string Extension = null;
            try
            {
                // A null or empty path is returned unchanged.
                if (!String.IsNullOrEmpty(strNewFilePath))
                {
                    // Filename is the last path segment without its extension, e.g.
                    // C:\out\Inbox\Hello.msg gives Hello and .msg; if that segment has no dot,
                    // Substring throws and the original path is returned after logging.
                    Filename = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    Filename = Filename.Substring(0, Filename.LastIndexOf('.'));
                    Extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    // Paths longer than 242 characters are shortened; anything up to 242 is
                    // returned as is.
                    if (DestinationFilePath.Length > 242)
                    {
                        blnNeedShortName = true;
                    }

                    #region
                    if (blnNeedShortName)
                    {
                        ExportFileInfo objFileInfo = new ExportFileInfo();
                        objFileInfo.OriginalFileName = DestinationFilePath;
                        // Without a short folder the file stays in its own directory and only its
                        // name gets shortened.
                        if (String.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        else
                        {
                            //create CDTPL folder in Export dest path
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\CDTPL"))
                            {
                                // Shortened files go into a CDTPL subfolder of ShortFolderPath,
                                // created on first use; both branches end with the same CDTPL
                                // path.
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\CDTPL");
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\CDTPL";
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\CDTPL";
                            }
                        }

                        //filename is longer than what defined by first assumption, so compromise with lesser file name
                        strNewFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + Filename;
                        // The name is cut one character at a time until folder, backslash and name
                        // fit 242 characters, keeping at least one character. Example: a
                        // 230-character folder and a 20-character name give 251, so the name is
                        // cut to 11 characters for exactly 242.
                        int i = Filename.Length;
                        if (strNewFilePath.Length > 242)
                        {
                            while (strNewFilePath.Length > 242)
                            {
                                if (i == 1)
                                    break;
                                strNewFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + Filename.Substring(0, i - 1);
                                i--;
                            }
                        }
                        // The extension is added after trimming, so the result can exceed 242 by
                        // its length, e.g. 246 with .eml.
                        strNewFilePath += Extension;
                        // Avoids overwriting an existing file or folder by appending (1), (2) and
                        // so on.
                        strNewFilePath = getNewFileSequence(strNewFilePath);
                        objFileInfo.ChangedFileName = strNewFilePath;
                        // Subscribers receive both the original and the shortened name.
                        if (eFileNameChanged != null)
                            eFileNameChanged(objFileInfo);
                    }
                    #endregion
                    else
                    {
                        strNewFilePath = DestinationFilePath;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "GetShortFilePathIfExceedsLongPath", ex);
            }
            return strNewFilePath;
        }

        /// <summary>
        /// Writes one mail according to m_ExportType, which CreateBackupFile must have set;
        /// p_ItemObj must be a Mail, otherwise the cast throws and the item is only logged.
        /// </summary>
        internal void AddItem(object p_ItemObj, string p_strDestPathWithUser)
        {
            string strFolderPath = string.Empty;
            try
            {
                //Get FolderPath
                Mail p_ObjMail = (Mail)p_ItemObj;
                // The mail's folder path is replaced by its decoded form without its first
                // segment; a one-segment path decodes to empty and is kept as it was, and a
                // malformed encoded name throws so the item is skipped.
                strFolderPath = GetMailFolderPath(strFolderPath,p_ObjMail);
                if (!string.IsNullOrEmpty(strFolderPath))
                {
                    p_ObjMail.m_strFolderPath = strFolderPath;
                }

                CreateParams objCreateParam = null;
                switch (m_ExportType)
                {
                    case ExportType.EML:
                        // EML bypasses the writer and moves the mail's .eml file itself, see
                        // ConvertMailToEml.
                        ConvertMailToEml(p_ObjMail, p_strDestPathWithUser);
                        break;
                    case ExportType.PST:
                        objCreateParam = new CreateParams();
                        objCreateParam.objGenericMsgItem = p_ObjMail;
                        objCreateParam.DestinationFileNameWithoutExtension = p_ObjMail.Subject;
                        objCreateParam.DestinationFolderPath = p_strDestPathWithUser + "\\" + p_ObjMail.m_strFolderPath.TrimStart('\\');//No Directory Creation (+ "subFolder")
                        objCreateParam.ShortFolderPath = p_strDestPathWithUser; //"Path to Folder where long filenames are thrown in ones are retried... "
                        // The folder is looked up in the list passed to the constructor; the
                        // counter advances and onItemFound fires only when the writer reports
                        // success.
                        if (m_objWriter.AddItem(GetFolderItem(p_ObjMail.m_objMailID.m_objFolderID), objCreateParam))
                        {
                            Constants.m_MailCount = Constants.m_MailCount + 1;
                            if (onItemFound != null)
                            {
                                onItemFound(Constants.m_MailCount);
                            }
                        }
                        //if user selects EML, Writer PST/MBOX dont modify the original source file
                        //Emptying original source file wont affect writer since the file to be 
                        //exported is already placed in writers custom path
                        try
                        {
                            // The source .eml file is deleted whether or not the writer succeeded,
                            // and delete failures are ignored.
                            File.Delete(p_ObjMail.m_strEMLFilePath);
                        }
                        catch
                        {

                        }
                        break;
                    case ExportType.MBOX:
                        objCreateParam = new CreateParams();
                        objCreateParam.objGenericMsgItem = p_ObjMail;
                        objCreateParam.DestinationFileNameWithoutExtension = p_ObjMail.Subject;
                        objCreateParam.DestinationFolderPath = p_strDestPathWithUser + "\\" + p_ObjMail.m_strFolderPath.TrimStart('\\');//No Directory Creation (+ "subFolder")
                        objCreateParam.ShortFolderPath = p_strDestPathWithUser; //"Path to Folder where long filenames are thrown in ones are retried... "
                        // A folder ID missing from the list gives null, and the next assignment
                        // then throws, so the item is neither written nor its source deleted; on
                        // success the assignment changes the shared Folder object held in
                        // m_LstFolders.
                        Folder objFolder = GetFolderItem(p_ObjMail.m_objMailID.m_objFolderID);
                        //Pass the folder path to the writer objFolder.m_folderPath
                        objFolder.m_folderPath = p_ObjMail.m_strFolderPath;
                        if (m_objWriter.AddItem(objFolder, objCreateParam))
                        {
                            Constants.m_MailCount = Constants.m_MailCount + 1;
                            if (onItemFound != null)
                            {
                                onItemFound(Constants.m_MailCount);
                            }
                        }
                        //if user selects EML, Writer PST/MBOX dont modify the original source file
                        //Emptying original source file wont affect writer since the file to be 
                        //exported is already placed in writers custom path
                        try
                        {
                            File.Delete(p_ObjMail.m_strEMLFilePath);
                        }
                        catch (Exception)
                        {

                        }
                        break;

                    case ExportType.MSG:
                        objCreateParam = new CreateParams();
                        if (string.IsNullOrEmpty(p_ObjMail.Subject))
                            p_ObjMail.Subject = "no subject";
                        // The folder path is sanitised only for MSG, because here it becomes real
                        // directories on disk.
                        string strValidFolderPath = RemoveInvalidChar(p_ObjMail.m_strFolderPath);
                        objCreateParam.objGenericMsgItem = p_ObjMail;
                        objCreateParam.DestinationFileNameWithoutExtension = p_ObjMail.Subject;
                        objCreateParam.DestinationFolderPath = p_strDestPathWithUser + "\\" + strValidFolderPath.TrimStart('\\');
                        objCreateParam.ShortFolderPath = p_strDestPathWithUser; //"Path to Folder where long filenames are thrown in ones are retried... "

                        //Create seperate Folder if not created
                        try
                        {
                            // Directory creation errors are swallowed, and the writer is still
                            // called.
                            if (!Directory.Exists(objCreateParam.DestinationFolderPath))
                                Directory.CreateDirectory(objCreateParam.DestinationFolderPath);
                        }
                        catch (Exception)
                        {
                            
                        }
                        if (m_objWriter.AddItem(GetFolderItem(p_ObjMail.m_objMailID.m_objFolderID), objCreateParam))
                        {
                            Constants.m_MailCount = Constants.m_MailCount + 1;
                            if (onItemFound != null)
                            {
                                onItemFound(Constants.m_MailCount);
                            }
                        }
                        //if user selects EML, Writer PST/MBOX dont modify the original source file
                        //Emptying original source file wont affect writer since the file to be 
                        //exported is already placed in writers custom path
                        try
                        {
                            File.Delete(p_ObjMail.m_strEMLFilePath);
                        }
                        catch
                        {

                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "AddItem", ex);
            }
        }

        /// <summary>
        /// Rebuilds a folder path from the mail's stored path, dropping the first segment and
        /// decoding each remaining one. Example: \Root\Inbox\Sub gives \Inbox\Sub appended to path;
        /// a malformed encoded segment throws FormatException to the caller.
        /// </summary>
        private static string GetMailFolderPath(string path, Mail f_ObjMail)
        {
            string[] ArrFolderPath = f_ObjMail.m_strFolderPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            // Starts at 1 so the first segment is left out.
            for (int intFolder = 1; intFolder < ArrFolderPath.Length; intFolder++)
            {
                string foldername = FromModifiedUTF7String(ArrFolderPath[intFolder]);
                path = path + "\\" + foldername;
            }
            return path;
        }

        /// <summary>
        /// Convert Modified UTF7 Folder Name To Unicode
        /// </summary>
        /// <param name="str">Modified Utf7 String</param>
        /// <returns>Decoded Unicode String</returns>
        public static string FromModifiedUTF7String(string str)
        {
            // Names without & contain no encoded runs and are returned untouched.
            if (!str.Contains("&"))
            {
                return str;
            }
            // Read as ASCII, so any non-ASCII character becomes '?' before decoding.
            byte[] input = Encoding.ASCII.GetBytes(str);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < input.Length; ++i)
            {
                if (input[i] != '&')
                {
                    builder.Append((char)input[i]);
                    continue;
                }
                // A lone & at the very end is malformed and throws.
                if (input.Length <= ++i)
                {
                    throw new FormatException("incorrect form");
                }
                // &- stands for a literal ampersand.
                if (input[i] == '-')
                {
                    builder.Append('&');
                    continue;
                }
                StringBuilder b64 = new StringBuilder();
                // Collects base64 text up to the closing '-' or the end of input; the outer loop's
                // increment then skips that '-'.
                for (; i < input.Length; ++i)
                {
                    if (input[i] == '-')
                    {
                        break;
                    }
                    b64.Append((char)input[i]);
                }
                // Each run decodes to UTF-16 text, e.g. &AGQ- gives the bytes 00 64 and thus d.
                builder.Append(FromModifiedUTF7(b64.ToString()));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Convert Modified UTF7 Folder Name To Unicode
        /// </summary>
        /// <param name="str">Modified Utf7 String</param>
        /// <returns>Decoded Unicode String</returns>
        private static string FromModifiedUTF7(string str)
        {
            // Runs are base64 of UTF-16 code units in big-endian order.
            return Encoding.BigEndianUnicode.GetString(FromModifiedBase64(str));
        }

        /// <summary>
        /// Decryption Of Modified UTF7 Folder Name To Unicode
        /// </summary>
        /// <param name="str">Modified Utf7 Byte Array</param>
        /// <returns>Decrypted Unicode Byte Array</returns>
        private static byte[] FromModifiedBase64(string str)
        {
            // This variant uses ',' where standard base64 uses '/'.
            str = str.Replace(',', '/');
            // Pads to a multiple of 4: length 2 needs two '=', 3 needs one, 4 needs none; (4 -
            // len) & 3 yields this, e.g. length 6 gives (−2) & 3 = 2.
            int padding = (4 - str.Length) & 3;
            if (padding == 4)
            {
                return Convert.FromBase64String(str);
            }
            // A remainder of one character, e.g. length 5 where (−1) & 3 = 3, cannot encode whole
            // bytes and is rejected.
            if (padding == 3)
            {
                throw new FormatException("incorrect form");
            }
            return Convert.FromBase64String(str + new string('=', padding));
        }

        /// <summary>
        /// Get Folder Item From List Of mails Folders Using FolderId
        /// </summary>
        /// <param name="f_ObjFolderId"></param>
        /// <returns></returns>
        private Folder GetFolderItem(FolderID f_ObjFolderId)
        {
            try
            {
                // A null list is only logged and the lookup yields null.
                if (m_LstFolders == null)
                {
                    MessageConst.m_ExceptionLogger.LogInformation("WritingManager::GetFolderItemm_LstFolders is null");
                }
                else
                {
                    for (int i = 0; i < m_LstFolders.Count; i++)
                    {
                        // Linear search comparing folder ID strings exactly; the first match is
                        // returned, no match yields null, and a null ID throws and is logged.
                        if (f_ObjFolderId.m_strFolderID.Equals(m_LstFolders[i].m_objFolderID.m_strFolderID))
                            return m_LstFolders[i];
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "GetFolderItem", ex);
            }
            return null;

        }

        /// <summary>
        /// Returns f_strSrcFilepath if nothing exists there, otherwise the first free name of the
        /// form name(1).ext, name(2).ext and so on in the same directory, checking both files and
        /// folders.
        /// </summary>
        private String getNewFileSequence(String f_strSrcFilepath)
        {
            int i = 1;
            String strDirectory = System.IO.Path.GetDirectoryName(f_strSrcFilepath);
            String strDestFilepath = f_strSrcFilepath;
            String strFileName = System.IO.Path.GetFileName(f_strSrcFilepath);
            String strExtension = System.IO.Path.GetExtension(f_strSrcFilepath);

            try
            {
                while (System.IO.Directory.Exists(strDestFilepath) || System.IO.File.Exists(strDestFilepath))
                {
                    // Each try starts from the original name, so suffixes do not pile up, e.g.
                    // a.eml, a(1).eml, a(2).eml.
                    strDestFilepath = System.IO.Path.GetFileNameWithoutExtension(f_strSrcFilepath);
                    strDestFilepath += "(" + i + ")";
                    strDestFilepath = strDirectory + "\\" + strDestFilepath + strExtension;
                    i++;
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "getNewFileSequence", ex);
            }
            finally
            {
                f_strSrcFilepath = null;
                strExtension = null;
            }
            return strDestFilepath;
        }

        /// <summary>
        /// Moves the mail's source .eml file into p_strDestPath under its sanitised folder path,
        /// named after its sanitised subject, shortening the path and avoiding names already taken.
        /// </summary>
        private void ConvertMailToEml(Mail p_ObjMail, string p_strDestPath)
        {
            try
            {
                // Colons become underscores, then each segment loses characters invalid in file
                // names, and the mail's own folder path is overwritten with the result.
                p_ObjMail.m_strFolderPath = RemoveInvalidChar(p_ObjMail.m_strFolderPath.Trim('\\').Replace(':', '_'));
                string DestinationFolderPath = p_strDestPath + '\\' + p_ObjMail.m_strFolderPath.Trim('\\');

                // A folder path over 248 characters collapses to a single CDTPL folder under the
                // destination.
                if (DestinationFolderPath.Length > 248)
                    DestinationFolderPath = p_strDestPath + "\\CDTPL";
                if (!Directory.Exists(DestinationFolderPath))
                    Directory.CreateDirectory(DestinationFolderPath);
                string strSrcFilepath = p_ObjMail.m_strEMLFilePath;
                // An empty subject becomes "no subject"; a null subject throws here and the mail
                // is skipped after logging.
                if (p_ObjMail.Subject.Length == 0)
                    p_ObjMail.Subject = "no subject";
                String strTempSub = RemoveInvalidChar(p_ObjMail.Subject.Replace(':', '_').Replace('\\', '_'));
                String strDestFolder = DestinationFolderPath;
                DestinationFolderPath = DestinationFolderPath + "\\" + strTempSub + ".eml";
                // Over 248 characters the subject is shortened by the overflow beyond 240.
                // Example: a 260-character path with a 50-character subject loses 20 characters,
                // giving a 240-character path.
                if (DestinationFolderPath.Length > 248)
                {
                    if (strTempSub.Length > DestinationFolderPath.Length - 240)
                    {
                        strTempSub = strTempSub.Substring(0, strTempSub.Length - (DestinationFolderPath.Length - 240));
                        DestinationFolderPath = strDestFolder + "\\" + strTempSub + ".eml";
                    }
                    else
                    {
                        // When the subject is too short to absorb the overflow, the file goes
                        // straight into p_strDestPath; subscribers are told only if that root
                        // itself is under 248 characters.
                        if (p_strDestPath.Length < 248)
                        {
                            ExportFileInfo objFileInfo = new ExportFileInfo();
                            objFileInfo.OriginalFileName = DestinationFolderPath;
                            DestinationFolderPath = p_strDestPath + "\\" + strTempSub + ".eml";
                            objFileInfo.ChangedFileName = DestinationFolderPath;
                            if (eFileNameChanged != null)
                                eFileNameChanged(objFileInfo);
                        }
                        else
                        {
                            DestinationFolderPath = p_strDestPath + "\\" + strTempSub + ".eml";
                        }
                    }

                }
                // A name already taken, e.g. by an earlier mail with the same subject, gets a (n)
                // suffix.
                try
                {
                    //For MultithreadChange If Duplicate file available will rename it
                    if (File.Exists(DestinationFolderPath))
                        DestinationFolderPath = getNewFileSequence(DestinationFolderPath);
                }
                catch(Exception ex)
                {
                    MessageConst.m_ExceptionLogger.LogError("WritingManager", "ConvertMailToEml", ex);
                }
                try
                {
                    // A second shortening pass with the 242 limit, which may move the file into a
                    // CDTPL folder under p_strDestPath and raise eFileNameChanged; the duplicate
                    // check is repeated because the shortened name can collide.
                    DestinationFolderPath = GetShortFilePathIfExceedsLongPath(p_strDestPath, DestinationFolderPath);
                    if (File.Exists(DestinationFolderPath))
                        DestinationFolderPath = getNewFileSequence(DestinationFolderPath);
                    // The source is moved rather than copied, so it is gone after success; the
                    // counter advances only when the move succeeds.
                    File.Move(strSrcFilepath, DestinationFolderPath);
                    Constants.m_MailCount = Constants.m_MailCount + 1;
                }
                catch (Exception ex)
                {
                    MessageConst.m_ExceptionLogger.LogError("WritingManager", "ConvertMailToEml", ex);
                }
                // onItemFound fires even when the move failed, carrying the unchanged count.
                if (onItemFound != null)
                    onItemFound(Constants.m_MailCount);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "ConvertMailToEml", ex);
            }
        }

        /// <summary>
        /// Passes one prepared item and its folder straight to the writer, returning false when no
        /// writer is loaded or the call throws.
        /// </summary>
        internal bool AddItems(CreateParams p_CreateParams, Folder p_ObjFolder)
        {
            try
            {
                if (m_objWriter != null)
                {
                    return m_objWriter.AddItem(p_ObjFolder, p_CreateParams);
                }
                else
                {
                    MessageConst.m_ExceptionLogger.LogError("WritingManager", "AddItems", "Writer object is null...");
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "AddItems", ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Add Folder To m_objWriter Using Folder Object With all Required Propirties
        /// </summary>
        /// <param name="p_ObjFolder">Folder Object With all Required Propirties</param>
        internal void AddFolder(Folder p_ObjFolder)
        {
            try
            {
                // With no writer created this throws, and the exception is only logged.
                m_objWriter.AddFolder(p_ObjFolder);
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", "AddFolder", ex);
            }
        }

        /// <summary>
        /// Remove All Invalid Character From Folder Path/Message Subject
        /// </summary>
        /// <param name="strString">Folder Path/Message Subject</param>
        /// <returns>Valid Folder Path/Message Subject</returns>
        public static string RemoveInvalidChar(string strString)
        {
            string strMethodName = "RemoveInvalidChar";
            string strValidStr = "";
            try
            {
                // Splitting on backslash and dropping empty segments also collapses doubled,
                // leading and trailing backslashes, e.g. \Inbox\\a:b\ becomes Inbox\a_b.
                string[] arrFolder = strString.Split('\\');
                for (int i = 0; i < arrFolder.Length; i++)
                {
                    if (!String.IsNullOrEmpty(arrFolder[i]))
                    {
                        foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                        {
                            // Each character rejected in file names, such as ':' or '?', becomes
                            // '_'.
                            arrFolder[i] = arrFolder[i].Replace(invalidFileNameChar, '_');
                        }
                        strValidStr = strValidStr + '\\' + arrFolder[i];
                    }
                }
            }
            catch (Exception ex)
            {
                MessageConst.m_ExceptionLogger.LogError("WritingManager", strMethodName, ex);
            }
            // On null input the Split throws, the error is logged and an empty string comes back.
            return strValidStr.TrimStart('\\');
        }

        /// <summary>
        /// Release Writer Object
        /// </summary>
        internal void ReleaseWriter()
        {
            // Does nothing when no writer was created, e.g. for EML.
            if (m_objWriter != null)
            {
                m_objWriter.Release();
            }
        }
        #endregion

        #endregion
    }
}
