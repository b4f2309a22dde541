using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// QuickBooks order sync records of a dashboard block, loaded into the dashboard.
/// </summary>
public partial class QuickbooksOrdersDetailedPanel : UserControl
{
    public QuickbooksOrdersDetailedPanel()
    {
        InitializeComponent();
    }
}
