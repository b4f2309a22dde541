/*
 * Declares three enums, labelling their members with Name and Description text: the preview list
 * entries, the rotation basis and the target mode. In all three, None is 0 and therefore the
 * default value. Gaps appear only where a member is pinned: ItemsExpected at 31 and NotConfigured
 * at 4.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount
{
	public enum CycleCountPreviewList
	{
		[Name("")]
		[Description("")]
		None,
		[Name("Eligible")]
		[Description("Eligible")]
		Units,
		[Name("Physical count rows")]
		[Description("Physical count rows")]
		Rows,
		[Name("Rows with stock")]
		[Description("Rows with stock")]
		PositiveRows,
		[Name("Zero-stock rows")]
		[Description("Zero-stock rows")]
		ZeroRows,
		[Name("Negative-inventory rows")]
		[Description("Negative-inventory rows")]
		NegativeRows,
		[Name("Never counted")]
		[Description("Never counted")]
		NeverCountedRows,
		[Name("Already being counted")]
		[Description("Already being counted")]
		AlreadyBeingCounted,
		[Name("Items needing attention")]
		[Description("Items needing attention")]
		Attention,
		[Name("In today's run")]
		[Description("In today's run")]
		NextRunUnits,
		[Name("Count rows in today's run")]
		[Description("Count rows in today's run")]
		NextRunRows,
		[Name("Count sheets")]
		[Description("Count sheets")]
		Sheets,
		[Name("Matching items")]
		[Description("Matching items")]
		MatchedItems,
		[Name("New shelf count lines")]
		[Description("New shelf count lines")]
		NextRunKnownLocationRows,
		[Name("Find Item tasks")]
		[Description("Find Item tasks")]
		NextRunFindItemTasks,

		[Description("Items Expected")]
		ItemsExpected = 31,
	}

	public enum CycleCountRotationBasis
	{
		[Name("Choose Items or Locations")]
		[Description("Choose Items or Locations")]
		None,
		[Name("Items")]
		[Description("Items")]
		Items,
		[Name("Locations")]
		[Description("Locations")]
		Locations,

	}

	public enum CycleCountTargetMode
	{
		[Name("")]
		[Description("")]
		None,
		[Name("Fixed Daily Count")]
		[Description("Fixed Daily Count")]
		FixedDailyCount,
		[Name("Full Count Target Period")]
		[Description("Full Count Target Period")]
		FullCoveragePeriod,

		[Description("Not Configured")]
		[Name("Not Configured")]
		NotConfigured = 4,
	}
}
