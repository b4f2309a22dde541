/*
 * Item master setting criteria: optional lists of brand and category ids on top of BaseFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Dictionary.ItemMasterSettings
{
    public class ItemMasterSettingFilter : BaseFilter
    {
        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }
    }
}
