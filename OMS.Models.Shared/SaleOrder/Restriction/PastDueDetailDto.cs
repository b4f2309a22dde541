/*
 * Summarizes past-due invoices with a total, a count and the oldest age, plus per-invoice rows in
 * a list that starts empty.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class PastDueDetailDto
{
    public decimal? AmountPastDue { get; set; }

    public int OverdueInvoiceCount { get; set; }

    public int OldestInvoiceDays { get; set; }

    public IList<PastDueInvoiceRowDto> Invoices { get; set; } = new List<PastDueInvoiceRowDto>();
}
