/*
 * Subclasses the Windows Forms PictureBox without adding or changing any members.
 */
#region

using System.Windows.Forms;

#endregion

namespace MailBackup.View.SysControls
{
    internal class SysPictureBox : PictureBox
    {
    }
}
