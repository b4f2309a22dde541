/*
 * Report filter for item sale history: text and id criteria, an optional shipping status, key
 * pairs, four id lists for item class, brand, category and department, and switches for quantity,
 * cost and returns.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.Item
{
    public class ItemSoldHistoryFilter : BaseReportFilter
    {
        public string UPC { get; set; }

        public long? ItemId { get; set; }

        public string Description { get; set; }

        public long? CustomerId { get; set; }

        public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }

        /// <summary>
        /// A list, not a dictionary, so the same key may appear more than once and any value side
        /// may be null.
        /// </summary>
        public IList<KeyValuePair<long, long?>> ItemWarehousePairs { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        /// <summary>
        /// Each IncludeAll flag is a separate bool beside its id list, and all of them default to
        /// false.
        /// </summary>
        public bool IncludeAllItemClasses { get; set; }

        public bool IncludeAllBrands { get; set; }

        public bool IncludeAllCategories { get; set; }

        public bool OnlyItemsWithNotZeroQty { get; set; }

        public bool ShowCost { get; set; }
        public bool ShowOnlyReturns { get; set; }
    }
}
