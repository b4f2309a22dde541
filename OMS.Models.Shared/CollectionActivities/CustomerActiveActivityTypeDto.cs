/*
 * Pairs a customer id with one activity type that is active for that customer.
 */
namespace OMS.Models.Shared.CollectionActivities;

using OMS.Shared.Common.Enums.CollectionActivities;

public class CustomerActiveActivityTypeDto
{
    public long CustomerId { get; set; }

    public CollectionActivityType ActivityType { get; set; }
}
