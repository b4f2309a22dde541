namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// How a sale order reaches the customer (read by the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public enum DeliveryMethod
    {
        WillCall = 0,
    }
}
