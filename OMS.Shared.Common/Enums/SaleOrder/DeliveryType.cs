namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Whether a sale order is picked up or delivered.
    /// </summary>
    public enum DeliveryType
    {
        Pickup = 0,
    }
}
