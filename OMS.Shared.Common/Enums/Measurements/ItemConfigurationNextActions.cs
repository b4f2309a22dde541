/*
 * Follow-up actions as bit flags, so several can be combined; for example ItemVariations |
 * RelatedItems is 1 + 2 = 3, and None means no action.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Measurements;

[Flags]
public enum ItemConfigurationNextActions
{
    [Description("None")]
    None = 0,
    [Description("Item Variations")]
    ItemVariations = 1,
    [Description("Related Items")]
    RelatedItems = 2,
    [Description("Substituted Items")]
    SubstitutedItems = 4,
    [Description("Manual Style")]
    ManualStyle = 8
}
