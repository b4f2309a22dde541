/*
 * Names one pick order item and its new inventory location id, which may be null.
 */
namespace OMS.Models.Shared.PickOrder;

public class ChangePickOrderItemLocationModel
{
    public long PickOrderItemId { get; set; }

    public long? NewInventoryLocationId { get; set; }
}
