/*
 * Request for one customer's open balance report, with ids and flags that add open sales orders or
 * in-review invoices.
 */
namespace OMS.Models.Shared.Reports;

public class OpenBalanceReportModel
{
    public IList<long> Ids { get; set; }
    public long CustomerId { get; set; }
    public bool IncludeOpenSo { get; set; }
    public bool IncludeInReviewInvoices { get; set; }
}
