/*
 * Flags passed to the quote approval window: two CanShow switches and whether the vendor quote is
 * partial.
 */
namespace OMS.Quoting.Navigation.Models
{
    public class QuoteApprovementNavigationModel
    {
        #region Properties

        public bool CanShowApproveQuoteResultType { get; set; }

        public bool CanShowOtherQuotesStatus { get; set; }

        public bool IsPartialVendorQuote { get; set; }

        #endregion
    }
}
