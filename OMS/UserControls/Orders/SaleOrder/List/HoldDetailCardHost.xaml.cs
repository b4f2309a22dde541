using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for HoldDetailCardHost.xaml
/// </summary>
public partial class HoldDetailCardHost : UserControl
{
    /// <summary>
    /// Only loads the XAML for the hold card.
    /// </summary>
    public HoldDetailCardHost()
    {
        InitializeComponent();
    }
}
