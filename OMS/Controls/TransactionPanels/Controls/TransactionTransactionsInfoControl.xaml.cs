/*
 * Code-behind for a WPF user control with no members beyond a constructor that loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for TransactionTransactionsInfoControl.xaml
/// </summary>
public partial class TransactionTransactionsInfoControl : UserControl
{
    public TransactionTransactionsInfoControl()
    {
        InitializeComponent();
    }
}
