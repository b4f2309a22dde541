using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls;

/// <summary>
/// Item channel info side panel (ItemChannelInfoDetailedPanelViewModel), loaded into the sale order window.
/// </summary>
public partial class ItemChannelInfoDetailedPanel : UserControl
{
    public ItemChannelInfoDetailedPanel()
    {
        InitializeComponent();
    }
}
