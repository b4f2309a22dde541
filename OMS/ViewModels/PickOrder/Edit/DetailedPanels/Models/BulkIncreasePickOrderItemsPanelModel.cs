/*
 * Carries a pick order id, the next action for the actions manager, and the chosen pick order
 * items into a bulk-increase panel.
 */
namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;

public class BulkIncreasePickOrderItemsPanelModel
{
    public long? PickOrderId { get; set; }
    public OMS.Shared.Common.Enums.ActionsManager.ActionsManagerNextAction ActionsManagerNextAction { get; set; }
    public IList<OMS.Domain.Models.PickOrder.PickOrderItemModel> SelectedPickOrderItems { get; set; }
}
