using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// Revenue by period of a dashboard block, loaded into the dashboard.
/// </summary>
public partial class DashboardRevenueDetailedPanel : UserControl
{
    public DashboardRevenueDetailedPanel()
    {
        InitializeComponent();
    }
}
