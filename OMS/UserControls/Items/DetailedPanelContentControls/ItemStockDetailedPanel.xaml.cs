using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Item stock side panel (in stock and incoming purchase order quantities of an item,
/// ItemStockDetailedViewModel), loaded into the purchase order window.
/// </summary>
public partial class ItemStockDetailedPanel : UserControl
{
    public ItemStockDetailedPanel()
    {
        InitializeComponent();
    }
}
