/*
 * Full vendor quote document built on QuoteModelBase: status, recipients, links to the quote
 * request and sale order, counts, rejection reason, number, display flags, quote type, and two
 * separate item arrays.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System.Collections.ObjectModel;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Domain.Models.Note;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteModel : QuoteModelBase, IOrderNoteSource
    {
        #region Properties

        public bool HasOtherOpenVendorQuotes { get; set; }

        /// <summary>
        /// A stored count set from outside the class, not derived from Items.
        /// </summary>
        public int TenderOrderItemsCount { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public string SendTo { get; set; }

        public long? QuoteRequestId { get; set; }

        public long? SaleOrderId { get; set; }

        public int AttachedFilesCount { get; set; }

        public string RejectReason { get; set; }

        public string VqNumber { get; set; }

        public bool ShowCost { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        public VendorQuoteType QuoteType { get; set; }

        public bool ReceivedFromVendor { get; set; }

        public VendorQuoteItemModel[] Items { get; set; }

        public VendorQuoteItemModel[] OtherItems { get; set; }

        /// <summary>
        /// Being an ObservableCollection, Notes notifies bound views of additions and removals;
        /// together with the class declaration, it fulfils IOrderNoteSource.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        #endregion
    }
}
