/*
 * A vendor's quote as shown for approval: vendor id and name, quote status, its quoted items,
 * contact and rate emails, whether unquoted sale order items are shown and whether the vendor is
 * the default; it also satisfies IVendorEmails.
 */
using OMS.Models.Shared.Vendor;
using OMS.Quoting.Models.Enums;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveVendorQuoteDto : RequestedConfirmedBaseDto, IVendorEmails
    {
        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        public IList<ApproveVendorQuoteItemDto> Items { get; set; }

        public IList<string> VendorEmails { get; set; }

        public IList<string> VendorRateEmails { get; set; }

        public bool VendorIsDefault { get; set; }
    }
}
