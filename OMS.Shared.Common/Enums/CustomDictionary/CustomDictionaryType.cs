/*
 * Custom dictionary types. None's Name is a single space, and Tag's is "Tag".
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CustomDictionary;

public enum CustomDictionaryType
{
    [Name(" ")]
    None = 0,

    [Name("Tag")]
    Tag = 1,
}
