namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// The kind of order the point of sale is taking.
    /// </summary>
    public enum PointOfSaleOrderType
    {
        Order = 0,
    }
}
