/*
 * Tells which Outlook client is used, classic or new; None is zero and has no display text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum OutlookClient
{
    None = 0,

    [Name("Classic Outlook")]
    [Description("Classic Outlook")]
    Classic = 1,

    [Name("New Outlook")]
    [Description("New Outlook")]
    New = 2,
}
