/*
 * Holds five count totals: open purchase orders, container load orders, transfer orders, receives
 * and returns.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptCounters
    {
        public long OpenPOCount { get; set; }

        public long ContainerLoadOrderCount { get; set; }

        public long TransferOrdersCount { get; set; }

        public long ReceiveCount { get; set; }

        public long ReturnCount { get; set; }
    }
}
