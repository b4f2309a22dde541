/*
 * Vendor quote line adding an original rate and amount, an expense flag and a linked item id.
 */
using OMS.Quoting.Models.VendorQuote.Base;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuoteItemDto : VendorQuoteItemBaseDto
    {
        /// <summary>
        /// Non-nullable, while OriginalAmount is nullable, so a rate can exist without an amount.
        /// </summary>
        public decimal OriginalRate { get; set; }

        public decimal? OriginalAmount { get; set; }

        public bool IsExpenseItem { get; set; }

        public long? ExpenseLinkedToOrderItemId { get; set; }
    }
}
