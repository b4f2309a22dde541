/*
 * One invoice's share in a reallocation: amount, an optional discount with its account, and a
 * dispute reason.
 */
namespace OMS.Models.Shared.Payment.Save
{
    public class ReallocationCell
    {
        public long InvoiceId { get; set; }
        
        public decimal Amount { get; set; }

        public decimal? DiscountAmount { get; set; }

        public long? DiscountChartOfAccountId { get; set; }

        public string DisputeReason { get; set; }
    }
}
