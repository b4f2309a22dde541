/*
 * Request to mark an activity as worked, with an outcome and an optional next work date.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivityMarkWorkedContract
{
    public Guid CollectionActivityId { get; set; }

    public CollectionWorkOutcome Outcome { get; set; }

    /// <summary>
    /// Nullable, so an outcome can be recorded without scheduling further work.
    /// </summary>
    public DateTime? NextWorkDate { get; set; }
}
