/*
 * Company setting that picks the allocation flow: type-based or one specific location.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

public enum CompanySettingBasedAllocationLogicType
{
    [Description("Type-Based Flow")]
    TypeBasedFlow = 0,
    [Description("Specific Location Flow")]
    SpecificLocationFlow = 1,
}
