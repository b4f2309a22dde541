/*
 * Lists the sources a new receipt can be started from. Purchase orders, receipts, transfer orders,
 * pallets and vendor credits are given as id lists, and a production-line schedule or work order
 * as a single id. The receipt type, vendor, drop-ship mode and save-on-init flag come alongside,
 * and every list is null unless set.
 */
using OMS.Models.Shared.Enums.ItemReceipt;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class InitNewReceiptParamContract
    {
        public IList<long> PurchaseOrderIds { get; set; }
        public IList<long> ItemReceiptIds { get; set; }
        public IList<long> TransferOrders { get; set; }
        public IList<long> PalletIds { get; set; }
        public IList<long> VendorCredits { get; set; }
        public long? ProductionLineSchedulingId { get; set; }
        public long? WorkOrderTicketId { get; set; }
        public bool NeedToSaveOnInit { get; set; }
        public ItemReceiptType ItemReceiptType { get; set; }
        public long? VendorId { get; set; }
        public bool IsDropShipMode { get; set; }
    }
}
