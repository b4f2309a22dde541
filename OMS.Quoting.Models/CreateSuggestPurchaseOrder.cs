/*
 * Data shapes for a suggested purchase order: an optional warehouse and vendor, a list of per-item
 * requests, a flag and an optional date. Each request can split its quantity across dated entries.
 */
using System;
using System.Collections.Generic;

namespace OMS.Quoting.Models
{
    public class CreateSuggestPurchaseOrder
    {
        /// <summary>
        /// Nullable, so an absent warehouse arrives as null rather than zero.
        /// </summary>
        public long? WarehouseId { get; set; }

        public long? VendorId { get; set; }

        /// <summary>
        /// Not initialised here, so it is null unless a caller or deserializer assigns it.
        /// </summary>
        public IList<CreatePurchaseOrderRequestContract> Requests { get; set; }

        public bool CreatePurchaseOrder { get; set; }

        public DateTime? PoDate { get; set; }
    }

    public class CreatePurchaseOrderRequestContract
    {
        public long? ItemId { get; set; }

        /// <summary>
        /// The item-level quantity is nullable, while each split entry below carries a non-nullable
        /// quantity and date.
        /// </summary>
        public decimal? SuggestQty { get; set; }

        /// <summary>
        /// Nothing here checks that the split quantities sum to SuggestQty; the two values are
        /// independent.
        /// </summary>
        public IList<CreatePurchaseOrderRequestInternalContract> SplitDates { get; set; }
    }

    public class CreatePurchaseOrderRequestInternalContract
    {
        public decimal SuggestQty { get; set; }

        public DateTime Date { get; set; }
    }
}
