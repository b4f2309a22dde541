using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

/// <summary>
/// How far the Short-Shipped recount has got with one pick discrepancy.
/// </summary>
public enum InventoryCountDiscrepancyStage
{
	/// <summary>
	/// Reported by picking; the remaining quantity may still be picked.
	/// </summary>
	[Name("Provisional")]
	[Description("Reported by picking; the remaining quantity may still be picked")]
	Provisional = 0,

	/// <summary>
	/// The fulfilment is final, and the reported discrepancy STANDS.
	/// </summary>
	[Name("Final")]
	[Description("The fulfilment was finalized and the discrepancy stands")]
	Final = 1,

	/// <summary>
	/// The missing quantity was fulfilled before finalization, so no recount is needed.
	/// </summary>
	[Name("Resolved Before Finalization")]
	[Description("The missing quantity was fulfilled before finalization, so no recount is needed")]
	ResolvedBeforeFinalization = 2,

	/// <summary>
	/// Raised on a transfer order, which the Short-Shipped program does not
	/// track, so it is recorded as what it is and not raised.
	/// </summary>
	[Name("Not Fulfilment Tracked")]
	[Description("Raised on a transfer order, which the Short-Shipped program does not track")]
	NotFulfilmentTracked = 3
}
