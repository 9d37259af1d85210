// Stands in for DevComponents.DotNetBar.Bar, ExplorerBar, BaseItem and LabelItem (commercial WinForms tool bars, not served):
// plain controls holding the members the designers of MailBackup set; they draw nothing of their own.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BaseItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class LabelItem : BaseItem
    {
    }

    public class Bar : Control, ISupportInitialize
    {
        public bool AntiAlias { get; set; }
        public eDockSide DockSide { get; set; }
        public List<BaseItem> Items { get; } = new List<BaseItem>();
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class ExplorerBar : Control, ISupportInitialize
    {
        public ElementStyle BackStyle { get; } = new ElementStyle();
        public ImageList GroupImages { get; set; }
        public ImageList Images { get; set; }
        public eExplorerBarStockStyle StockStyle { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
