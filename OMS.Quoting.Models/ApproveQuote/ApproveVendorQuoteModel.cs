/*
 * A vendor's quote as edited on the approval screen: vendor, status, requested and confirmed
 * delivery dates and truck types through IRequestedConfirmedBase, the quote lines, email lists and
 * template, selection and visibility flags, and an optional reject reason.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Vendor;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveVendorQuoteModel : IdModel, IRequestedConfirmedBase
    {
        public long VendorId { get; set; }

        public string VendorName { get; set; }

        public VendorQuoteStatus Status { get; set; }

        public OrderDateModel RequestedDeliveryDate { get; set; }

        public string RequestedTruckTypeName { get; set; }

        public OrderDateModel ConfirmedDeliveryDate { get; set; }

        public string ConfirmedTruckTypeName { get; set; }

        /// <summary>
        /// Items is not initialized here, so it is null until set.
        /// </summary>
        public List<ApproveVendorQuoteItemModel> Items { get; set; }

        public IList<string> VendorEmails { get; set; }

        public IList<string> SelectedVendorEmails { get; set; }

        public IList<string> CC { get; set; }

        public IList<string> RateEmails { get; set; }

        public bool IsSelected { get; set; }

        public bool IsVisible { get; set; }

        public bool UseSaveModelSelection { get; set; }

        public EmailTemplateDto EmailTemplate { get; set; }

        public bool Unquoted { get; set; }

        public bool PreReject { get; set; }

        public QuoteRejectReasonDto QuoteRejectReason { get; set; }

        //Note: Frontend specific
        public bool IsCustomAdd { get; set; }

        public bool VendorIsDefault { get; set; }

        /// <summary>
        /// Formats as, for example, "Vendor Name: V1, IsDefault: True"; a null VendorName leaves
        /// the text after the first colon empty.
        /// </summary>
        public override string ToString() => $"Vendor Name: {VendorName}, IsDefault: {VendorIsDefault}";
    }
}
