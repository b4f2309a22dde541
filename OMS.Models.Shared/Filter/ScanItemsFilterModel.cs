/*
 * Criteria for scanned items: a set of entity ids of one entity type, with optional free-text
 * search.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class ScanItemsFilterModel : BaseFilter
    {
        public long[] EntityIds { get; set; }
        public string Search { get; set; }
        public BusinessObjectType EntityType { get; set; }
    }
}
