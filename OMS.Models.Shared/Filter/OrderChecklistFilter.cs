/*
 * Order checklist criteria by name, brand and category id lists, two required-search flags and an
 * optional business object type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class OrderChecklistFilter : NameFilter
    {
        public bool RequiredSearchByBrands { get; set; }

        public bool RequiredSearchByCategories { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public BusinessObjectType? Type { get; set; }
    }
}
