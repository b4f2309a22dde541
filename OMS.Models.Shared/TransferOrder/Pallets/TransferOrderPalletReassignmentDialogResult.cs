using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.TransferOrder.Pallets
{
    /// <summary>
    /// Returned from dialog window of pallet reassignment.
    /// </summary>
    public class TransferOrderPalletReassignmentDialogResult
    {
        /// <summary>
        /// Items starts empty; Skip set to true means the items should be ignored and no server
        /// call made.
        /// </summary>
        public TransferOrderPalletReassignmentDialogResult()
        {
            Items = new List<TransferOrderItemPalletReassignmentDto>();
        }

        /// <summary>
        /// Indicates that workflow was interrupted and no server call should be performed.
        /// </summary>
        public bool Skip { get; set; }

        /// <summary>
        /// Collection of individual items upon which need to reassign the pallets with new location
        /// </summary>
        public IList<TransferOrderItemPalletReassignmentDto> Items { get; set; }
    }
}
