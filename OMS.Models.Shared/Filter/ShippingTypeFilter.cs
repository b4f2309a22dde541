/*
 * Name search for shipping types; IncludeGlobal is false unless set.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class ShippingTypeFilter : NameFilter
    {
        public bool IncludeGlobal { get; set; }
    }
}
