/*
 * Extends the id filter with an optional status, an acknowledgement state and an order-date
 * switch.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpOrdersFilter : EcpIdsDateRangeFilter
{
    public int? Status { get; set; }

    public bool FilterByOrderDate { get; set; }
    public bool? Acknowledged { get; set; }
}
