/*
 * Action taken on the e-commerce safety stock of child items: none, enable and apply it, or
 * disable it and either keep or clear it.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum ECommerceSafetyStockChildrenAction
{
	[Name("None")]
	[Description("None")]
	None = 0,

	[Name("Enable And Apply")]
	[Description("Enable And Apply")]
	EnableAndApply = 1,

	[Name("Disable And Keep")]
	[Description("Disable And Keep")]
	DisableAndKeep = 2,

	[Name("Disable And Clear")]
	[Description("Disable And Clear")]
	DisableAndClear = 3,
}
