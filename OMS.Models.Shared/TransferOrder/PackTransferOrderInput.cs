using OMS.Models.Shared.ShipOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// What packing a transfer order sends: the order, its ship sorting, the pack action it was
    /// started under, the partner's sale order it stands for and the ship orders with the lines
    /// packed and the pallet build lines they are packed on.
    /// </summary>
    public class PackTransferOrderInput
    {
        public long Id { get; set; }

        public long? ShipSortingId { get; set; }

        public long? StartPackLogId { get; set; }

        public long? RelatedSalesOrderId { get; set; }

        public List<ShipOrderDto> ShipOrders { get; set; }
    }

    /// <summary>
    /// The answer to starting the pack action of a transfer order: the action log it is kept under.
    /// </summary>
    public class TransferOrderStartPackActionResult
    {
        public long? ActionLogId { get; set; }
    }
}
