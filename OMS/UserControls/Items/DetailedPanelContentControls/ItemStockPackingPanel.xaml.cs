using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Stock of an item in a warehouse (transactions, sold items, cost history), loaded into the item lists.
/// </summary>
public partial class ItemStockPackingPanel : UserControl
{
    public ItemStockPackingPanel()
    {
        InitializeComponent();
    }
}
