/*
 * Tracks an Outlook draft's state from Preparing through Opened, Failed or Expired, with matching
 * display texts.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum OutlookDraftState
{
    None = 0,

    [Name("Preparing")]
    [Description("Preparing")]
    Preparing = 1,

    [Name("Ready")]
    [Description("Ready")]
    Ready = 2,

    [Name("Opened")]
    [Description("Opened")]
    Opened = 3,

    [Name("Failed")]
    [Description("Failed")]
    Failed = 4,

    [Name("Expired")]
    [Description("Expired")]
    Expired = 5,

    /// <summary>
    /// PendingHelper and HelperHandoffCreated (6 and 7) carry no Name or Description.
    /// </summary>
    PendingHelper = 6,

    HelperHandoffCreated = 7,
}
