namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The kind of document an item is sold through, whose sellers are looked up.
    /// </summary>
    public enum SellingSellerType
    {
        SaleOrder = 0,
    }
}
