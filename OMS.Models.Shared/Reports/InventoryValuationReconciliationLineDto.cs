/*
 * Per-item reconciliation line with on-hand and Qb amounts and a third Amount, grouped by an int
 * BucketType.
 */
namespace OMS.Models.Shared.Reports
{
    public class InventoryValuationReconciliationLineDto
    {
        public long ItemId { get; set; }

        public string Name { get; set; } = null!;

        public int BucketType { get; set; }

        public decimal OnHandAmount { get; set; }

        public decimal QbAmount { get; set; }

        public decimal Amount { get; set; }
    }
}
