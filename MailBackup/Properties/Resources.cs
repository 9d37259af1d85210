using System.Drawing;

namespace MailBackup.Properties
{
    /// <summary>
    /// The program's images: blank placeholders for the product artwork (no image files ship with the source)
    /// </summary>
    internal class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap Active_Checkbox2 { get { return Blank(); } }
        internal static Bitmap B { get { return Blank(); } }
        internal static Bitmap No_History { get { return Blank(); } }
        internal static Bitmap No_HistoryHotMail { get { return Blank(); } }
        internal static Bitmap No_HistoryYahoo { get { return Blank(); } }
        internal static Bitmap Ok_Button { get { return Blank(); } }
        internal static Bitmap Selected_Check_Button1 { get { return Blank(); } }
        internal static Bitmap Strip_3 { get { return Blank(); } }
        internal static Bitmap Unactive_Checkbox2 { get { return Blank(); } }
        internal static Bitmap Unchecked_Button1 { get { return Blank(); } }
        internal static Bitmap hotmail_Active_Checkbox { get { return Blank(); } }
        internal static Bitmap hotmail_B { get { return Blank(); } }
        internal static Bitmap hotmail_Ok_Button { get { return Blank(); } }
        internal static Bitmap hotmail_Strip_3 { get { return Blank(); } }
        internal static Bitmap hotmail_checked_button { get { return Blank(); } }
        internal static Bitmap hotmail_uncheck_button { get { return Blank(); } }
        internal static Bitmap yahoo_Active_Checkbox { get { return Blank(); } }
        internal static Bitmap yahoo_B { get { return Blank(); } }
        internal static Bitmap yahoo_Ok_Button { get { return Blank(); } }
        internal static Bitmap yahoo_Strip_3 { get { return Blank(); } }
        internal static Bitmap yahoo_checked_button { get { return Blank(); } }
        internal static Bitmap yahoo_uncheck_button { get { return Blank(); } }
    }
}
