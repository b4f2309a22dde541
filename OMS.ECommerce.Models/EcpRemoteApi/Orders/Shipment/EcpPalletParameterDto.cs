namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Shipment
{
    /// <summary>
    /// Optional pallet of a shipment notice (EcpShipmentOrderParameterDto.Pallets). Its
    /// caller only carries it and reads no member of it.
    /// </summary>
    public class EcpPalletParameterDto
    {
    }
}
