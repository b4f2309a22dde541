/*
 * Two forms of one location entry of a receipt line. ItemReceiptItemLocationInfo is deserialized
 * with plain ids, and ItemReceiptItemLocationInfoModel holds the resolved sale order while keeping
 * the location id out of JSON.
 */
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.InventoryLocation;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptItemLocationInfo
    {
        public long? InventoryLocationId { get; set; }
        public long? SaleOrderId { get; set; }
        public decimal? Qty { get; set; }
    }
    public class ItemReceiptItemLocationInfoModel
    {
        public SaleOrderCustomerShortDto SaleOrder { get; set; }
        [JsonIgnore]
        public long? InventoryLocationId { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }
        public decimal? Qty { get; set; }
        public decimal? SaleOrderQty { get; set; }
    }
}
