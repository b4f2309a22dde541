/*
 * Pairs an id with two counts: direct item receipts and SLTCount.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptItemCountersDto
    {
        public long Id { get; set; }

        public long DirectlyItemReceiptCount { get; set; }

        public long SLTCount { get; set; }
    }
}
