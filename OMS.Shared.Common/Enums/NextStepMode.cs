/*
 * Sets whether a next step is off, optional, required or advanced automatically, with matching
 * Name and Description texts.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum NextStepMode
{
    [Name("No")]
    [Description("No")]
    No = 0,

    [Name("Optional")]
    [Description("Optional")]
    Optional = 1,

    [Name("Required")]
    [Description("Required")]
    Required = 2,

    [Name("Auto Advance")]
    [Description("Auto Advance")]
    AutoAdvance = 3,
}
