/*
 * Groups reservation rows for the items of one transfer order, with an optional pick order id to
 * relink and an AutoShipOrders flag.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder.ReserveInfo
{
    public class ReserveTransferOrderModel
    {
        public ReserveTransferOrderModel()
        {
            // Items starts as an empty list, so rows can be added without a null check.
            Items = new List<ReserveTransferOrderItemModel>();
        }

        /// <summary>
        /// Transfer order identifier.
        /// </summary>
        public long TransferOrderId { get; set; }

        /// <summary>
        /// Update related Pick Order identifier.
        /// </summary>
        public long? PickOrderIdToRelink { get; set; }

        public IList<ReserveTransferOrderItemModel> Items { get; set; }

        public bool AutoShipOrders { get; set; }
    }
}
