/*
 * Terms and conditions setting criteria by an optional entity type and an optional company info
 * setting id.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter
{
    public class TermsAndConditionsSettingFilter : BaseFilter
    {
        public BusinessObjectType? EntityType { get; set; }

        public long? CompanyInfoSettingId { get; set; }
    }
}
