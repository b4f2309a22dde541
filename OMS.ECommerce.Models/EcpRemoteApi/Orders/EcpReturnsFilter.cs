/*
 * Extends the id filter with an optional transaction date range for returns.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpReturnsFilter : EcpIdsDateRangeFilter
{
    public DateTime? TransactionDateFrom { get; set; }

    public DateTime? TransactionDateTo { get; set; }
}
