using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Receive transfer order item dto.
    /// </summary>
    public class ReceiveTransferOrderItemDto : IdModel
    {
        /// <summary>
        /// Ordered quantity.
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Inventory Location
        /// </summary>
        public InventoryLocationDto InventoryLocation { get; set; }
    }
}
