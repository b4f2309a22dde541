/*
 * Routes the Escape key to the bulk payments view model: the constructor loads the markup, then
 * hooks a key handler that passes this control to CloseMdiCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireDex.Client.Commands;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Invoice.BulkPayments;

namespace OMS.UserControls.Invoice.BulkPayments;

/// <summary>
/// Interaction logic for InvoiceBulkPaymentControl.xaml
/// </summary>
public partial class InvoiceBulkPaymentControl : BaseChildControl
{
    public InvoiceBulkPaymentControl()
    {
        InitializeComponent();
        Init();
    }
    
    private void Init()
    {
        // PreviewKeyDown tunnels, so Escape is caught before focused child elements can handle it.
        PreviewKeyDown += OnPreviewKeyDown;
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            // Escape is consumed even when no command runs.
            e.Handled = true;
            if (DataContext is InvoiceBulkPaymentsViewModel viewModel)
            {
                viewModel.CloseMdiCommand?.Execute(this);
            }
        }
    }
}
