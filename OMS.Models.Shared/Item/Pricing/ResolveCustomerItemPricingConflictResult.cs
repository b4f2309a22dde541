/*
 * Reports the outcome of settling a customer's item pricing: the linked item kept, its effective
 * price, whether it was inherited, and a message.
 */
namespace OMS.Models.Shared.Item.Pricing;

public class ResolveCustomerItemPricingConflictResult
{
    public bool Resolved { get; set; }
    public long? CustomerLinkedItemId { get; set; }
    public decimal? EffectiveSellingPrice { get; set; }
    public bool InheritedFromParent { get; set; }
    public bool AlreadyResolved { get; set; }
    public string? Message { get; set; }
}
