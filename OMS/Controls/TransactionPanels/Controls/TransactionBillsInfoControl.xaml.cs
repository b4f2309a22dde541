using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionBillsInfoControl.xaml
/// </summary>
public partial class TransactionBillsInfoControl : UserControl
{
    public TransactionBillsInfoControl()
    {
        // InitializeComponent loads the XAML layout for the bills section.
        InitializeComponent();
    }
}
