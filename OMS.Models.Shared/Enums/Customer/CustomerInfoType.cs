/*
 * Names the kinds of customer contact info. Each Description holds the upper-case caption that is
 * shown. The members from MainPhone to Other3 take implicit values 0 to 19, and the rest are
 * pinned from 22 to 45.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Customer;

/// <summary>
/// Contact info kinds. Captions are upper case for display.
/// </summary>
public enum CustomerInfoType
{
    [Description("MAIN PHONE")] MainPhone,
    [Description("WORK PHONE")] WorkPhone,
    [Description("HOME PHONE")] HomePhone,
    [Description("MOBILE")] Mobile,
    /// <summary>
    /// Email is 4 and WorkEmail is 23, so the two are separate kinds with separate captions.
    /// </summary>
    [Description("EMAIL")] Email,
    [Description("FAX")] Fax,
    [Description("ALT. PHONE")] AltPhone,
    [Description("ALT. MOBILE")] AltMobile,
    [Description("ALT. FAX")] AltFax,
    /// <summary>
    /// Captions start at ALT. EMAIL 2 and OTHER 2, so there is no caption numbered 1.
    /// </summary>
    [Description("ALT. EMAIL 2")] AltEmail2,
    [Description("LINKEDIN")] LinkedIn,
    [Description("FACEBOOK")] Facebook,
    [Description("TWITTER")] Twitter,
    [Description("URL 1")] Url1,
    [Description("URL 2")] Url2,
    [Description("URL 3")] Url3,
    [Description("URL 4")] Url4,
    [Description("SKYPE ID")] SkypeId,
    [Description("OTHER 2")] Other2,
    [Description("OTHER 3")] Other3,
    /// <summary>
    /// Phone is pinned to 22 while Other3 is 19, so the values 20 and 21 match no member. Casting
    /// either from an int gives a value for which Enum.IsDefined returns false.
    /// </summary>
    [Description("PHONE")] Phone = 22,
    [Description("WORK EMAIL")] WorkEmail = 23,
    [Description("TAGS")] Tags = 24,
    [Description("SHIPPING PHONE")] ShippingPhone = 25,
    [Description("SECONDARY")] Secondary = 26,
    [Description("PRICING")] Pricing = 27,
    [Description("PARENTSHIP")] Parentship = 28,
    [Description("MODEM")] Modem = 29,
    /// <summary>
    /// FaxNumber is 30, separate from Fax at 5 and AltFax at 8, so each keeps its own caption.
    /// </summary>
    [Description("FAX NUMBER")] FaxNumber = 30,
    [Description("CUSTOMER PHONE")] CustomerPhone = 31,
    [Description("CREDIT LIMIT")] CreditLimit = 32,
    [Description("CREDIT CARD")] CreditCard = 33,
    [Description("CORE")] Core = 34,
    [Description("COMPANY PHONE")] CompanyPhone = 35,
    [Description("COMPANY FAX")] CompanyFax = 36,
    [Description("BILLING PHONE")] BillingPhone = 37,
    [Description("ACH")] ACH = 38,
    /// <summary>
    /// Other is 39, apart from Other2 and Other3 at 18 and 19.
    /// </summary>
    [Description("OTHER")] Other = 39,
    [Description("LAB")] Lab = 40,
    [Description("GENERAL")] General = 41,
    [Description("ENGINEER")] Engineer = 42,
    [Description("EMAIL PRIVATE USE")] EmailPrivateUse = 43,
    [Description("PHONE ALT 1")] PhoneAlt1 = 44,
    [Description("PHONE ALT 2")] PhoneAlt2 = 45,
}
