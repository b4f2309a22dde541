/*
 * Extends the name filter with driver ids, a user id and an active state for driver lookups.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class DriverFilter : NameFilter
    {
        public IList<long> Ids { get; set; }
        public long? UserId { get; set; }
        public ActiveState ActiveState { get; set; }
    }
}
