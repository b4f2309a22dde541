/*
 * One document line on a payment receipt, listed in PaymentReceiptDataSourceRow.Items.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Payments
{
    [HighlightedClass]
    public class PaymentReceiptDataSourceItemRow
    {
        [HighlightedMember] public DateTime? Date { get; set; }
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string DocumentType { get; set; }
        [HighlightedMember] public string DocumentNumber { get; set; }
        [HighlightedMember] public string Number { get; set; }
        /// <summary>
        /// All four amounts are nullable, so a line can leave any of them blank instead of showing
        /// zero.
        /// </summary>
        [HighlightedMember] public decimal? OriginalAmount { get; set; }
        [HighlightedMember] public decimal? AmountDue { get; set; }
        [HighlightedMember] public decimal? DiscountAmount { get; set; }
        [HighlightedMember] public decimal? Amount { get; set; }
        [HighlightedMember] public string Reference { get; set; }
    }
}
