/*
 * Input for creating vendor quotes against one tender order: vendor settings, flags, messages,
 * shipping and terms text, an optional sale order, the request type and the quoted items.
 */
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.TenderOrder.Create;

namespace OMS.Quoting.Models.VendorQuote
{
    public class CreateVendorQuotesServerModel
    {
        public QuotingVendorServerModel[] Vendors { get; set; }

        public bool JustComparison { get; set; }

        public string GeneralMessageToVendor { get; set; }

        /// <summary>
        /// Non-nullable, unlike SaleOrderId, so every request names a tender order.
        /// </summary>
        public long TenderOrderId { get; set; }

        public string CompanySettingsShippingAddress { get; set; }

        public string TermsAndConditions { get; set; }

        public string ShipTo { get; set; }

        public long? SaleOrderId { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        /// <summary>
        /// Uses the same item and vendor shapes as the tender order creation model.
        /// </summary>
        public TenderOrderItemVendorsSaveServerModel[] QuotedItems { get; set; }
    }
}
