/*
 * Picks which sender an outgoing email uses; Auto = 5 has no Name or Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum OutgoingEmailSenderChoice
{
    None = 0,

    [Name("Configured")]
    [Description("Configured")]
    Configured = 1,

    [Name("Mine")]
    [Description("Mine")]
    Mine = 2,
    Auto = 5,
}
