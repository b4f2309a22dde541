/*
 * Vendor entry under a quote request, with a name and a vendor quote status.
 */
using Newtonsoft.Json;
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.QuotingManagement.Vendor
{
    public class VendorQuoteRequestDto
    {
        /// <summary>
        /// Left out of JSON by Newtonsoft, so it appears only in server-side code.
        /// </summary>
        [JsonIgnore]
        public long TenderOrderId { get; set; }

        public string Name { get; set; }

        public VendorQuoteStatus QuoteStatus { get; set; }
    }
}
