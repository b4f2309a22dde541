/*
 * Holds one order line as OrderLineComparer sees it: LineId, or else ClientLineId, is its key, and
 * ItemId and SubstitutedFromLineId drive substitution detection.
 */
using System;

namespace OMS.Shared.Common.Comparer.OrderLines
{
    public class OrderLineSnapshotDto
    {
        public long? LineId { get; set; }
        public Guid? ClientLineId { get; set; }
        public long? ItemId { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public decimal Qty { get; set; }
        public int Index { get; set; }
        public long? SubstitutedFromLineId { get; set; }
    }
}
