/*
 * Whether a variation selector draws on a custom field or a custom dictionary.
 */
namespace OMS.Domain.Enums;

public enum ItemVariationCustomSelectorType
{
    CustomField,
    CustomDictionary
}
