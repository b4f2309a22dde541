using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dashboard;

/// <summary>
///     Interaction logic for DashboardWindow.xaml
/// </summary>
public partial class DashboardWindow : BaseChildControl
{
    public DashboardWindow() => InitializeComponent();
}
