/*
 * Holds a count for one optional rule id, which may be null.
 */
namespace OMS.Models.Shared.InventoryCount.Attention;

public class InventoryCountAttentionRuleCountDto
{
    public Guid? RuleId { get; set; }

    public int Count { get; set; }
}
