using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.Dashboard;

/// <summary>
/// Number of shipment packages in one delivery status.
/// </summary>
public class DeliveryStatusDashboardModel
{
    public ShipOrderItemPackageDeliveryStatus DeliveryStatus { get; set; }
    public int Count { get; set; }
}
