/*
 * Selector option for case label sizes. Its constructor sets Type and Description itself, and
 * equality compares Type only.
 */
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

public class DisplaySelectorCaseLabelSizeItemModel : DisplaySelectorItemModelBase<CaseLabelSize>
{
	public DisplaySelectorCaseLabelSizeItemModel()
	{
	}

	public DisplaySelectorCaseLabelSizeItemModel(CaseLabelSize type, string description)
	{
		Type = type;
		Description = description;
	}
}
