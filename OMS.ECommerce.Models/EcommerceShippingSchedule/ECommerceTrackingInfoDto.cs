/*
 * Lists a ship order's packages together with its carrier type, id and number, for tracking.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceTrackingInfoDto
{
    public IList<ECommerceSendToPickPackageDto> Packages { get; set; }

    public CarrierType CarrierType { get; set; }

    public long? ShipOrderId { get; set; }

    public string ShipOrderNumber { get; set; }
}
