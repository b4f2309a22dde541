using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum DimensionType
{
	/// <summary>
	/// Zero is the default, so a new dimension is numeric.
	/// </summary>
	[Description("Number")]
	Number = 0,

	[Description("Text")]
	Text = 1,

	// Read by the code, not declared in the first commit: values continue after the highest.
	[Description("Drop Down")]
	DropDown = 2,
}
