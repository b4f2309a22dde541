/*
 * Plain holder that pairs an ApproveVendorQuoteViewModel with an ApproveVendorQuoteItemViewModel,
 * with no logic of its own.
 */
using OMS.Quoting.ViewModels.ApproveQuote;

namespace OMS.Quoting.ViewModels.ApproveQuote
{
    public class ItemVendorModel
    {
        public ApproveVendorQuoteViewModel Vendor { get; set; }
        public ApproveVendorQuoteItemViewModel Item { get; set; }
    }
}
