using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;

namespace TORTEZA.WebMailReader
{
    /// <summary>
    /// Creates the CloudMailReader: ReaderManager finds it through XML\SYSReaderDLLPaths.xml and calls
    /// CreateInstance(CreateCloudParams, key) for a login, CreateInstance(CreateParam, key) to resume a saved state.
    /// </summary>
    public class CloudMailReaderFactory : ICloudReaderFactoryExtended
    {
        #region Methods
        public override ICloudReaderExtended CreateInstance(CreateCloudParams p_objCreateInstanceParams, string p_strkey)
        {
            return new CloudMailReader(p_objCreateInstanceParams, p_strkey);
        }

        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            return new CloudMailReader(p_objCreateInstanceParams, p_strkey);
        }

        public override Object InitialiseSession()
        {
            return null;
        }

        // File readers' ways in: a cloud reader has no source file.
        public override IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey)
        {
            return null;
        }

        public override IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strKey)
        {
            return null;
        }

        public override IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strKey)
        {
            return null;
        }
        #endregion
    }
}
