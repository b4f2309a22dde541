using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Additional charges of an item variation's dictionary values, loaded into the item window.
/// </summary>
public partial class ItemVariationsAdditionalChargeDetailedPanel : UserControl
{
    public ItemVariationsAdditionalChargeDetailedPanel()
    {
        InitializeComponent();
    }
}
