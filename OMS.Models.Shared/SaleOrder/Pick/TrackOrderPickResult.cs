namespace OMS.Models.Shared
{
    /// <summary>
    /// What the server answers when it creates the pick order of a sale order's lines.
    /// </summary>
    public class TrackOrderPickResult
    {
        /// <summary>
        /// The barcode data of the pick order; null when the server made none.
        /// </summary>
        public string BarcodeInformation { get; set; }

        public string EmailTrackerUID { get; set; }

        public string SaleOrderStatusTypeName { get; set; }
    }
}
