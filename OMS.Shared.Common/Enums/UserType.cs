/*
 * Kinds of account, grouped by explicit values; several of them lack a Description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum UserType
{
    [Description("Internal")]
    Internal,
    [Description("Customer")]
    Customer = 2,
    [Description("Vendor")]
    Vendor = 3,
    /// <summary>
    /// Service is 100 and System follows implicitly as 101, so 1, 102 to 104 and 106 are unused.
    /// </summary>
    Service = 100,
    System,

    Employee = 105,
    [Description("Bill Payment")]
    BillPayment = 107,
    [Description("Administrator")]
    Administrator = 108,
    [Description("Super Admin")]
    SuperAdmin = 109,
    [Description("Store")]
    Store = 110,
    [Description("User")]
    User = 111,
}
