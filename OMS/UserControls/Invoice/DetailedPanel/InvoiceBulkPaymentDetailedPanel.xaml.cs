/*
 * Code-behind for a plain WPF UserControl panel whose constructor does nothing beyond building the
 * visual tree from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.UserControls.Invoice.BulkPayments;
using OMS.ViewModels.Invoice.BulkPayments;

namespace OMS.UserControls.Invoice.DetailedPanel;

/// <summary>
/// Interaction logic for InvoiceBulkPaymentDetailedPanel.xaml
/// </summary>
public partial class InvoiceBulkPaymentDetailedPanel : UserControl
{
    public InvoiceBulkPaymentDetailedPanel()
    {
        InitializeComponent();
    }
}
