namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The object an order activity is logged for.
    /// </summary>
    public enum BaseOrderBusinessObjectType
    {
        SaleOrderCart = 0,
    }
}
