/*
 * Code-behind for a WPF user control whose content lives entirely in its XAML markup.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for CustomerSummaryTransactionControl.xaml
/// </summary>
public partial class CustomerSummaryTransactionControl : UserControl
{
    public CustomerSummaryTransactionControl()
    {
        InitializeComponent();
    }
}
