using System.Collections.Generic;
using OMS.Domain.Models.ItemReceipt;

namespace OMS.ViewModels.ItemReceipt.OpenPoList
{
    /// <summary>
    /// What the open purchase order list hands the item receipt it opens: the start-up options of
    /// the receipt (it reads them as its ItemReceiptParamModel) and where it was opened from.
    /// </summary>
    public class ItemReceiptNavigationData : ItemReceiptParamModel
    {
        /// <summary>
        /// The purchase orders to receive (PurchaseOrderIds).
        /// </summary>
        public IList<long> PurchaseOrdersId
        {
            get => PurchaseOrderIds;
            set => PurchaseOrderIds = value;
        }

        /// <summary>
        /// The screen the receipt was opened from.
        /// </summary>
        public string OpenedBy { get; set; }

        /// <summary>
        /// Receiving for a drop ship (IsDropShipMode).
        /// </summary>
        public bool DropShipMode
        {
            get => IsDropShipMode;
            set => IsDropShipMode = value;
        }

        /// <summary>
        /// The draft receipt that already exists for the first purchase order, if any.
        /// </summary>
        public long? DraftItemReceiptId { get; set; }

        public bool CanReceiveWithInvoiceFromPurchaseOrder { get; set; }
    }
}
