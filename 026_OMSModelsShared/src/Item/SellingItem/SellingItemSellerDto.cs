namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// A customer an item is sold to (read by the point-of-sale special orders, not declared in
    /// the first commit).
    /// </summary>
    public class SellingItemSellerDto
    {
        public long? CustomerId { get; set; }
    }
}
