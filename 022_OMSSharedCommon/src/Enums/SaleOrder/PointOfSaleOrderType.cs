namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The kind of order the point of sale is taking (read by the point-of-sale screen, not
    /// declared in the first commit).
    /// </summary>
    public enum PointOfSaleOrderType
    {
        Order = 0,
    }
}
