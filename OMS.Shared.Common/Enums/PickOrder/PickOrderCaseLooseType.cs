/*
 * Whether a pick is in cases or loose; None has an empty Name.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.PickOrder;

public enum PickOrderCaseLooseType
{
	[Name("")]
	None,
	[Name("Cases")]
	Case,
	[Name("Loose")]
	Loose,
}
