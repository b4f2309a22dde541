namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// How a sale order reaches the customer.
    /// </summary>
    public enum DeliveryMethod
    {
        WillCall = 0,
    }
}
