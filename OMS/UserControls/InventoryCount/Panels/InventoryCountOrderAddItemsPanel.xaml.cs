using System.Windows.Controls;

namespace OMS.UserControls.InventoryCount.Panels;

/// <summary>
/// Adds items to the inventory count by vendor, brand, category, department, class and location, loaded into the inventory count editor.
/// </summary>
public partial class InventoryCountOrderAddItemsPanel : UserControl
{
    public InventoryCountOrderAddItemsPanel()
    {
        InitializeComponent();
    }
}
