/*
 * Lists the header texts of a customer upload sheet as constants: contact details, billing and
 * shipping addresses, balance, credit and pricing settings, tax settings, QB identifiers and error
 * columns. Several yes/no fields put the expected answer format in the header text itself, and
 * several constant names differ from their texts.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelCustomerColumns
{
    public const string Company = "Company";
    public const string DisplayName = "Display Name";
    public const string LastName = "Last Name";
    public const string FirstName = "First Name";
    public const string JobTitle = "Job Title";
    /// <summary>
    /// Named MainPhone, but its header is just "Phone".
    /// </summary>
    public const string MainPhone = "Phone";
    public const string Mobile = "Mobile";
    public const string Email = "Email";
    public const string Website = "Website";
    public const string Notes = "Notes";
    public const string CustomerType = "Customer Type";
    public const string BillingAddress1 = "Billing Address 1";
    public const string BillingAddress2 = "Billing Address 2";
    public const string BillingCity = "Billing City";
    public const string BillingState = "Billing State";
    public const string BillingZip = "Billing Zip";
    public const string ShipDisplayName = "Ship Display Name";
    public const string ShipCustomerName = "Ship Name";
    public const string ShipAddress1 = "Ship Address 1";
    public const string ShipAddress2 = "Ship Address 2";
    public const string ShipCity = "Ship City";
    public const string ShipState = "Ship State";
    public const string ShipZip = "Ship Zip";
    public const string ShipPhone = "Ship Phone";
    public const string ShipNotes = "Ship Notes";
    /// <summary>
    /// The full text, including "(Yes / No)", is the header, and SyncToQb and Taxable follow the
    /// same pattern.
    /// </summary>
    public const string ShipIsDefault = "Default shipping address (Yes / No)";
    public const string OpenBalance = "Open Balance";
    public const string SyncToQb = "Sync to QB (Yes / No)";
    public const string CreditLimit = "Credit Limit";
    /// <summary>
    /// DiscountRate's header carries a percent sign: "Discount %".
    /// </summary>
    public const string DiscountRate = "Discount %";
    /// <summary>
    /// Named PaymentTerm but shown as "Terms", while the bill sheet uses "Payment Term" for its
    /// PaymentTerm.
    /// </summary>
    public const string PaymentTerm = "Terms";
    public const string SalesRep = "Sales Rep";
    public const string ParentCustomer = "Parent Customer";
    public const string PriceLevel = "Price Level";
    public const string Taxable = "Tax (Yes / No)";
    public const string TaxCode = "Tax Code";
    public const string TaxItem = "Tax Item";
    /// <summary>
    /// Named TaxId, but the header reads "Tax Exempt ID".
    /// </summary>
    public const string TaxId = "Tax Exempt ID";
    public const string QbId = "QB Id";
    public const string QbSyncToken = "QB Sync Token";
    public const string VariableTax = "Variable Tax";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
