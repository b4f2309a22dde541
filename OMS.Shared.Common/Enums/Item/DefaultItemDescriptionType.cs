/*
 * Lists the kinds of default item description, each labelled through attributes; the first six
 * members carry both a Name and an upper-case Description, while the rest carry only a
 * Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum DefaultItemDescriptionType
{
	[Name("DESCRIPTION")]
	[Description("DESCRIPTION")]
	Primary = 0,

	/// <summary>
	/// Secondary has the description DESCRIPTION, so only its Name tells it apart from Primary.
	/// </summary>
	[Name("SECONDARY")]
	[Description("DESCRIPTION")]
	Secondary = 1,
	[Name("COMMON")]
	[Description("COMMON")]
	Common = 2,
	[Name("DEFAULT INFO")]
	[Description("DEFAULT INFO")]
	DefaultInfo = 3,
	[Name("UNSET")]
	[Description("UNSET")]
	Unset = 4,
	[Name("NOTES")]
	[Description("NOTES")]
	Notes = 5,
	/// <summary>
	/// Values jump from 5 to 7 here and from 9 to 12 below, so 6, 10 and 11 name no member.
	/// </summary>
	[Description("Purchasing")]
	Purchasing = 7,
	[Description("Item")]
	Item = 8,
	/// <summary>
	/// None is 9, not zero, so the enum's default value is Primary rather than None.
	/// </summary>
	[Description("None")]
	None = 9,
	[Description("Manual")]
	Manual = 12,
	[Description("Standard")]
	Standard = 13,
	[Description("Item No")]
	ItemNo = 14,
	[Description("Sale Item")]
	SaleItem = 15,
	[Description("Order Line")]
	OrderLine = 16,
}
