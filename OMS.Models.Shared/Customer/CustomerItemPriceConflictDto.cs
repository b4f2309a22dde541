/*
 * Sets a parent customer's and a child customer's pricing for one item side by side: price level
 * type, selling price, discount and final price for each. The child customer and the item are
 * identified by id and name. Price level types are stored as plain ints.
 */
namespace OMS.Models.Shared.Customer
{
    public class CustomerItemPriceConflictDto
    {
        public long ChildCustomerId { get; set; }
        public string ChildCustomerName { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public int ParentPriceLevelType { get; set; }
        public int ChildPriceLevelType { get; set; }
        public decimal? ParentSellingPrice { get; set; }
        public decimal? ChildSellingPrice { get; set; }
        public decimal? ParentDiscount { get; set; }
        public decimal? ChildDiscount { get; set; }
        public decimal? ParentFinalPrice { get; set; }
        public decimal? ChildFinalPrice { get; set; }
    }
}
