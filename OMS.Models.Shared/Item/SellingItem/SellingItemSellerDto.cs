namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// A customer an item is sold to.
    /// </summary>
    public class SellingItemSellerDto
    {
        public long? CustomerId { get; set; }
    }
}
