/*
 * Per-item counts for an assembly order: requested, allocated and item quantity, keyed by ItemId.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderItemRequestedInfo : BaseDto
    {
        public decimal RequestedCount { get; set; }

        public decimal ItemQty { get; set; }

        public long ItemId { get; set; }

        public decimal AllocatedCount { get; set; }
    }
}
