/*
 * Two states of a consignment: in progress (0) or done (1).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Invoice;

public enum ConsignmentStatus
{
	[Description("In Progress")]
	InProgress = 0,

	[Description("Done")]
	Done = 1,
}
