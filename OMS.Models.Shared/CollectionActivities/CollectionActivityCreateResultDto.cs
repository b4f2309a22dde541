/*
 * Outcome of a create call: a success flag, the new activity id, or an error message.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionActivityCreateResultDto
{
    public bool Success { get; set; }

    public Guid? ActivityId { get; set; }

    public string ErrorMessage { get; set; }
}
