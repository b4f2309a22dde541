/*
 * Pairs a vendor name with the status of that vendor's quote.
 */
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models
{
    public class VendorQuoteRequestModel
    {
        #region Properties

        public string Name { get; set; }

        public VendorQuoteStatus QuoteStatus { get; set; }

        #endregion
    }
}
