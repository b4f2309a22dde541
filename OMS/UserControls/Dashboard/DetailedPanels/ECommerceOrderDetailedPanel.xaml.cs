using System.Windows.Controls;

namespace OMS.UserControls.Dashboard.DetailedPanels;

/// <summary>
/// E-commerce orders of a dashboard block, loaded into the dashboard.
/// </summary>
public partial class ECommerceOrderDetailedPanel : UserControl
{
    public ECommerceOrderDetailedPanel()
    {
        InitializeComponent();
    }
}
