using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Stock figures side panel (ItemByWarehouseStockStatisticDetailedPanelViewModel) of the item list.
/// </summary>
public partial class ItemByWarehouseStockStatisticDetailedPanel : UserControl
{
    public ItemByWarehouseStockStatisticDetailedPanel()
    {
        InitializeComponent();
    }
}
