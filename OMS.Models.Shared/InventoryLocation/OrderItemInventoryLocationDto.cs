using OMS.Models.Shared.Base;
using Newtonsoft.Json;

namespace OMS.Models.Shared.InventoryLocation
{
    /// <summary>
    /// Quantity of an order line taken from one location.
    /// </summary>
    public class OrderItemInventoryLocationDto : NameDto
    {
        public bool IsPrimary { get; set; } //Indicates that cost and price by location should be considered
        public decimal Qty { get; set; }

        /// <summary>
        /// Not serialized; the owning line is known from context.
        /// </summary>
        [JsonIgnore]
        public long OrderItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Not serialized.
        /// </summary>
        [JsonIgnore]
        public decimal? PickedQty { get; set; }
    }
}
