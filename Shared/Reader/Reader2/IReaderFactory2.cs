using TORTEZA.MailExaminerCommon;
using System;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// uses a template design pattern
    /// derived classes can implement its own methods
    /// </summary>
    public abstract class IReaderFactory2 : IReaderFactory
    {
        /// <summary>
        /// this method creates instance of reader object using parameters provided to factory
        /// </summary>
        /// <param name="p_objCreateInstanceParams">CreateParam containing parameters to use to create instance</param>
        /// <param name="p_strkey">key used to create instance</param>
        /// <returns>IReader2 interface used to read file data</returns>
        public abstract IReader2 CreateInstance(TORTEZA.MailExaminerCommon.CreateParam p_objCreateInstanceParams, string p_strkey);

        /// <summary>
        /// this method initialises the session.
        /// This method is called initially to initialise the session before creating instance.
        /// </summary>
        /// <returns>Object</returns>
        public abstract Object InitialiseSession();
    }
}
