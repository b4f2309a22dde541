/*
 * Source of a custom field's requirement: none, the channel, or users, each with a display name.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CustomField;

public enum CustomFieldRequirementBasedOf
{
    [Name("None")]
    None = 0,

    [Name("Required by Channel")]
    RequiredByChannel = 1,

    [Name("Required by Users")]
    RequiredByUsers = 2,
}
