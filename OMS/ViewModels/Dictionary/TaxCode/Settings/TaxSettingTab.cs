using System.ComponentModel;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings
{
    /// <summary>
    /// Setting groups for <see cref="TaxItemViewModel"/>
    /// </summary>
    public enum TaxSettingTab
    {
        /// <summary>
        /// Default
        /// </summary>
        [Description("Order Level")]
        OrderLevel = 0,

        /// <summary>
        /// Settings for item level tax codes
        /// </summary>
        [Description("Item Level")]
        ItemLevel = 1
    }
}
