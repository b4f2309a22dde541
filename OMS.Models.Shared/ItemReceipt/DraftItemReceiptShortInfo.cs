/*
 * Pairs a purchase order id with a nullable receipt id and a drop-ship flag.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class DraftItemReceiptShortInfo
    {
        public long? ItemReceiptId { get; set; }

        public long PurchaseOrderId { get; set; }

        public bool IsDropShipMode { get; set; }
    }
}
