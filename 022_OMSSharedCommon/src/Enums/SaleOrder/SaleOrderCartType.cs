namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The screen an order's cart belongs to (read by the point-of-sale screen, not declared in
    /// the first commit).
    /// </summary>
    public enum SaleOrderCartType
    {
        PointOfSale = 0,
    }
}
