namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Where a sale order was taken (read by the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public enum SaleOrderLocationType
    {
        POS = 0,
    }
}
