/*
 * A count request is open (0), closed (1) or complete (2).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum InventoryCountRequestStatus
{
	[Description("Open")]
	Open = 0,

	[Description("Closed")]
	Closed = 1,

	[Description("Complete")]
	Complete = 2,
}
