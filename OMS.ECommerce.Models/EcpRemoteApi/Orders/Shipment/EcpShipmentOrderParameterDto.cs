/*
 * Holds one order inside a shipment: its weight and unit code, its carrier code, and the packages
 * and pallets that carry it.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    public class EcpShipmentOrderParameterDto
    {
        public long OrderId { get; set; }
        public decimal Weight { get; set; }
        public int WeightMeasurementCode { get; set; }
        public string ScacCode { get; set; }
        /// <summary>
        /// Packages is declared non-nullable and Pallets is marked nullable, yet neither is
        /// initialized, so both start as null.
        /// </summary>
        public List<EcpShipmentPackageParameterDto> Packages { get; set; }
        public List<EcpPalletParameterDto>? Pallets { get; set; }
    }
}
