using OMS.Models.Shared.InventoryLocation;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Receive transfer order dto.
    /// </summary>
    public class ReceiveTransferOrderDto
    {
        /// <summary>
        /// Parent transfer order id.
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// Indicates whether transfer order will be moved to 'draft' or 'received' status 
        /// after operation executed.
        /// </summary>
        public bool IsDraft { get; set; }

        /// <summary>
        /// Income transfer order items.
        /// </summary>
        public IList<ReceiveTransferOrderItemDto> OrderItems { get; set; }
            = new List<ReceiveTransferOrderItemDto>();
    }
}
