namespace OMS.ECommerce.Models.EcpRemoteApi;

/// <summary>
/// Base of the remote query filters (EcpIdsDateRangeFilter, EcpOutboundInvoiceFilter), which only
/// derive from it and read no member of it.
/// </summary>
public class EcpBaseFilter
{
}
