namespace OMS.Models.Shared.TransferOrder
{
    /// <summary>
    /// Data Transfer Object to init new transfer order
    /// </summary>
    public class InitTransferOrderDto
    {
        /// <summary>
        /// Item identifier
        /// </summary>
        public long? ItemId { get; set; }

        /// <summary>
        /// Quantity to add
        /// </summary>
        public decimal? Qty { get; set; }
    }
}
