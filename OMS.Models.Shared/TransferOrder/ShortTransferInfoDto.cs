using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Short summary of a transfer with its warehouse names.
    /// </summary>
    public class ShortTransferInfoDto : NameDto
    {
        public string FromWarehouseName { get; set; }

        public string ToWarehouseName { get; set; }
        
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// The transfer's status.
        /// </summary>
        public OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus Type { get; set; }

        /// <summary>
        /// The warehouse the transfer goes into (its destination).
        /// </summary>
        public string WarehouseInName => ToWarehouseName;

        /// <summary>
        /// The warehouse the transfer goes out of (its source).
        /// </summary>
        public string WarehouseOutName => FromWarehouseName;
    }
}
