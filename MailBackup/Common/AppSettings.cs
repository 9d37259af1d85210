/*
 * Holds process-wide settings as mutable static strings that any code in the assembly can read or
 * overwrite. All of them start empty except AppLanguage, which the progress presenter passes as
 * the culture name to each resource lookup.
 */
namespace MailBackup.Common
{
    internal class AppSettings
    {
        internal static string AppLanguage = "en-US";
        internal static string Company = string.Empty;
        internal static string Product = string.Empty;
        internal static string Version = string.Empty;
        internal static string VersionSequence = string.Empty;
        internal static string ProductWebsite = string.Empty;
        internal static string BuyWebsite = string.Empty;
        internal static string HelpWebsite = string.Empty;
        internal static string TestBuild = string.Empty;
        internal static string Username = string.Empty;
        internal static string SupportWebsite = string.Empty;
        internal static string ProductTitle = string.Empty;
        //IMAP Constants

        internal static string ImapServerName = string.Empty;
        /// <summary>
        /// The port is kept as text, like the server name, so any numeric use of it has to parse it
        /// first.
        /// </summary>
        internal static string PortNumber = string.Empty;
    }
}
