namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The screen an order's cart belongs to.
    /// </summary>
    public enum SaleOrderCartType
    {
        PointOfSale = 0,
    }
}
