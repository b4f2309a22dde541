using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.Dashboard;

/// <summary>
/// Number of shipment packages in one delivery status.
/// </summary>
public class DeliveryStatusDashboardModel
{
    public ShipOrderItemPackageDeliveryStatus DeliveryStatus { get; set; }
    public int Count { get; set; }
    /// <summary>
    /// The status's display text, filled in by the client after loading.
    /// </summary>
    public string DescriptionTitle { get; set; }
}
