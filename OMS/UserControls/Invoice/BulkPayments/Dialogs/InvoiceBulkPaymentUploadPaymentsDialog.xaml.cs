/*
 * Dialog content that takes an InvoiceBulkPaymentUploadModel and passes it to its view model, with
 * InitializeAsync fetching the view model of the expected type and awaiting its InitByModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Payment;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Invoice.BulkPayments.Dialogs;

namespace OMS.UserControls.Invoice.BulkPayments.Dialogs;

/// <summary>
/// Interaction logic for InvoiceBulkPaymentUploadPaymentsDialog.xaml
/// </summary>
public partial class InvoiceBulkPaymentUploadPaymentsDialog : BaseDialogContent<InvoiceBulkPaymentUploadModel>
{
    public InvoiceBulkPaymentUploadPaymentsDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(InvoiceBulkPaymentUploadModel param)
    {
        var viewModel = GetViewModel<InvoiceBulkPaymentUploadPaymentsDialogViewModel>();
        // When no view model of that type is available, the parameter is ignored and the task
        // completes at once.
        if (viewModel is not null)
        {
            await viewModel.InitByModel(param);
        }
    }
}
