using System.Windows.Controls;

namespace OMS.UserControls.Crm.DetailedPanels;

/// <summary>
/// Purchase order history of the chosen brands and customers, loaded into the brand overview.
/// </summary>
public partial class BrandCustomerPoHistoryDetailedPanel : UserControl
{
    public BrandCustomerPoHistoryDetailedPanel()
    {
        InitializeComponent();
    }
}
