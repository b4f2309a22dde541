using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// E-commerce exceptions, shipments, invoices and listings of a dashboard block, loaded into the dashboard.
/// </summary>
public partial class ECommerceDetailedPanel : UserControl
{
    public ECommerceDetailedPanel()
    {
        InitializeComponent();
    }
}
