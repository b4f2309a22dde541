/*
 * Production request criteria by customer, item, item description, customer PO, warehouse, order
 * number and ids. Status is a plain nullable int rather than an enum.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class ProductionRequestListFilter : BaseFilter
    {
        public long? CustomerId { get; set; }
        public long? ItemId { get; set; }
        public string ItemDescription { get; set; }
        public string CustomerPO { get; set; }
        public long? WarehouseId { get; set; }
        public int? Status { get; set; }
        public string OrderNumber { get; set; }
        public IList<long> Ids { get; set; }
        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
