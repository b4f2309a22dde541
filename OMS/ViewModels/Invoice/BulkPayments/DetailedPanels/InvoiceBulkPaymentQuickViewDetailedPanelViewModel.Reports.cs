using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;

/// <summary>
/// The panel's print, save, e-mail and open actions, through the payment print service.
/// </summary>
public partial class InvoiceBulkPaymentQuickViewDetailedPanelViewModel
{
    private async Task HandleOpenTransaction(Func<Task> openTransaction)
    {
        await openTransaction();
    }

    /// <summary>
    /// Opens the deposit the payment was put into.
    /// </summary>
    private async Task OpenDepositDialog()
    {
        if (Model?.Deposit?.Id is null)
        {
            return;
        }

        await HandleOpenTransaction(() => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Deposit, Model.Deposit.Id));
    }

    private async Task PrintReportInternal(bool quickPrint)
    {
        var paymentModel = GetPaymentModel();

        if (paymentModel is null)
        {
            return;
        }

        await _paymentsPrintService.PrintReport(null, paymentModel, _customer?.Id, quickPrint);
    }

    private async Task SaveReportInternal(bool quickSave)
    {
        var paymentModel = GetPaymentModel();

        if (paymentModel is null)
        {
            return;
        }

        await _paymentsPrintService.SaveReport(null, paymentModel, _customer?.Id, quickSave);
    }

    /// <summary>
    /// E-mails the payment receipt to the customer with the reports of the invoices it paid; the
    /// numbers of all listed orders go along as documents.
    /// </summary>
    private async Task EmailReport()
    {
        var paymentModel = GetPaymentModel();

        if (paymentModel is null)
        {
            return;
        }

        var orders = Items?.Select(x => x.Model).Where(x => x != null).ToList() ?? [];
        var invoiceIds = orders.Where(x => x.Type == BusinessObjectType.Invoice && x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        var references = invoiceIds.Count > 0 ? await _invoicePrintService.SaveReport(invoiceIds) : null;
        var documents = orders.Where(x => !string.IsNullOrWhiteSpace(x.Number))
            .Select(x => new NameDto { Id = x.Id, Name = x.Number, BusinessObjectType = x.Type }).ToList();

        await _paymentsPrintService.EmailReport(paymentModel, _customer?.Id, references, documents);
    }
}
