using OMS.Models.Shared.TransferOrder.ReserveInfo;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder.Pallets
{
    /// <summary>
    /// Item grouped by qty to reassign for the Transfer Order Item
    /// </summary>
    public class TransferOrderItemPalletReassignmentDto
    {
        /// <summary>
        /// Transfer Order Item Unique Identifier
        /// </summary>
        public Guid TransferOrderItemUniqueIdentifier { get; set; }

        /// <summary>
        /// Quantity taken off the item, to be spread over the pallet rows.
        /// </summary>
        public decimal DecreasedQty { get; set; }

        /// <summary>
        /// List of all pallets associated with this item
        /// </summary>
        public IList<TransferOrderPalletReassignmentDto> Rows { get; set; }
    }
}
