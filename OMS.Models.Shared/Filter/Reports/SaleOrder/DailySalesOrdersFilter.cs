/*
 * Daily sale order report filter by customer types, sales reps and alternate sales reps, a list of
 * order statuses, and switches for excluded items, view-all, in-review and proforma orders.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.SaleOrder
{
    public class DailySalesOrdersFilter : BaseReportFilter
    {
        public IList<long> CustomerTypeIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public IList<SaleOrderStatus> Statuses { get; set; }
        public bool HideExcludeItems { get; set; }
        public bool ViewAll { get; set; }
        public bool ExcludeInReview { get; set; }
        public bool IncludeProforma { get; set; }
    }
}
