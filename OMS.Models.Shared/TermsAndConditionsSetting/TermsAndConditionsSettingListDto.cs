/*
 * Flattened list-row form of the terms setting, which holds the company info setting's id and name
 * directly instead of a nested DTO.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.TermsAndConditionsSetting;

public class TermsAndConditionsSettingListDto : BaseDto, IBaseListItemModel
{
    public BusinessObjectType EntityType { get; set; }
    public long? CompanyInfoSettingId { get; set; }
    public string CompanyInfoSettingName { get; set; }
    public string TermsAndConditions { get; set; }
}
