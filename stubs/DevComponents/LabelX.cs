// Stands in for DevComponents.DotNetBar.LabelX (commercial WinForms label, not served): a Label, text vertically centred,
// with the members the designers of MailBackup set.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelX : Label
    {
        public LabelX()
        {
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public int ImageTextSpacing { get; set; }

        public StringAlignment TextAlignment
        {
            set
            {
                TextAlign = value == StringAlignment.Center ? ContentAlignment.MiddleCenter
                          : value == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            }
        }
    }
}
