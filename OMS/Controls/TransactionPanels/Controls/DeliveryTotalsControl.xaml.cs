using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for DeliveryTotalsControl.xaml
/// </summary>
public partial class DeliveryTotalsControl : UserControl
{
    public DeliveryTotalsControl()
    {
        // InitializeComponent loads the XAML layout; delivery totals appear through bindings
        // declared there.
        InitializeComponent();
    }
}
