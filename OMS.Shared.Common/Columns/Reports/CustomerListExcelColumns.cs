/*
 * Constant header texts for the customer list spreadsheet. Blank lines group them into contact,
 * classification, billing address, shipping, balance and terms, and QB id fields. Every value is a
 * compile-time constant, so callers in other assemblies keep the old text until they are rebuilt.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class CustomerListExcelColumns
    {
        public const string TableKey = "CustomerListExcelColumns";
        public const string Company = "Company";
        public const string DisplayName = "Display Name";
        public const string LastName = "Last Name";
        public const string FirstName = "First Name";
        public const string JobTitle = "Job Title";
        public const string Phone = "Phone";
        public const string Mobile = "Mobile";
        public const string Email = "Email";
        public const string Website = "Website";
        public const string Notes = "Notes";

        public const string CustomerType = "Customer Type";
        public const string SalesRep = "Sales Rep";

        /// <summary>
        /// Billing and ship addresses use parallel texts, such as "Billing Address 1" and "Ship
        /// Address 1", so each column keeps a distinct header.
        /// </summary>
        public const string BillingAddressOne = "Billing Address 1";
        public const string BillingAddressTwo = "Billing Address 2";
        public const string BillingCity = "Billing City";
        public const string BillingState = "Billing State";
        public const string BillingZip = "Billing Zip";

        public const string ShipDisplayName = "Ship Display Name";
        public const string ShipName = "Ship Name";
        public const string ShipAddressOne = "Ship Address 1";
        public const string ShipAddressTwo = "Ship Address 2";
        public const string ShipCity = "Ship City";
        public const string ShipState = "Ship State";
        public const string ShipZip = "Ship Zip";
        public const string ShipPhone = "Ship Phone";
        public const string ShipNotes = "Ship Notes";
        
        public const string OpenBalance = "Open Balance";
        public const string SyncToQB = "Sync to QB";
        public const string CreditLimit = "Credit Limit";
        public const string DiscountPercent = "Discount %";
        public const string Terms = "Terms";
        public const string PriceLevel = "Price Level";
        /// <summary>
        /// This text, "VariableTax", has no space, unlike "Tax Exempt ID" and the other headers. A
        /// lookup by header text must use it exactly as written.
        /// </summary>
        public const string VariableTax = "VariableTax";
        public const string Tax = "Tax";
        public const string TaxExemptId = "Tax Exempt ID";

        /// <summary>
        /// The QB id and sync token columns come last, after all display fields.
        /// </summary>
        public const string QBId = "QB Id";
        public const string QBSyncToken = "QB Sync Token";
    }
}
