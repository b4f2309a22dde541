using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    /// <summary>
    /// A lot of an item assigned to a warehouse bin, with the quantity put there.
    /// </summary>
    public class BaseItemLotWarehouseBinAssignModel : IdModel
    {
        public long? ItemId { get; set; }
        public long? ItemLotId { get; set; }
        public long? WarehouseBinId { get; set; }
        public long? PurchaseOrderItemId { get; set; }
        public decimal Qty { get; set; }
    }
}
