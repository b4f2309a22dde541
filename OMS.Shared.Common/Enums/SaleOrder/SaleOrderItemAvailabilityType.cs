/*
 * Availability states of a sale order item, explicitly numbered 0 to 10 with no attributes, so
 * nothing here supplies display text.
 */
namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum SaleOrderItemAvailabilityType
    {
        None = 0,
        NoInventory = 1,
        PartiallyShipped = 2,
        PoCreated = 3,
        Transfer = 4,
        PoRequestCreated = 5,
        RequestToCreatePo = 6,
        Shipped = 7,
        PartiallyInStock = 8,
        PartOfGoodPendingPO = 9,
        AllocatedAndPOInProgress = 10
    }
}
