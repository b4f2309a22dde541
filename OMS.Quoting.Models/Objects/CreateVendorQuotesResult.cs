/*
 * Vendor and vendor quote ids returned after creating a vendor quote.
 */
namespace OMS.Quoting.Models.Objects
{
    public class CreateVendorQuotesResult
    {
        public long? VendorId { get; set; }

        public long? VendorQuoteId { get; set; }
    }
}
