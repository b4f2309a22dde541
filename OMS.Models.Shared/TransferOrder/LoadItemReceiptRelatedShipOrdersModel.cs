using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Load Item receipt Related Ship Orders Model
    /// </summary>
    public class LoadItemReceiptRelatedShipOrdersModel
    {
        /// <summary>
        /// List of Purchase Order Items for the related Orders
        /// </summary>
        public IList<long> PurchaseOrderItemIds { get; set; }

        /// <summary>
        /// List of Transfer Order Items for the related Orders
        /// </summary>
        public IList<long> TransferOrderItemIds { get; set; }
    }
}
