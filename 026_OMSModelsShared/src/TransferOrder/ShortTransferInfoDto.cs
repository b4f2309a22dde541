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
    }
}
