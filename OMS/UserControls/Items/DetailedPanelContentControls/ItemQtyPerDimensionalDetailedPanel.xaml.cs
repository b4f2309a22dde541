using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Quantities of an item per dimension values, loaded into the item list.
/// </summary>
public partial class ItemQtyPerDimensionalDetailedPanel : UserControl
{
    public ItemQtyPerDimensionalDetailedPanel()
    {
        InitializeComponent();
    }
}
