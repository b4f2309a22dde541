/*
 * Search criteria for activities; each one is nullable so it can be left unset.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivitySearchFilter
{
    public long? CustomerId { get; set; }

    public CollectionActivityType? Type { get; set; }

    public CollectionActivityStatus? Status { get; set; }

    /// <summary>
    /// Both ends of the date range are nullable, so either end can be left open.
    /// </summary>
    public DateTime? FollowUpFrom { get; set; }

    public DateTime? FollowUpTo { get; set; }
}
