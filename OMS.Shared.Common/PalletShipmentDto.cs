namespace OMS.Shared.Common
{
    /// <summary>
    /// Used for the inputs where only PalletId information is needed.
    /// </summary>
    public class PalletShipmentDto
    {
        /// <summary>
        /// Pallet Id
        /// </summary>
        public long PalletId { get; set; }
        /// <summary>
        /// The qty shipped for the specific pallet
        /// </summary>
        public decimal ShipQty { get; set; }
    }
}
