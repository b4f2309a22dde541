using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Item quick view side panel (ItemQuickViewDetailedPanelViewModel), loaded into the sale order window.
/// </summary>
public partial class ItemQuickViewDetailedPanel : UserControl
{
    public ItemQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
