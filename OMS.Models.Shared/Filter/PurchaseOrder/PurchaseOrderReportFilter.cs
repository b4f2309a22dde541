/*
 * Wraps PurchaseOrderFilter in ReportFilter and adds only the ShowItems switch.
 */
using OMS.Models.Shared.Item.Filters;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class PurchaseOrderReportFilter : ReportFilter<PurchaseOrderFilter>
    {
        public bool ShowItems { get; set; }
    }
}
