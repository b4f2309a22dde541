/*
 * Holds criteria for listing inventory count requests: item, warehouse and location ids, pick
 * order number, change-quantity and date ranges, a never-adjusted flag, a status and an optional
 * list of request ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item.InventoryCountRequest
{
    public class InventoryCountRequestFilter : BaseFilter
    {
        public long? ItemId { get; set; }
        public long? WarehouseId { get; set; }
        public long? DefaultLocationId { get; set; }
        public long? LocationId { get; set; }
        public string? PickOrderNumber { get; set; }
        public decimal? ChangeQtyFrom { get; set; }
        public decimal? ChangeQtyTo { get; set; }
        public DateTime? LastPickDateFrom { get; set; }
        public DateTime? LastPickDateTo { get; set; }
        public DateTime? LastAdjustedDateFrom { get; set; }
        public DateTime? LastAdjustedDateTo { get; set; }
        /// <summary>
        /// IsNeverAdjusted and Status are non-nullable, so they always carry a value: false and the
        /// enum's zero value when unset.
        /// </summary>
        public bool IsNeverAdjusted { get; set; }
        public InventoryCountRequestStatus Status { get; set; }

        public IList<long>? RequestIds { get; set; }
    }
}
