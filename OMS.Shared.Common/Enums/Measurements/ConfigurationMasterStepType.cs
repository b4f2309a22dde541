/*
 * Numbers the steps of a configuration flow and gives each a display label through
 * DescriptionAttribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Measurements
{
    /// <summary>
    /// Values run 0 to 5 in step order. ItemVariations through ManualStyle mirror the flags in
    /// ItemConfigurationNextActions.
    /// </summary>
    public enum ConfigurationMasterStepType
    {
        [Description("Select Item")]
        SelectItem = 0,
        [Description("Resolve Dimension")]
        ResolveDimension = 1,
        [Description("Item Variations")]
        ItemVariations = 2,
        [Description("Related Items")]
        RelatedItems = 3,
        [Description("Substituted Items")]
        SubstitutedItems = 4,
        [Description("Manual Style")]
        ManualStyle = 5,

        /// <summary>
        /// Dimension through FilteredByItemSetsDefaulted carry explicit values 6 to 12, continuing
        /// the count past ManualStyle, so each keeps its number if members are inserted between
        /// them.
        /// </summary>
        [Description("Dimension")]
        Dimension = 6,
        [Description("Variation")]
        Variation = 7,
        [Description("General")]
        General = 8,
        [Description("Measurement")]
        Measurement = 9,
        [Description("Item Property")]
        ItemProperty = 10,
        [Description("Label")]
        Label = 11,
        [Description("Filtered By Item Sets Defaulted")]
        FilteredByItemSetsDefaulted = 12
    }
}
