/*
 * Asks to settle an item's pricing for a customer, by keeping one linked item or inheriting from
 * the parent.
 */
namespace OMS.Models.Shared.Item.Pricing;

public class ResolveCustomerItemPricingConflictModel
{
    public long CustomerId { get; set; }
    public long ItemId { get; set; }
    public long? KeepCustomerLinkedItemId { get; set; }
    public bool InheritFromParent { get; set; }
}
