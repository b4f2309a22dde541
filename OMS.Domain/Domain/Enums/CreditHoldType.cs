/*
 * Credit hold or approval state, each with a Description caption.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum CreditHoldType
{
    [Description("Credit Hold")] CreditHold,
    [Description("Credit Approved")] CreditApproved
}
