/*
 * Narrows the purchase order items report to one item, one purchase order, or both.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class PurchaseOrderItemsReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        public long? PurchaseOrderId { get; set; }
    }
}
