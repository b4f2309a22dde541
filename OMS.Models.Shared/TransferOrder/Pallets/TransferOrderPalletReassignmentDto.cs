using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using System.Collections.Generic;

namespace OMS.Models.Shared.TransferOrder.Pallets
{
    /// <summary>
    /// Dto witch contains information about location and qty for pallet.
    /// Used on the client side to build the dialog pallet reassignment when transfer order is used
    /// </summary>
    public class TransferOrderPalletReassignmentDto
    {
        /// <summary>
        /// Pallet identifier
        /// </summary>
        public long? PalletId { get; set; }

        /// <summary>
        /// Ordered item qty. Given by order
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Location info for the Pallet
        /// </summary>
        public IList<PalletAddressInfoDto> PalletAddressInfo { get; set; }
    }
}
