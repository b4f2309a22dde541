/*
 * Filters one channel's order details by optional date bounds, the IsLtl flag, and a list of
 * status values held as ints.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.Filter;

public class DashboardOrdersDetailsFilter
{
    public long ChannelId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public bool IsLtl { get; set; }
    public IList<int> Status { get; set; }
}
