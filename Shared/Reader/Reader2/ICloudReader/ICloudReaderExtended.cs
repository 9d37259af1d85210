using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2.ICloudReader;

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    /// <summary>
    /// cloud reader that can look up the downloaded UIDs of a folder
    /// </summary>
    public interface ICloudReaderExtended : ICloudReader
    {
        /// <summary>
        /// delegate GetDownloadedUIDListForFolder
        /// </summary>
        event GetDownloadedUIDListForFolder eGetDownloadedUIDListForFolder;
    }
}
