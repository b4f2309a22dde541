using System.Windows.Controls;

namespace OMS.UserControls.Orders;

/// <summary>
/// Interaction logic for ViewOrderItemsDetailedPanel.xaml
/// </summary>
public partial class ViewOrderItemsDetailedPanel : UserControl
{
    /// <summary>
    /// InitializeComponent loads the XAML; named elements are null before it runs.
    /// </summary>
    public ViewOrderItemsDetailedPanel()
    {
        InitializeComponent();
    }
}
