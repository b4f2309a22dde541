using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder.ReserveInfo
{
    /// <summary>
    /// Request to load transfer order items for reservation; both id lists may be used to select
    /// rows.
    /// </summary>
    public class LoadTransferOrderItemsInfoForReserveModel
    {
        /// <summary>
        /// Need show reserved by that Order qty or no
        /// True when need see reserved by current order
        /// </summary>
        public bool ShowReserved { get; set; }

        /// <summary>
        /// List of receive items Ids
        /// </summary>
        public IList<long> OrderItemIds { get; set; }

        /// <summary>
        /// List of receive Ids
        /// </summary>
        public IList<long> OrderIds { get; set; }

        /// <summary>
        /// Pick order id to add to request
        /// </summary>
        public long? PickOrderId { get; set; }
    }
}
