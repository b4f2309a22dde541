/*
 * Ship order counts per status.
 */
namespace OMS.Models.Shared.ShipOrder
{
    public class ShipOrderCounters
    {
        /// <summary>
        /// Sums the backorder, not scheduled, scheduled and shipped counts only, leaving out credit
        /// hold and closed; 1, 2, 3 and 4 give 10.
        /// </summary>
        public long AllCount => BackorderCount + NotScheduledCount + ScheduledCount + ShippedCount;
        public long BackorderCount { get; set; }
        public long CreditHoldCount { get; set; }
        public long NotScheduledCount { get; set; }
        public long ScheduledCount { get; set; }
        public long ShippedCount { get; set; }
        public long ClosedCount { get; set; }
    }
}
