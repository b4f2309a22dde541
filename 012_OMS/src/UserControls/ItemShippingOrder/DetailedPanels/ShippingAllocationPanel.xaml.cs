using System.Windows.Controls;

namespace OMS.UserControls.ItemShippingOrder.DetailedPanels;

/// <summary>
/// The drop ship's shipping allocation panel: its connected orders and the close type it hands back.
/// </summary>
public partial class ShippingAllocationPanel : UserControl
{
    public ShippingAllocationPanel()
    {
        InitializeComponent();
    }
}
