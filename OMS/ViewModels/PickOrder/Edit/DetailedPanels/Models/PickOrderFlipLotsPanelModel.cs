/*
 * Passes one pick order item and its row number into the flip-lots panel.
 */
namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;

using OMS.Domain.Models.PickOrder;

public class PickOrderFlipLotsPanelModel
{
    public PickOrderItemModel? PickOrderItem { get; set; }
    public int RowNumber { get; set; }
}
