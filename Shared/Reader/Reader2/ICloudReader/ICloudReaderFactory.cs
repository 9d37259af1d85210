using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    /// <summary>
    /// to create the object of cloud reader
    /// </summary>
    public abstract class ICloudReaderFactory: IReaderFactory2
    {
        /// <summary>
        /// to create the object of ICloudReader
        /// </summary>
        /// <param name="p_objCreateInstanceParams">p_objCreateInstanceParams</param>
        /// <param name="p_strkey">p_strkey</param>
        /// <returns>object of ICloudReader</returns>
        public abstract ICloudReader CreateInstance(CreateCloudParams p_objCreateInstanceParams, string p_strkey);
    }
}
