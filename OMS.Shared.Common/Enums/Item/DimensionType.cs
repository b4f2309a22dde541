/*
 * The kind of value a dimension holds: a number, text or a drop-down choice.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum DimensionType
{
	[Description("Number")]
	Number = 0,

	[Description("Text")]
	Text = 1,

	[Description("Drop Down")]
	DropDown = 2,
}
