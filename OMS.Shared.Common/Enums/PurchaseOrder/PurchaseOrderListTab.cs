/*
 * Names the purchase order list tabs; the first five are implicitly 0 to 4, and the rest continue
 * explicitly from 5.
 */
namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    public enum PurchaseOrderListTab
    {
        PurchaseOrderRequests,
        Drafts,
        Open,
        DropShip,
        Closed,

        AllPurchaseOrders = 5,
        Received = 6,
        PartiallyReceived = 7,
        Completed = 8,
    }
}
