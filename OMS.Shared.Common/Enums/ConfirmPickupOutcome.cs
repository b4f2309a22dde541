/*
 * Results of a pickup confirmation attempt: None is the zero default, then Confirmed, Already
 * Confirmed and Invalid Stage, each with matching Name and Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum ConfirmPickupOutcome
{
    [Name("None")]
    [Description("None")]
    None = 0,
    [Name("Confirmed")]
    [Description("Confirmed")]
    Confirmed = 1,
    [Name("Already Confirmed")]
    [Description("Already Confirmed")]
    AlreadyConfirmed = 2,
    [Name("Invalid Stage")]
    [Description("Invalid Stage")]
    InvalidStage = 3,
}
