/*
 * Invoice counts per list view (all, proforma, in review, unpaid, archived) plus order balances.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Invoice;
public class InvoiceCounters
{
    public long AllCount { get; set; }
    public long ProformaCount { get; set; }
    public long InReviewCount { get; set; }
    public long UnpaidCount { get; set; }
    public long ArchivedCount { get; set; }
    public OrderBalancesDto Balances { get; set; }
}
