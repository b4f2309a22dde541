/*
 * Request for a pick list report, listing the shipping items to include.
 */
using OMS.Models.Schedule.Common;

namespace OMS.Models.Schedule.Shipping.Contracts;

public class PickListReportRequestModel
{
    public IList<ScheduleShippingItemDto> Items { get; set; }
}
