/*
 * Carries the input for an assembly order action: the target order or item and their current
 * statuses, the chosen action and its display name, and the next step.
 */
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.AssemblyOrder;

namespace OMS.Domain.Models.ActionsManager.AssemblyOrder;

public class AssemblyOrderActionManagerInputModel
{
	/// <summary>
	/// Both ids are nullable, so either the order or one of its items may be left unset.
	/// </summary>
	public long? AssemblyOrderId { get; set; }

	public AssemblyOrderStatus AssemblyOrderStatus { get; set; }

	public long? AssemblyOrderItemId { get; set; }

	public AssemblyOrderItemStatus AssemblyOrderItemStatus { get; set; }

	public ActionType Action { get; set; }

	public string ActionDisplayName { get; set; }

	public ActionsManagerNextAction NextAction { get; set; }

	public bool CanSafeDecrease { get; set; }
}
