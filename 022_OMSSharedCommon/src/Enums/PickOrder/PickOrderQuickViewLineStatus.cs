using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.PickOrder;

/// <summary>
/// Implicit numbering from 0 in declaration order; reordering changes stored values.
/// </summary>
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
	LineAttention
}
