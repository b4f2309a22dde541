/*
 * Company types with display descriptions. None has an empty description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Customer;

public enum CompanyType
{
    [Description("")]
    None = 0,

    [Description("POS")]
    Pos = 1,

    [Description("Wholesale")]
    Wholesale = 2,

    /// <summary>
    /// Values jump from 2 to 5, leaving 3 and 4 unassigned. Vendor (7) and Vendors (9) are separate
    /// members.
    /// </summary>
    [Description("Supplier")]
    Supplier = 5,
    [Description("Customer")]
    Customer = 6,
    [Description("Vendor")]
    Vendor = 7,
    [Description("Unknown")]
    Unknown = 8,
    [Description("Vendors")]
    Vendors = 9,

    [Description("General")]
    General = 10,
}
