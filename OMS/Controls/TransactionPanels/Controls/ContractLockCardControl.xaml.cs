using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for ContractLockCardControl.xaml
/// </summary>
public partial class ContractLockCardControl : UserControl
{
    public ContractLockCardControl()
    {
        // InitializeComponent loads the XAML layout before any element of the card can be used.
        InitializeComponent();
    }
}
