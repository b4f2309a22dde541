using System.Windows.Controls;

namespace OMS.UserControls.Crm.DetailedPanels;

/// <summary>
/// Purchase order history of the chosen brands and customers (or offer items), loaded into the brand and inventory overviews.
/// </summary>
public partial class BrandCustomerPoHistoryDetailedPanel : UserControl
{
    public BrandCustomerPoHistoryDetailedPanel()
    {
        InitializeComponent();
    }
}
