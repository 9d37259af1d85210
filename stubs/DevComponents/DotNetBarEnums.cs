// Stands in for the style enumerations of DevComponents.DotNetBar (commercial WinForms controls, not served):
// only the values the designers of MailBackup set.
namespace DevComponents.DotNetBar
{
    public enum eBorderType { SingleLine }

    public enum eColorSchemePart { PanelBackground, PanelBorder, PanelText, ExplorerBarBackground, ExplorerBarBackground2 }

    public enum eCornerType { Square }

    public enum eDockSide { Top }

    public enum eDotNetBarStyle { StyleManagerControlled }

    public enum eExplorerBarStockStyle { SystemColors }
}
