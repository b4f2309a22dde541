namespace OMS.Shared.Common.Enums.Item
{
    /// <summary>
    /// The kind of goods a point-of-sale item is, for the shipping rules that depend on it.
    /// </summary>
    public enum PointOfSaleItemType
    {
        None = 0,
        Water = 1,
        Food = 2,
        Electronic = 3,
    }
}
