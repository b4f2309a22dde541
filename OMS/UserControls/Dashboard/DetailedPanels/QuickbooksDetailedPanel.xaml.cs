using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// QuickBooks sync exceptions and balance mismatches of a dashboard block, loaded into the dashboard.
/// </summary>
public partial class QuickbooksDetailedPanel : UserControl
{
    public QuickbooksDetailedPanel()
    {
        InitializeComponent();
    }
}
