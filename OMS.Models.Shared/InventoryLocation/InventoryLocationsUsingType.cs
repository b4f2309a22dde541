/*
 * Enumerates the operations an inventory location can be used for, with None as zero, which is the
 * default for an unset value.
 */
namespace OMS.Models.Shared.InventoryLocation
{
    public enum InventoryLocationsUsingType
    {
        None = 0,
        Pick = 1,
        Receive = 2,
        Movement = 3,
        CustomerReturn = 4,
        Adjustment = 5,
        PurchasePrimary = 6,
        ScanLogHistory = 7,
        UseInOrders = 8,
        ItemReceipt = 9,
        SalesOrder = 10,
    }
}
