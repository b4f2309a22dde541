/*
 * General display selector option whose constructor forwards type and description to the base
 * class.
 */
namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;

public class DisplaySelectorItemModel : DisplaySelectorItemModelBase<DisplaySelectorType>
{
	public DisplaySelectorItemModel()
	{
	}

	public DisplaySelectorItemModel(DisplaySelectorType type, string description) : base(type, description)
	{
	}
}
