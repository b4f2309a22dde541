/*
 * Adds case-label size lists to the base form-builder item.
 */
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.Models.Shared.Settings.FormBuilder
{
    public class FormBuilderCaseLabelSettingsItemModel : FormBuilderSettingsItemModelBase
    {
        /// <summary>
        /// All offered sizes; the selected list below is not checked against it.
        /// </summary>
        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorOptions { get; set; }
        public IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorSelectedOptions { get; set; }
    }
}
