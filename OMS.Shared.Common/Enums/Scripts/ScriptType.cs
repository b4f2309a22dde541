/*
 * Kinds of script, each with a display name through the Name attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Scripts;

public enum ScriptType
{
    [Name("Item Variations")]
    ItemVariations = 0,

    [Name("Item Variation Description")]
    ItemVariationDescription = 1,
}
