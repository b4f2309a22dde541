/*
 * Request to snooze an activity to a new due date, with a reason and a note.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivitySnoozeContract
{
    public Guid CollectionActivityId { get; set; }

    /// <summary>
    /// Not nullable, unlike ActivityDueDate on the other DTOs.
    /// </summary>
    public DateTime NewActivityDueDate { get; set; }

    public string Reason { get; set; }

    public string Note { get; set; }
}
