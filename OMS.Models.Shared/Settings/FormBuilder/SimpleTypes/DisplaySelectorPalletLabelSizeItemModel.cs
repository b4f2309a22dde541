/*
 * Selector option for pallet label sizes, built like the case label option, with equality
 * comparing Type only.
 */
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

public class DisplaySelectorPalletLabelSizeItemModel : DisplaySelectorItemModelBase<PalletLabelSize>
{
	public DisplaySelectorPalletLabelSizeItemModel()
	{
	}

	public DisplaySelectorPalletLabelSizeItemModel(PalletLabelSize type, string description)
	{
		Type = type;
		Description = description;
	}
}
