/*
 * Exposes, read-only, whether a line item needs attention, its entity id, and the reason and item
 * names.
 */
namespace OMS.Domain.Models.DocumentTags
{
    public interface IAttentionLineItemSource
    {
        bool HasAttention { get; }

        long? LineEntityId { get; }

        string AttentionReasonName { get; }

        string AttentionReasonDescription { get; }

        string AttentionItemName { get; }
    }
}
