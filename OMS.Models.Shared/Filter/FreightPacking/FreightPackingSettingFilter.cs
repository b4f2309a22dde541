/*
 * Freight packing setting criteria: a name filter with an optional packing type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Models.Shared.Filter.FreightPacking
{
    public class FreightPackingSettingFilter : NameFilter
    {
        public FreightPackingType? Type { get; set; }
    }
}
