/*
 * Holds one customer row of a spreadsheet: company and contact details, billing and shipping
 * address parts, terms, sales rep, parent customer, price level, tax and Qb-sync fields, plus the
 * row's error state. Read-only properties combine the raw cells. ShippingAddressName and Phones
 * feed ShippingAddress, and CustomerTree joins the parent and company names. ShippingAddress and
 * BillingAddress return an empty string when every part they check is blank; otherwise they pass
 * the parts to AddressHelper.FormatAddress with the country fixed to "US".
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.ExcelModels;

public class CustomerExcelInfo
{
    public string Company { get; set; }
    public string DisplayName { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string JobTitle { get; set; }
    public string MainPhone { get; set; }
    public string Mobile { get; set; }
    public string Email { get; set; }
    public string Website { get; set; }
    public string Notes { get; set; }
    public string CustomerType { get; set; }
    public string BillingAddress1 { get; set; }
    public string BillingAddress2 { get; set; }
    public string BillingCity { get; set; }
    public string BillingState { get; set; }
    public string BillingZip { get; set; }

    public string ShipDisplayName { get; set; }
    public string ShipCustomerName { get; set; }
    public string ShipAddress1 { get; set; }
    public string ShipAddress2 { get; set; }
    public string ShipCity { get; set; }
    public string ShipState { get; set; }
    public string ShipZip { get; set; }
    public string ShipPhone { get; set; }
    public string ShipNotes { get; set; }
    public bool ShipIsDefault { get; set; }

    public decimal? OpeningBalance { get; set; }

    public bool? SyncToQb { get; set; }

    public decimal? CreditLimit { get; set; }

    public decimal? DiscountRate { get; set; }

    public long? ExistingId { get; set; }

    /// <summary>
    /// Joins the ship customer name and the two address lines with a newline, then trims the
    /// result. ShipCustomerName "Acme", ShipAddress1 "1 Main" and ShipAddress2 null give "Acme\n1
    /// Main". A null name gives "\n1 Main", which trims to "1 Main". With everything blank, only
    /// "\n" is left, and trimming makes it "".
    /// </summary>
    public string ShippingAddressName => (ShipCustomerName + "\n" + $"{ShipAddress1} {ShipAddress2}".Trim()).Trim();

    public string PaymentTerm { get; set; }

    public string SalesRep { get; set; }
    public long? SalesRepId { get; set; }

    public string ParentCustomer { get; set; }

    public long? ParentCustomerId { get; set; }

    /// <summary>
    /// With ParentCustomer "North" and Company "Shop", this gives "North/Shop". An empty or null
    /// parent returns Company as it is, which may itself be null.
    /// </summary>
    public string CustomerTree => string.IsNullOrEmpty(ParentCustomer) ? Company : $"{ParentCustomer}/{Company}";

    public string PriceLevel { get; set; }

    public bool Taxable { get; set; }

    public string TaxCode { get; set; }

    public string TaxItem { get; set; }

    public string TaxId { get; set; }

    public string QbId { get; set; }

    public string QbSyncToken { get; set; }

    public bool VariableTax { get; set; }

    /// <summary>
    /// Flag and reason for a row in error.
    /// </summary>
    public bool Error { get; set; }

    public string ErrorReason { get; set; }

    /// <summary>
    /// Puts "; " between the two numbers only when both are non-blank. MainPhone "555-1" and Mobile
    /// "555-2" give "555-1; 555-2", Mobile alone gives "555-2", and both null give "".
    /// </summary>
    public string Phones
    {
        get
        {
            string s = MainPhone ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(s) && !string.IsNullOrWhiteSpace(Mobile))
            {
                s += "; ";
            }

            s += Mobile ?? string.Empty;

            return s;
        }
    }

    public string ShippingAddress
    {
        get
        {
            // Phones and ShippingAddressName are part of this blank check, so a row holding only a
            // phone number or a ship customer name still produces a formatted address.
            if (string.IsNullOrWhiteSpace(ShipAddress1) &&
                string.IsNullOrWhiteSpace(ShipCity) &&
                string.IsNullOrWhiteSpace(ShipState) &&
                string.IsNullOrWhiteSpace(ShipZip) &&
                string.IsNullOrWhiteSpace(ShippingAddressName) &&
                string.IsNullOrWhiteSpace(Phones) &&
                string.IsNullOrWhiteSpace(ShipAddress2))
            {
                return string.Empty;
            }

            return AddressHelper.FormatAddress(
                addressLine1: ShipAddress1,
                city: ShipCity,
                state: ShipState,
                zipCode: ShipZip,
                country: "US",
                name: ShippingAddressName,
                phone: Phones,
                addressLine2:
                ShipAddress2);
        }
    }
    /// <summary>
    /// Company is passed to the formatter but is not part of the blank check, so a row with only
    /// Company filled in yields an empty billing address. Notes is checked and passed as the last
    /// argument.
    /// </summary>
    public string BillingAddress
    {
        get
        {
            if (string.IsNullOrWhiteSpace(BillingAddress1) &&
                string.IsNullOrWhiteSpace(BillingCity) &&
                string.IsNullOrWhiteSpace(BillingState) &&
                string.IsNullOrWhiteSpace(BillingZip) &&
                string.IsNullOrWhiteSpace(BillingAddress2) &&
                string.IsNullOrWhiteSpace(Notes))
            {
                return string.Empty;
            }

            return AddressHelper.FormatAddress(
                BillingAddress1,
                BillingCity,
                BillingState,
                BillingZip,
                "US",
                Company,
                null,
                null,
                BillingAddress2,
                null,
                Notes);
        }
    }
}
