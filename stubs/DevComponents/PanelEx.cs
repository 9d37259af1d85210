// Stands in for DevComponents.DotNetBar.PanelEx (commercial WinForms panel, not served): a Panel with the style members
// the designers of MailBackup set.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PanelEx : Panel
    {
        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
    }
}
