/*
 * Extends EcpBaseFilter with an optional list of record ids to query.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi;

public class EcpIdsDateRangeFilter : EcpBaseFilter
{
    public IList<long>? Ids { get; set; }
}
