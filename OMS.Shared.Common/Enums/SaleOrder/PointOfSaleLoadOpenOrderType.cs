/*
 * Names which open orders or transfers a point of sale loads, implicitly numbered 0 to 4.
 */
namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum PointOfSaleLoadOpenOrderType
    {
        SaleOrders,
        PickupSaleOrders,
        DeliverySaleOrders,
        TransfersToShip,
        IncomingTransfers,

    }
}
