/*
 * Draft and open sale order report filter by sales reps and alternate sales reps, with separate
 * switches for drafts, open orders, proforma and in-review invoices and excluded items.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.SaleOrder
{
    public class DraftOpenSOReportFilter : BaseReportFilter
    {
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public bool IncludeDraft { get; set; }
        public bool IncludeOpen { get; set; }
        public bool ExcludeProformaInvoices { get; set; }
        public bool ExcludeInReviewInvoices { get; set; }
        public bool HideExcludeItems { get; set; }
    }
}
