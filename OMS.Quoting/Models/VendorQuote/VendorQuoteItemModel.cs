/*
 * Vendor quote line item that extends the base quote item with an item id, an expense flag,
 * original and special rates, the original amount, and observable note and tag collections for the
 * IOrderNoteSource contract.
 */
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Notes;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteItemModel : QuoteItemModelBase, IOrderNoteSource
    {
        #region Properties

        public long ItemId { get; set; }

        public bool IsExpenseItem { get; set; }

        public decimal OriginalRate { get; set; }

        public decimal? SpecialRate { get; set; }

        public decimal? OriginalAmount { get; set; }

        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        public ObservableCollection<TagModel> Tags { get; set; }

        #endregion
    }
}
