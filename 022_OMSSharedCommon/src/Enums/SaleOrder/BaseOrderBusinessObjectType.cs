namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The object an order activity is logged for (read by the point-of-sale screen, not declared
    /// in the first commit).
    /// </summary>
    public enum BaseOrderBusinessObjectType
    {
        SaleOrderCart = 0,
    }
}
