/*
 * Describes a tracking number ready to send, with channel, carrier, service, order ids, SO number,
 * date, ship order id and freight amount.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ReadyForSentToJoltTrackingNumberDto : BaseDto
{
    public BusinessObjectType BusinessObjectType { get; set; }

    public string ChannelName { get; set; }

    public string TrackingNumber { get; set; }

    public string CarrierName { get; set; }

    public string CarrierCode { get; set; }

    public CarrierType CarrierType { get; set; }

    /// <summary>
    /// A numeric id, while JoltOrderId below is held as a string.
    /// </summary>
    public long? ChannelJoltOrderId { get; set; }

    public string JoltOrderId { get; set; }

    public long? EcpOrderId { get; set; }

    public string ServiceName { get; set; }

    public DateTime Date { get; set; }

    public string SONumber { get; set; }

    /// <summary>
    /// Marks whether the record refers to a package.
    /// </summary>
    public bool IsPackage { get; set; }

    public long? ShipOrderId { get; set; }

    public decimal? FreightAmount { get; set; }
}
