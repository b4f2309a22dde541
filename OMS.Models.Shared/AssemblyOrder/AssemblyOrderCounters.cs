/*
 * Per-status counts of assembly orders, with a derived total.
 */
namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderCounters
    {
        public int QuoteCount { get; set; }

        public int PendingPOCount { get; set; }

        public int InProcessCount { get; set; }

        public int ReadyToProductionCount { get; set; }

        public int InProductionCount { get; set; }

        public int PartialReceivedCount { get; set; }

        public int ReceivedCount { get; set; }

        public int ClosedCount { get; set; }

        /// <summary>
        /// Sums five counters only and leaves out the quote, partial received and closed counts.
        /// For example, 2+3+1+4+5 gives 15, whatever those three hold.
        /// </summary>
        public int AllCount => PendingPOCount + InProcessCount + ReadyToProductionCount + InProductionCount + ReceivedCount;
    }
}
