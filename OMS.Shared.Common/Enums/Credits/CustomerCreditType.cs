/*
 * Customer credit types. None has an empty description, and Invoice shows "Invoice".
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Credits;

public enum CustomerCreditType
{
    [Description("")]
    None = 0,

    [Description("Invoice")]
    Invoice = 1,
}
