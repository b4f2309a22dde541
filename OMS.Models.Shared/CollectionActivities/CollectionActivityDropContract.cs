/*
 * Asks to drop one activity item, by its id, with a reason.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivityDropContract
{
    public Guid ActivityItemId { get; set; }

    public string Reason { get; set; }
}
