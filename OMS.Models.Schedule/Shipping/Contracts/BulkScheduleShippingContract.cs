/*
 * Bundles several shipping schedule entries with a flag for creating a route.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Shipping.Contracts;

public class BulkScheduleShippingContract : ListContract<ScheduleShippingContract>
{
    public bool NeedToCreateRoute { get; set; }

}
