/*
 * One item row of a quote request. It adds the selected vendor, status, customer rate and amount,
 * tax, display flags, notes and row numbering to QuoteItemModelBase.
 */
using OMS.Domain.Models.Note;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models.Order;
using System.Collections.ObjectModel;

namespace OMS.Quoting.Models.QuoteRequest
{
    public class QuoteRequestItemModel : QuoteItemModelBase, IOrderNoteSource, IOrderItemRowNumber
    {
        public string SelectedVendor { get; set; }
        
        public bool IsRequestedItem { get; set; }

        public TenderOrderItemStatus Status { get; set; }

        public decimal CustomerRate { get; set; }

        public decimal CustomerAmount { get; set; }
        
        public string TaxCode { get; set; }
        
        public decimal TaxAmount { get; set; }

        public bool IsParentLockedItem { get; set; }

        public bool IsAssemblyChild { get; set; }

        public bool IsEmptyItem { get; set; }

        public bool IsHidden { get; set; }

        /// <summary>
        /// Implements IOrderNoteSource, so the row can expose its own notes.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        /// <summary>
        /// Both row numbers are nullable to satisfy IOrderItemRowNumber. The GroupEndNumber value
        /// sits alongside RowOrderNumber for grouped rows.
        /// </summary>
        public int? RowOrderNumber { get; set; }

        public int? RowOrderNumberGroupEndNumber { get; set; }
    }
}
