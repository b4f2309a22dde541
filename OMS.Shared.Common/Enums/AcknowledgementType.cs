/*
 * Sets acknowledgement requirement options, with values running from 0 to 6 without gaps. None has
 * an empty description, so it shows as blank text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum AcknowledgementType
{
    [Description("")]
    None,
    [Description("Require Acknowledgement")]
    Required,
    [Description("Not Require Acknowledgement")]
    NotRequired,

    [Description("By Default")]
    ByDefault = 3,
    [Description("By Request")]
    ByRequest = 4,
    [Description("For Request Approval")]
    ForRequestApproval = 5,
    [Description("Not For Approval")]
    NotForApproval = 6,
}
