/*
 * Extends the sales transactions filter with id and date pairs, also kept per customer, and a
 * daily report mode.
 */
using OMS.ViewModels.Reports.DailyTransactionReport;

namespace OMS.Models.Shared.Filter.Reports.Transaction;

public class DailyTransactionFilter : SalesTransactionsFilter
{
    public IList<KeyValuePair<long, DateTime>> DateIds { get; set; }
    public IList<KeyValuePair<long, DateTime>> CustomerDateIds { get; set; }
    public DailyTransactionReportMode DaillyReportMode { get; set; }
}
