/*
 * A flat row of customer data for a customer list report: names, contacts, billing and shipping
 * address parts, balance, credit and pricing settings, tax fields and sync identifiers, nearly all
 * as plain strings. Id comes from IdModel. Nothing here formats or validates, so a report gets
 * exactly the strings it is given, with null wherever no value was set.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerListItemReportModel : IdModel
    {
        public int Level { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string MainPhone { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string Notes { get; set; }
        public string CustomerType { get; set; }
        public string SalesRep { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }

        public string ShippingDisplayName { get; set; }
        public string ShippingName { get; set; }
        public string ShippingAddress { get; set; }
        public string ShippingAddress2 { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingState { get; set; }
        public string ShippingZip { get; set; }
        public string ShippingPhone { get; set; }
        public string ShippingNotes { get; set; }

        /// <summary>
        /// This is nullable, so a report can tell "no value" (null) from a real zero balance. The
        /// same holds for CreditLimit and DiscountPercent.
        /// </summary>
        public decimal? OpenBalance { get; set; }
        public bool SyncToQB { get; set; }

        public decimal? CreditLimit { get; set; }
        public decimal? DiscountPercent { get; set; }
        public string Terms { get; set; }
        public string PriceLevel { get; set; }

        public string Tax { get; set; }
        public string TaxExemptID { get; set; }

        /// <summary>
        /// QBId and QBSyncToken are kept as opaque strings, and nothing here reads them.
        /// </summary>
        public string QBId { get; set; }
        public string QBSyncToken { get; set; }

        public bool VariableTax { get; set; }
    }
}
