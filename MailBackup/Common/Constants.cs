/*
 * Gathers shared static state for the backup application: run-state flags, theme images and
 * colour, file locations and fixed name strings. The fields are mutable statics, so a change made
 * anywhere is seen by every reader. The path and resource-image fields are computed once, when the
 * class is first used.
 */
namespace MailBackup.Common
{
    using TORTEZA.SysMessagingItems;
    using MailBackup.Properties;
    using PelneFen;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    internal class Constants
    {
        /// <summary>
        /// Starts as true, so demo behaviour is the default until something assigns false.
        /// </summary>
        internal static bool IsDemoVersion = true;
        internal static string WriterXMLTagName = "Writer";
        internal static bool IsExporting = false;
        internal static bool IsComplete = false;
        internal static bool TestBuild = false;
        internal static bool IsPause = false;
        internal static Product ProductName;
        internal static Image ProductBtnUncheckedImage;
        internal static Color ThemeColor = ColorTranslator.FromHtml("#00a8ec");
        internal static Image StripImage;
        internal static Image CheckBoxCheckedImage;
        internal static Image CheckBoxUncheckedImage;
        /// <summary>
        /// Loaded from the project resources during type initialisation, unlike the other image
        /// fields, which stay null until assigned.
        /// </summary>
        internal static Image BtnBgImage = Resources.yahoo_B;
        internal static Image ActiveCheckBoxImage;
        internal static int m_MailCount = 0;

        //IMAP Constants
        internal static string Domain = string.Empty;

        /// <summary>
        /// Built from the executing assembly's folder plus an XML subfolder, using a backslash
        /// separator.
        /// </summary>
        internal static string WriterXmlFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\Writer.xml";
        /// <summary>
        /// Starts from the running application's executable path rather than the assembly location,
        /// so the two paths share a folder only when the assembly sits beside the executable.
        /// </summary>
        internal static string DatabasePath = Path.GetDirectoryName(Application.ExecutablePath) + @"\SqlDataBase.db";
        internal static string DocumentFolderName = "Documents";
        internal static string ContactFolderName = "Contacts";
        internal static string CalendarFolderName = "Calendar";
        /// <summary>
        /// Month names are lower-case, so comparisons against them need matching case.
        /// </summary>
        public static string January = "january";
        public static string February = "february";
        public static string March = "march";
        public static string April = "april";
        public static string May = "may";
        public static string June = "june";
        public static string July = "july";
        public static string August = "august";
        public static string September = "september";
        public static string October = "october";
        public static string November = "november";
        public static string December = "december";

        internal static class RdrWriXMlAttributes
        {
            internal static string Name = "Name";
            internal static string Extensions = "Extensions";
            internal static string Dll = "Dll";
            internal static string ClassName = "ClassName";
        }

        internal static class WriterName
        {
            internal static string PSTWriter = "PST";
            internal static string MSGWriter = "MSG";
            internal static string MBOXWriter = "MBOX";
        }
    }

}
