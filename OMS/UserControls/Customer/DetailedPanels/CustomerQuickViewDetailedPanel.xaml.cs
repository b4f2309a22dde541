using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels;

/// <summary>
/// Customer quick view side panel, loaded into the order and invoice windows.
/// </summary>
public partial class CustomerQuickViewDetailedPanel : UserControl
{
    public CustomerQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
