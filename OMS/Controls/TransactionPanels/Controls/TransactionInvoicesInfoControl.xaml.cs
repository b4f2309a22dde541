using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionInvoicesInfoControl.xaml
/// </summary>
public partial class TransactionInvoicesInfoControl : UserControl
{
    public TransactionInvoicesInfoControl()
    {
        // InitializeComponent loads the XAML layout; bindings to invoice data are declared there.
        InitializeComponent();
    }
}
