/*
 * Name search for service types by carrier id, which is zero when unset, with an optional
 * warehouse.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class ServiceTypeFilter : NameFilter
    {
        public long CarrierId { get; set; }
        public long? WarehouseId { get; set; }
    }
}
