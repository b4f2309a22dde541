/*
 * Carries a sale order id, an optional customer id, update and split permissions, and the door
 * measurement items. The sale order id and the split flag are fixed at construction, while the
 * other values can be reassigned.
 */
using OMS.Domain.Models.Measurements;

namespace OMS.Measurements.Models.Navigation;

public class DoorMeasurementItemsNavigationModel(long saleOrderId, long? customerId, bool canUpdate, bool canSplit)
{
    public long? CustomerId { get; set; } = customerId;

    public long SaleOrderId { get; } = saleOrderId;

    public bool CanUpdate { get; set; } = canUpdate;
    
    public bool CanSplit { get; } = canSplit;

    public IList<DoorMeasurementItemModel> DoorMeasurementItems { get; set; }
}
