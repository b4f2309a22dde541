/*
 * Short reference to another activity, with its open amount and item count, in the shape used by
 * CollectionActivityDto.OtherActivities.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivityRefDto
{
    public Guid Id { get; set; }

    public string Number { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public DateTime CreateDate { get; set; }

    public decimal OpenAmt { get; set; }

    public int ItemCount { get; set; }
}
