/*
 * Holds one package in a shipped order: its number, tracking number, dimensions, weight, lading
 * quantity, optional SSCC and cost, and the items packed in it.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public class EcpShipmentPackageParameterDto
    {
        public string PackageNumber { get; set; }
        public string TrackingNumber { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// LadingQty is a decimal and is stored apart from the item quantities, so it is not summed
        /// from Items.
        /// </summary>
        public decimal LadingQty { get; set; }
        /// <summary>
        /// SsccCode and ShippingCost are optional for each package and are not derived from the
        /// shipment-level values.
        /// </summary>
        public string? SsccCode { get; set; }
        public decimal? ShippingCost { get; set; }
        public List<EcpShipmentPackageItemParameterDto> Items { get; set; }
    }
}
