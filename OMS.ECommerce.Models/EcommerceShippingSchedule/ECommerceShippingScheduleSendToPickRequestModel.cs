/*
 * Batches send-to-pick requests with the pick order grouping, a flag to skip pick order creation,
 * and how tracking numbers are sent.
 */
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceShippingScheduleSendToPickRequestModel
{
    public IList<ECommerceShippingScheduleSendToPickItemRequestModel> Requests { get; set; }

    public bool DoNotCreatePickOrder { get; set; }

    public SendToPickOrderCreationType Grouping { get; set; }

    public SendTrackingNumberMode SendTrackingNumberMode { get; set; }
}
