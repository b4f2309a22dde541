/*
 * Names the customer fields offered when adding a customer; each member carries a
 * System.ComponentModel Description attribute with its human-readable label. Values run implicitly
 * from 0 (CustomerName) upward. From WorkEmail on, every value is written out explicitly, and the
 * sequence skips numbers such as 23 and 25 through 28. Any integer form of these members is
 * therefore fixed by the declarations, not by their position in the list.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum AddCustomerFieldType
{
    [Description("Display Name")] CustomerName,
    [Description("Job Title")] JobTitle,
    [Description("Main Phone")] MainPhone,
    [Description("Work Phone")] WorkPhone,

    [Description("Home Phone")] HomePhone,
    [Description("Mobile")] Mobile,
    [Description("Fax")] Fax,
    [Description("Main Email")] MainEmail,
    [Description("Linkedin")] Linkedin,
    [Description("FaceBook")] FaceBook,
    [Description("Twitter")] Twitter,
    [Description("Url1")] Url1,
    [Description("Skype id")] SkypeId,
    [Description("Billing address")] BillingAddress,
    [Description("Shipping address")] ShippingAddress,
    [Description("Parent Customer")] ParentCustomer,
    [Description("Company Type")] CompanyType,
    [Description("Discount Price")] DiscountPrice,
    [Description("Discount Price Type")] DiscountPriceType,
    [Description("Customer Type")] CustomerType,
    [Description("Lead")] Lead = 19,
    /// <summary>
    /// Takes its value implicitly from the member before it, so SalesRep is 20.
    /// </summary>
    [Description("Sales Rep")] SalesRep,
    /// <summary>
    /// From here every member has an explicit number, so inserting members above cannot shift these
    /// values.
    /// </summary>
    [Description("Work Email")] WorkEmail = 21,
    [Description("Tags")] Tags = 22,
    [Description("Modem")] Modem = 24,
    [Description("Credit Limit")] CreditLimit = 29,
    [Description("Company Phone")] CompanyPhone = 30,
    [Description("Company Fax")] CompanyFax = 31,
    [Description("Phone")] Phone = 32,
    [Description("Phone2")] Phone2 = 33,
    [Description("Phone3")] Phone3 = 34,
    [Description("Discount Type")] DiscountType = 35,
}
