/*
 * Pairs one ship order's id, number and barcode with a transfer order's id and number and its from
 * and to warehouse ids, all of them nullable.
 */
namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Mapping Ship Order with Transfer Order
    /// </summary>
    public class ShipOrderTransferOrderDto
    {
        public long? ShipOrderId { get; set; }

        public string ShipOrderNumber { get; set; }

        public string ShipOrderBarcode { get; set; }

        public long? TransferOrderId { get; set; }

        public string TransferOrderNumber { get; set; }

        public long? WarehouseFromId { get; set; }

        public long? WarehouseToId { get; set; }
    }
}
