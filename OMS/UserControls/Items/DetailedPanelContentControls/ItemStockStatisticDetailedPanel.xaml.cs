using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Stock figures side panel (ItemStockStatisticDetailedPanelViewModel) of the item list.
/// </summary>
public partial class ItemStockStatisticDetailedPanel : UserControl
{
    public ItemStockStatisticDetailedPanel()
    {
        InitializeComponent();
    }
}
