/*
 * Tax setting types as bare values: item level, order level, or TaxSetting.
 */
namespace OMS.Shared.Common.Enums.Dictionaries;

public enum TaxSettingType
{
    ItemLevel = 0,
    OrderLevel = 1,

    TaxSetting = 2,
}
