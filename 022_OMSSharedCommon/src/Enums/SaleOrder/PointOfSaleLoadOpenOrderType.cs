namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// No explicit values, so each entry's number is its list position. Reordering changes the
    /// stored numbers.
    /// </summary>
    public enum PointOfSaleLoadOpenOrderType
    {
        SaleOrders,
        PickupSaleOrders,
        DeliverySaleOrders,
        TransfersToShip,
        IncomingTransfers,

        // Read by the code, not declared in the first commit: values continue after the highest.
        All = 5,
        Delivery = 6,
        Pickup = 7,
    }
}
