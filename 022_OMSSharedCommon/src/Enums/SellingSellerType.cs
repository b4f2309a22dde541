namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The kind of document an item is sold through, whose sellers are looked up (read by the point-of-sale screen, not declared in the first commit).
    /// </summary>
    public enum SellingSellerType
    {
        SaleOrder = 0,
    }
}
