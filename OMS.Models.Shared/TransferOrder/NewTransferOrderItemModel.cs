using OMS.Models.Shared.Item.SellingItem;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// New transfer order item model.
    /// </summary>
    public class NewTransferOrderItemModel
    {
        /// <summary>
        /// Item.
        /// </summary>
        public SellingItemModel Item { get; set; }

        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Qty.
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// Rate.
        /// </summary>
        public decimal? Rate { get; set; }

        /// <summary>
        /// Cost.
        /// </summary>
        public decimal? Cost { get; set; }

        /// <summary>
        /// Tags.
        /// </summary>
        public IList<string> Tags { get; set; }

        /// <summary>
        /// The status of the line and the quantity it had before.
        /// </summary>
        public OMS.Shared.Common.Enums.TransferOrder.TransferOrderItemStatus Status { get; set; }

        public decimal OrigQty { get; set; }
    }
}
