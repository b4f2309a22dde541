namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// This is not a Flags enum. SaleAndShipOrders is its own value 3, not OnlySaleOrder |
    /// OnlyShipOrder.
    /// </summary>
    public enum HoldedOrderAdminOverrideType
    {
        None,
        OnlySaleOrder,
        OnlyShipOrder,
        SaleAndShipOrders
    }
}
