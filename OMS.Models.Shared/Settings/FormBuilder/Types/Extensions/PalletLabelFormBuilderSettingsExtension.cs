/*
 * Extension that fills a pallet label settings model with its PDF display size options and a
 * default selection, using the same pattern as the case label methods.
 */
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

namespace OMS.Models.Shared.Settings.FormBuilder.Types.Extensions;

public static class PalletLabelFormBuilderSettingsExtension
{
	public static void SetupPalletLabelAllSizesSelectorOptions(this FormBuilderPalletLabelSettingsItemModel model)
	{
		if (model == null)
			return;

		// Only 4x6 is offered. The list is always replaced, and 4x6 is preselected only when no
		// selection exists yet.
		model.PalletLabelDisplayOnPdfSelectorOptions = [];
		model.PalletLabelDisplayOnPdfSelectorOptions.Add(new DisplaySelectorPalletLabelSizeItemModel(PalletLabelSize.Size40X60, "4.00 x 6.00"));

		if (model.PalletLabelDisplayOnPdfSelectorSelectedOptions == null)
		{
			model.PalletLabelDisplayOnPdfSelectorSelectedOptions = [];
			model.PalletLabelDisplayOnPdfSelectorSelectedOptions.Add(new DisplaySelectorPalletLabelSizeItemModel(PalletLabelSize.Size40X60, "4.00 x 6.00"));
		}
	}
}
