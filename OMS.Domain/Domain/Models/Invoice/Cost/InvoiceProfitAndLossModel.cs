/*
 * Groups an invoice's id, number, status and customer with its profit and loss lines; Summary
 * starts as a new object, so it isn't null until reassigned.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Managers.Invoice.Models;

namespace OMS.Domain.Models.Invoice.Cost;

public class InvoiceProfitAndLossModel
{
    public long OrderId { get; set; }
    public string Number { get; set; }
    public InvoiceType Status { get; set; }
    public CustomerShortDto Customer { get; set; }
    public IList<InvoiceProfitAndLossItemModel> ProfitAndLossItems { get; set; }
    public InvoiceProfitAndLossSummary Summary { get; set; } = new InvoiceProfitAndLossSummary();
}
