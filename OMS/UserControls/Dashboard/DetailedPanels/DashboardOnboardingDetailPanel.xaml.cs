using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// Onboarding plan details of the dashboard, loaded into the dashboard.
/// </summary>
public partial class DashboardOnboardingDetailPanel : UserControl
{
    public DashboardOnboardingDetailPanel()
    {
        InitializeComponent();
    }
}
