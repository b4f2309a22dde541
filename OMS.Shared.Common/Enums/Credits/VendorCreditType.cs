/*
 * Vendor credit types: None, or ItemReceipt, which is shown as "Item Receipt".
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Credits;

public enum VendorCreditType
{
    [Description("None")]
    None = 0,

    [Description("Item Receipt")]
    ItemReceipt = 1,
}
