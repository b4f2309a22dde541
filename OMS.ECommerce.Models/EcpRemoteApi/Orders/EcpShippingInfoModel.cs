/*
 * Sends shipment packing details for an order in a channel, with a flag marking it fully packed.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpShippingInfoModel : BaseDto
{
    public long? ChannelId { get; set; }

    public bool FullyPacked { get; set; }

    public EcpShippingPackingModel[]? Shippments { get; set; }
}
