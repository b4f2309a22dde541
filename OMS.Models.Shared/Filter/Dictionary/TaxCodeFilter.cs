/*
 * Tax code criteria: a nullable tax code type, an active state and an optional tax item id, added
 * to name filtering.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter.Dictionary
{
    public class TaxCodeFilter : NameFilter
    {
        public TaxCodeType? Type { get; set; }
        public ActiveState ActiveState { get; set; }

        public long? TaxItemId { get; set; }
    }
}
