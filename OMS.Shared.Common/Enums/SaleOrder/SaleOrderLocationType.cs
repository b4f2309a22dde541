namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// Where a sale order was taken.
    /// </summary>
    public enum SaleOrderLocationType
    {
        POS = 0,
    }
}
