/*
 * Filters delivery statuses by optional date bounds and an optional channel id.
 */
using System;

namespace OMS.Models.Shared.Dashboard.Filter;

public class DeliveryStatusDashboardFilterModel
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public long? ChannelId { get; set; }
}
