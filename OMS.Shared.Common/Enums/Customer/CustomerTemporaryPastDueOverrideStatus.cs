/*
 * States of a customer's temporary past-due override: none, active or expired, each with a
 * description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Customer;

public enum CustomerTemporaryPastDueOverrideStatus
{
    [Description("None")]
    None = 0,

    [Description("Active")]
    Active = 1,

    [Description("Expired")]
    Expired = 2,
}
