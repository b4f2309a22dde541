/*
 * Terms text for one business object type, linked to a company info setting; since the id is
 * JsonIgnore, only the nested NameDto is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.TermsAndConditionsSetting;

public class TermsAndConditionsSettingDto : BaseDto
{
    public BusinessObjectType EntityType { get; set; }

    [JsonIgnore] public long? CompanyInfoSettingId { get; set; }
    public NameDto CompanyInfoSetting { get; set; }

    public string TermsAndConditions { get; set; }
}
