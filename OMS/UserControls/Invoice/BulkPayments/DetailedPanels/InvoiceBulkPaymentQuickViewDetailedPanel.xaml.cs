/*
 * Code-behind for a plain WPF UserControl panel; its constructor only calls InitializeComponent to
 * build the layout from markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Invoice.BulkPayments.DetailedPanels;

/// <summary>
/// Interaction logic for InvoiceBulkPaymentQuickViewDetailedPanel.xaml
/// </summary>
public partial class InvoiceBulkPaymentQuickViewDetailedPanel : UserControl
{
    public InvoiceBulkPaymentQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
