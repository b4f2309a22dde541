/*
 * Holds one split payment's owner, type, payment id and amounts, and opens the matching bulk
 * payments dialog.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Bill;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public class SplitPaymentViewModel : BaseViewModel
{
    private readonly NavigationExplorer _navigationExplorer;
    public SplitPaymentViewModel(NavigationExplorer navigationExplorer, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
    {
        _navigationExplorer = navigationExplorer;
    }

    public DelegateCommand OpenBulkPaymentsCommand => GetCommand(() => OpenBulkPaymentsCommand, OpenBulkPayments, null);

    public long OwnerId { get; set; }

    public UserType UserType { get; set; }

    public long ReceivePaymentId { get; set; }

    public decimal Amount { get; set; }

    public decimal? OriginalAmount { get; set; }

    public string PdfDisplayName { get; set; }

    private void OpenBulkPayments()
    {
        // For customers, the owner id and receive payment id travel as two separate view params,
        // "Id" and "InputParameter", before the invoice dialog opens.
        if (UserType == UserType.Customer)
        {
            ViewParams["Id"] = OwnerId;
            ViewParams["InputParameter"] = ReceivePaymentId;

            _navigationExplorer.ShowInvoiceBulkPaymentsDialog();
        }
        else if (UserType == UserType.Vendor)
        {
            // For vendors, both ids are packed into one BillBulkPaymentInputModel under
            // "InputParameter". Any other user type makes the command do nothing.
            ViewParams["InputParameter"] = new BillBulkPaymentInputModel()
            {
                PaymentId = ReceivePaymentId,
                VendorId = OwnerId,
            };
            _navigationExplorer.ShowBillBulkPaymentsDialog();
        }
    }
}
