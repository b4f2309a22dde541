/*
 * Gathers an invoice's profit-and-loss view: order id, number, a status typed as InvoiceType, a
 * short customer record, a summary model and the per-line items. Nothing is computed here.
 */
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Managers.Invoice.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.ProfitAndLoss;

public class InvoiceProfitAndLossDto
{
    public long OrderId { get; set; }
    public string Number { get; set; }
    public InvoiceType Status { get; set; }
    public CustomerShortDto Customer { get; set; }
    public InvoiceProfitAndLossSummary Summary { get; set; }
    public IList<InvoiceProfitAndLossItemDto> ProfitAndLossItems { get; set; }
}
