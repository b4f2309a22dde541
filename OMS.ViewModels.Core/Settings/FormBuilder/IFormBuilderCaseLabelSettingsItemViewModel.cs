/*
 * Case label settings item: its FormBuilderCaseLabelSettingsItemModel plus the available and
 * selected case-label sizes for PDF display, both held as lists of selector items.
 */
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IFormBuilderCaseLabelSettingsItemViewModel : IFormBuilderSettingsItemViewModelBase
{
    FormBuilderCaseLabelSettingsItemModel Model { get; set; }

    IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorOptions { get; set; }

    IList<DisplaySelectorCaseLabelSizeItemModel> CaseLabelDisplayOnPdfSelectorSelectedOptions { get; set; }
}
