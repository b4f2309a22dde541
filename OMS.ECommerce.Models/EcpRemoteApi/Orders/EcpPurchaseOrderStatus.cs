/*
 * Purchase order steps 0 to 3: received, confirmed, shipped, invoiced.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public enum EcpPurchaseOrderStatus
    {
        Received = 0,
        Confirmed = 1,
        Shipped = 2,
        Invoiced = 3
    }
}
