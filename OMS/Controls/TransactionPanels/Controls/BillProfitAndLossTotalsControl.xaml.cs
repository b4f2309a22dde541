using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for BillProfitAndLossTotalsControl.xaml
/// </summary>
public partial class BillProfitAndLossTotalsControl : UserControl
{
    public BillProfitAndLossTotalsControl()
    {
        // InitializeComponent loads the XAML layout; the shown totals come from bindings declared
        // there.
        InitializeComponent();
    }
}
