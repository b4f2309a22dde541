/*
 * Carries the settings for the inventory valuation report. These are an item, lists of item
 * classes, brands, departments and categories, and customer, sales rep and customer type choices.
 * There are also switches for zero quantities, in-review documents, cost, inactive items, QB
 * reconciliation and in-transit invoiced stock.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class InventoryValuationReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        public bool OnlyItemsWithNotZeroQty { get; set; }

        public bool ExcludeInReview { get; set; }

        public bool ShowCost { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public long? CustomerId { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> CustomerTypesIds { get; set; }

        public bool IncludeInactiveItems { get; set; }

        public bool ShowQbReconciliation { get; set; }

        public bool IncludeInTransitInvoiced { get; set; }
    }
}
