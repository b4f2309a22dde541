/*
 * Collects the outcome of each order in a bulk run and derives per-outcome totals from that list.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder
{
    public class BulkProcessResult
    {
        public IList<BulkProcessOrderResult> Orders { get; set; } = new List<BulkProcessOrderResult>();
        /// <summary>
        /// Each count rescans Orders on every access. With outcomes Processed, Skipped, Processed,
        /// ProcessedCount is 2 and SkippedCount is 1, so AnyProcessed is true.
        /// </summary>
        public int ProcessedCount => Orders.Count(x => x.Outcome == BulkProcessOutcome.Processed);
        public int SkippedCount => Orders.Count(x => x.Outcome == BulkProcessOutcome.Skipped);
        public int FailedCount => Orders.Count(x => x.Outcome == BulkProcessOutcome.Failed);
        public bool AnyProcessed => ProcessedCount > 0;
    }
    
    public class BulkProcessOrderResult
    {
        public long SaleOrderId { get; set; }
        public string SaleOrderNumber { get; set; }
        public BulkProcessOutcome Outcome { get; set; }
        public string Reason { get; set; }
    }
}
