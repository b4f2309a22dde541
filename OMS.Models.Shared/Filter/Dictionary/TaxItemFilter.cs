/*
 * Tax item criteria that add an optional warehouse id, an active state, and lists of tax types and
 * tax levels to the name filter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter.Dictionary
{
    public class TaxItemFilter : NameFilter
    {
        public long? WarehouseId { get; set; }

        public ActiveState ActiveState { get; set; }

        public IList<TaxType> TaxTypes { get; set; }

        public IList<TaxLevel> TaxLevels { get; set; }
    }
}
