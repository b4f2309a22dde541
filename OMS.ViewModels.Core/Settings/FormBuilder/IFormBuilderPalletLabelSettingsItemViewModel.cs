/*
 * Pallet label settings item: its FormBuilderPalletLabelSettingsItemModel plus the available and
 * selected pallet-label sizes for PDF display, both held as lists of selector items.
 */
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IFormBuilderPalletLabelSettingsItemViewModel : IFormBuilderSettingsItemViewModelBase
{
    FormBuilderPalletLabelSettingsItemModel Model { get; set; }

    IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorOptions { get; set; }

    IList<DisplaySelectorPalletLabelSizeItemModel> PalletLabelDisplayOnPdfSelectorSelectedOptions { get; set; }
}
