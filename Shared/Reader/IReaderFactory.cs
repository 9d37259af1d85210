using System;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader
{
    /// <summary>
    /// Virtual Factory method implemented in all the logical files to create mboxReader Object.
    /// Any logical file exposing a reader object will implement this abstract virtual method.
    /// Any new logical file exposing a reader has to implement this method.
    /// The main reason for this is to contain the instantiation inside the Logical File.
    /// </summary>
    public abstract class IReaderFactory
    {
        /// <summary>
        /// For user generated VCard/ MBox file
        /// </summary>
        /// <param name="p_strSourcePath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_strFileType"></param>
        public abstract IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey);


        /// <summary>
        /// For recovery and deserialize
        /// </summary>
        /// <param name="p_strSourcePath"></param>
        /// <param name="p_strDestFolderPath"></param>
        public abstract IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strKey);


        /// <summary>
        /// For deserialize
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        public abstract IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strKey);
    }
}
