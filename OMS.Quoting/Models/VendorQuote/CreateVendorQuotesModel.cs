/*
 * Request payload for creating vendor quotes from one quote request: the target vendors, messages
 * and terms, shipping details, an optional sale order link, per-item vendor assignments and the
 * request type. JustComparison is a flag carried along with the request.
 */
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote
{
    public class CreateVendorQuotesModel
    {
        #region Properties

        public VendorModel[] Vendors { get; set; }

        public bool JustComparison { get; set; }

        public string GeneralMessageToVendor { get; set; }

        public long QuoteRequestId { get; set; }

        public string CompanySettingsShippingAddress { get; set; }

        public string TermsAndConditions { get; set; }

        public string ShipTo { get; set; }

        public long? SaleOrderId { get; set; }

        public QuoteRequestItemVendorsSaveModel[] QuoteRequestItemVendorsSave { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        #endregion
    }
}
