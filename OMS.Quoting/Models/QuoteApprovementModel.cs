/*
 * Carries the choices made in the quote approval step: the approval result, the new vendor quote
 * status, the approval type, whether related quotes stay open, and a reason. It also provides
 * VendorSort, a non-generic comparer that orders ApproveVendorQuoteViewModel rows by ascending
 * VendorTotalAmount.
 */
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Enums;
using System.Collections;
using OMS.Quoting.ViewModels.ApproveQuote;

namespace OMS.Quoting.Models
{
    public class QuoteApprovementModel
    {
        #region Properties

        public ApproveTenderOrderResultType ApproveQuoteRequestResult { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public ApproveVendorQuoteType ApproveVendorQuoteType { get; set; }

        public bool KeepRelatedQuotesOpen { get; set; }

        public string Reason { get; set; }

        #endregion
    }

    public class VendorSort : IComparer
    {
        #region Methods

        /// <summary>
        /// Both arguments are cast without a check, so any other type throws InvalidCastException.
        /// For example, totals 120 and 95 return 1, which puts the 95 vendor first, and equal
        /// totals return 0.
        /// </summary>
        public int Compare(object xObject, object yObject)
        {
            var x = (ApproveVendorQuoteViewModel)xObject;
            var y = (ApproveVendorQuoteViewModel)yObject;

            var vendorTotalAmountX = x.VendorTotalAmount;
            var vendorTotalAmountY = y.VendorTotalAmount;
            if (vendorTotalAmountX > vendorTotalAmountY)
            {
                return 1;
            }
            if (vendorTotalAmountX < vendorTotalAmountY)
            {
                return -1;
            }

            return 0;
        }

        #endregion
    }

}
