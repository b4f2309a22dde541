/*
 * Routes by which work can become eligible, each with Description and Name attributes. The values
 * are 0, 1 and 4, skipping 2 and 3.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

public enum WorkEligibilityRoute
{
    [Description("None")]
    [NameAttribute("None")]
    None = 0,

    [Description("Manual Activity")]
    [NameAttribute("Manual Activity")]
    ManualActivity = 1,

    [Description("Overdue")]
    [NameAttribute("Overdue")]
    Overdue = 4,
}
