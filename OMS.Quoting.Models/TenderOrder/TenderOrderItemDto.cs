/*
 * Tender order line built on the quote line: status, customer rate and amount, tax, selected
 * vendor, request, lock, assembly and expense flags, an optional linked line, notes and
 * descriptions.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Notes;
using OMS.Quoting.Models.Enums;
using System.Collections.Generic;
using OMS.Models.Shared.Interfaces;

namespace OMS.Quoting.Models.TenderOrder
{
    public class TenderOrderItemDto : QuoteItemBaseDto, ITargetNotes , ITargetOrderDescription
    {
        public TenderOrderItemStatus Status { get; set; }

        public decimal CustomerRate { get; set; }

        /// <summary>
        /// Stored as given; it is not computed from CustomerRate and quantity here.
        /// </summary>
        public decimal CustomerAmount { get; set; }

        public string TaxCode { get; set; }

        public decimal TaxAmount { get; set; }

        public string SelectedVendor { get; set; }

        public bool IsRequestedItem { get; set; }

        public bool IsParentLockedItem { get; set; }

        public bool IsAssemblyChild { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public bool IsExpenseItem { get; set; }

        /// <summary>
        /// Nullable, so null means the line is not linked to another order item.
        /// </summary>
        public long? ExpenseLinkedToOrderItemId { get; set; }

        public IList<OrderDescriptionDto> Descriptions { get; set; }
    }
}
