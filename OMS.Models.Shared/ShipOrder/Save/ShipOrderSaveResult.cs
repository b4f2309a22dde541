using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.ShipOrder.Save
{
    /// <summary>
    /// Result of saving a ship order; errors are collected in Errors, which starts empty so callers
    /// can add to it without a null check.
    /// </summary>
    public class ShipOrderSaveResult : IErrorsResult
    {
        public long ShipOrderId { get; set; }

        /// <summary>
        /// The ship order's id (ShipOrderId), as the bulk ship results name it.
        /// </summary>
        public long? Id => ShipOrderId;

        /// <summary>
        /// The ship orders whose documents are printed after a move into transit.
        /// </summary>
        public IList<long> OrdersForPrint { get; set; }
        public bool IsShipped { get; set; }
        public bool InTransit { get; set; }
        /// <summary>
        /// True when either flag is set, so a shipment that is only in transit also counts as
        /// completed.
        /// </summary>
        public bool IsCompleted => IsShipped || InTransit;
        public long? InvoiceId { get; set; }
        public long? TransferOrderId { get; set; }
        public bool AutoOpenInvoice { get; set; }
        public IList<string> Errors { get; set; } = new List<string>();
        /// <summary>
        /// Null unless the save produced another ship order.
        /// </summary>
        public long? NewShipOrderId { get; set; }
        public bool AccountLockBlocked { get; set; }
        public string AccountLockBlockMessage { get; set; }
    }
}
