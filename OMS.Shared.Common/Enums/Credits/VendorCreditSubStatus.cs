/*
 * Vendor credit sub-statuses. None has an empty description, and RMA shows "RMA".
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Credits;

public enum VendorCreditSubStatus
{
    [Description("")]
    None = 0,

    [Description("RMA")]
    RMA = 1,
}
