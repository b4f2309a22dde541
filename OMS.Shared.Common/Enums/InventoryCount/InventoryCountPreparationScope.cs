using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount;

/// <summary>
/// Which count a person is asking the program to prepare short of its
/// scheduled time.
/// </summary>
public enum InventoryCountPreparationScope
{
    /// <summary>Nothing has been asked yet, so nothing is prepared by accident.</summary>
    [Name("None")]
    [Description("None")]
    None = 0,

    /// <summary>
    /// The count today was already scheduled for.
    /// </summary>
    [Name("Today's scheduled count")]
    [Description("Prepare the count today was already scheduled for.")]
    TodaysCount = 1,

    /// <summary>
    /// The next counting day the schedule names, which is a DIFFERENT date
    /// the moment today is not a counting day.
    /// </summary>
    [Name("Next scheduled count")]
    [Description("Prepare the next counting day this schedule names.")]
    NextScheduledCount = 2,

    /// <summary>
    /// Several upcoming counting days, shown by date before they are reserved.
    /// </summary>
    [Name("Several upcoming counts")]
    [Description("Prepare a number of upcoming counting days, shown by date before they are reserved.")]
    SeveralUpcomingCounts = 3,
}
