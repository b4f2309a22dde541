/*
 * Timeline event states for a customer, numbered 0 to 3, each with matching Description and Name
 * attributes.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.CollectionActivities;

public enum CustomerTimelineEventStatus
{
    [Description("Upcoming")]
    [NameAttribute("Upcoming")]
    Upcoming = 0,

    [Description("Late")]
    [NameAttribute("Late")]
    Late = 1,

    [Description("Done")]
    [NameAttribute("Done")]
    Done = 2,

    [Description("Cancelled")]
    [NameAttribute("Cancelled")]
    Cancelled = 3,
}
