/*
 * Pairs one vendor quote approval with a vendor item price update so both travel in a single
 * request.
 */
using OMS.Models.Shared.VendorItem;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveQuoteSaveModel
    {
        public ApproveSingleVendorQuoteModel VendorQuoteModel { get; set; }

        public UpdateVendorItemsPriceModel UpdateVendorItemsPriceModel { get; set; }
    }
}
