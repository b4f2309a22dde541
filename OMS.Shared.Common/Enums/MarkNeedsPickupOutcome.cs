/*
 * Gives the outcome of a Mark Needs Pickup request. Each member carries identical Name and
 * Description text, and None is zero.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// The outcome of a Mark Needs Pickup request.
/// </summary>
public enum MarkNeedsPickupOutcome
{
    [Description("None")]
    [Name("None")]
    None = 0,

    [Description("Marked")]
    [Name("Marked")]
    Marked = 1,

    /// <summary>
    /// Values 2 to 6 each name a condition distinct from Marked (1), so a test for Marked alone
    /// does not match AlreadyMarked.
    /// </summary>
    [Description("Already Marked")]
    [Name("Already Marked")]
    AlreadyMarked = 2,

    [Description("Already In Workflow")]
    [Name("Already In Workflow")]
    AlreadyInWorkflow = 3,

    [Description("Ineligible Status")]
    [Name("Ineligible Status")]
    IneligibleStatus = 4,

    [Description("Workflow Disabled")]
    [Name("Workflow Disabled")]
    WorkflowDisabled = 5,

    [Description("Blocked By Existing Tag")]
    [Name("Blocked By Existing Tag")]
    BlockedByExistingTag = 6
}
