using System.Windows.Controls;

namespace OMS.Quoting.UserControls.RequestedItems;

/// <summary>
/// The requested items' suggest-PO settings panel; its Save hands the settings to the screen's Apply.
/// </summary>
public partial class SuggestPurchaseOrderSettingsControl : UserControl
{
    public SuggestPurchaseOrderSettingsControl()
    {
        InitializeComponent();
    }
}
