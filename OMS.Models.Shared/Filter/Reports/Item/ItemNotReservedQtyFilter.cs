/*
 * Report filter adding UPC, item, description, customer and key-pair criteria to BaseReportFilter;
 * each property is a nullable or reference value that is null until set.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.Filter.Reports.Item
{
    public class ItemNotReservedQtyFilter : BaseReportFilter
    {
        public string UPC { get; set; }

        public long? ItemId { get; set; }

        public string Description { get; set; }

        public long? CustomerId { get; set; }

        public IList<KeyValuePair<long, long?>> ItemWarehousePairs { get; set; }
    }
}
