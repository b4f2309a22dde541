/*
 * Carries one option for the work orders list detailed panel: ExcludeNotLandedCostItems.
 */
namespace OMS.ViewModels.WorkOrder.DetailedPanels.Models;

public class WorkOrdersListDetailedPanelModel
{
    public bool ExcludeNotLandedCostItems { get; set; }
}
