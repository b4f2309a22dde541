/*
 * Code-behind for a WPF user control whose visual content and bindings are all declared in XAML.
 */
using System.Windows.Controls;

namespace OMS.Controls.TransactionPanels.Controls;

/// <summary>
/// Interaction logic for VendorSummaryTransactionControl.xaml
/// </summary>
public partial class VendorSummaryTransactionControl : UserControl
{
    public VendorSummaryTransactionControl()
    {
        InitializeComponent();
    }
}
