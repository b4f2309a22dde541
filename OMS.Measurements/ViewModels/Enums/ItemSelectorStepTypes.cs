/*
 * Lists the item selector's step kinds, each with its display text in a Description attribute.
 */
using System.ComponentModel;

namespace OMS.Measurements.ViewModels.Enums
{
    public enum ItemSelectorStepTypes
    {
        [Description("None")]
        None,

        [Description("Select Item Set")]
        SelectItemSet,

        [Description("Select Values")]
        SelectItemConfigurator,
        [Description("Select Dimensions")]
        SelectDimensions,

        /// <summary>
        /// The first four members take 0 to 3 implicitly, so Default continues the sequence at 4,
        /// and the values after it are set explicitly.
        /// </summary>
        [Description("Default")]
        Default = 4,
        [Description("Item No Configuration")]
        ItemNoConfiguration = 5,
        [Description("Configuration List")]
        ConfigurationList = 6,
        [Description("Item Configuration")]
        ItemConfiguration = 7
    }
}
