namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Whether a sale order is picked up or delivered (read by the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public enum DeliveryType
    {
        Pickup = 0,
    }
}
