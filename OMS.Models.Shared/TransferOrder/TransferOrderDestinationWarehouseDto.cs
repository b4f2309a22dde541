using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Destination Warehouse for TransferOrder dto
    /// </summary>
    public class TransferOrderDestinationWarehouseDto : BaseDto
    {
        /// <summary>
        /// Destination Warehouse identifier
        /// </summary>
        public long? WarehouseToId { get; set; }
    }
}
