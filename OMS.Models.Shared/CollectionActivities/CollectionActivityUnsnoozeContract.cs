/*
 * Request to unsnooze an activity; it carries only the activity's id.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivityUnsnoozeContract
{
    public Guid CollectionActivityId { get; set; }
}
