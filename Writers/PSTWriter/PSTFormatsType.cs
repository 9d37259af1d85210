/*
 * Lists named formats, each tied to a fixed integer value.
 */
using System.Windows.Forms;

namespace PSTWriter
{
    public enum PSTFormatsType
    {
        olMSG = 3,
        olTNEF = 1025,
        olRFC822 = 1024,
        olRFC822_Redemption = 1031,
        olRFC822_Outlook = 1030,
    }
}
