/*
 * Adds pallet-label size lists to the base form-builder item.
 */
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.Models.Shared.Settings.FormBuilder
{
    public class FormBuilderPalletLabelSettingsItemModel : FormBuilderSettingsItemModelBase
    {
        /// <summary>
        /// All offered sizes; the selected list below is not checked against it.
        /// </summary>
        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorOptions { get; set; }
        public IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorSelectedOptions { get; set; }
    }
}
