/*
 * Full vendor quote view: open-quote flag, item count, vendor, recipients, billing, tender and
 * sale order links, number, reject reason, display flags, items, other items, notes and quote
 * type.
 */
using OMS.Models.Shared.Notes;
using OMS.Quoting.Models.VendorQuote.Base;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteDto : VendorQuoteBaseDto, ITargetNotes
    {
        public bool HasOtherOpenVendorQuotes { get; set; }

        /// <summary>
        /// Stored count, not derived from Items.
        /// </summary>
        public int TenderOrderItemsCount { get; set; }

        public long VendorId { get; set; }

        public string VendorDisplayName { get; set; }

        public string? SendTo { get; set; }

        public string BillingAddress { get; set; }

        public long? TenderOrderId { get; set; }

        public long? SaleOrderId { get; set; }

        public string VqNumber { get; set; }

        public string RejectReason { get; set; }

        public bool ShowCost { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        public IList<VendorQuoteItemDto> Items { get; set; }

        /// <summary>
        /// Kept apart from Items; whether entries overlap is not set by this class.
        /// </summary>
        public IList<VendorQuoteItemDto> OtherItems { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public VendorQuoteType QuoteType { get; set; }
    }
}
