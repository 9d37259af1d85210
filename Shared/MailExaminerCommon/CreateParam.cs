using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Parameters to create a reader instance
    /// </summary>
    [Serializable]
    public class CreateParam
    {
        public string UserName;
        public string m_strDestinationPath;
        public string m_strDeSerialiseFilePath;
        public bool m_IsDemoVersion;
    }

    /// <summary>
    /// Parameters to create a cloud reader instance
    /// </summary>
    [Serializable]
    public class CreateCloudParams : CreateParam
    {
        public string HostName;
        public int PortNumber;
        public string Password;
    }

    /// <summary>
    /// Parameters to create a reader from a serialised state
    /// </summary>
    [Serializable]
    public class DeSerialiseParams
    {
    }
}
