/*
 * Quick view line statuses with Name text for display; the first five take implicit values 0 to 4.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.PickOrder;

public enum PickOrderQuickViewLineStatus
{
	[Name("Not Started")]
	NotStarted,
	[Name("Picked")]
	Picked,
	[Name("Partial")]
	Partial,
	[Name("Not Found")]
	NotFound,
	[Name("Line Attn")]
	LineAttention,

	/// <summary>
	/// Jumps to 6 after LineAttention, which is implicitly 4, leaving 5 unassigned.
	/// </summary>
	[Name("Not Available")]
	NotAvailable = 6,
	[Name("Pending")]
	Pending = 7,
	[Name("Incomplete Pick")]
	IncompletePick = 8,
	[Name("Pick Completed")]
	PickCompleted = 9,
	[Name("Done")]
	Done = 10,
}
