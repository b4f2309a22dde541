using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Item price history side panel, loaded into the order, invoice and purchase order windows.
/// </summary>
public partial class ItemHistoryDetailedPanel : UserControl
{
    public ItemHistoryDetailedPanel()
    {
        InitializeComponent();
    }
}
