/*
 * Vendor quoting row with customer names, a vendor list, a vendor name, a quote count and a
 * status.
 */
using OMS.Quoting.Models.Enums;
using System.Collections.Generic;

namespace OMS.Quoting.Models.QuotingManagement.Vendor
{
    public class VendorQuotingManagementDto : QuotingManagementBaseDto
    {
        public string CustomerName { get; set; }

        public string CustomerDisplayName { get; set; }

        public List<VendorQuoteRequestDto> Vendors { get; set; }

        public string VendorName { get; set; }

        /// <summary>
        /// Declared as a string, not a number, so it is shown as given.
        /// </summary>
        public string CountOfQuotes { get; set; }

        public VendorQuoteStatus Status { get; set; }
    }
}
