/*
 * Request to mark an order as needing attention. It names the order by UIdTypeModel and the reason
 * by AttentionId, and adds a free-text description.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public class MarkAttentionNeededByUidContract
    {
        public UIdTypeModel Order { get; set; }
        public long AttentionId { get; set; }
        public string Description { get; set; }
    }
}
