/*
 * Tax code settings criteria; Type is not nullable, so an unset Type is the enum's zero value.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter
{
    public class TaxCodeSettingsFilter : BaseFilter
    {
        public TaxSettingType Type { get; set; }

        public long? WarehouseId { get; set; }

        public string ZipCode { get; set; }
    }
}
