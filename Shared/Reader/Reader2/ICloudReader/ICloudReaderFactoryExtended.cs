using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    /// <summary>
    /// to create the object of cloud reader
    /// </summary>
    public abstract class ICloudReaderFactoryExtended : IReaderFactory2
    {
        /// <summary>
        /// to create the object of ICloudReaderExtended
        /// </summary>
        /// <param name="p_objCreateInstanceParams">p_objCreateInstanceParams</param>
        /// <param name="p_strkey"> p_strkey</param>
        /// <returns> object of ICloudReaderExtended</returns>
        public abstract ICloudReaderExtended CreateInstance(CreateCloudParams p_objCreateInstanceParams, string p_strkey);
    }
}
