/*
 * Declares an empty view model class with no members or behavior.
 */
namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;

public class SaleOrderCostItemsDetailedPanelOtherCostViewModel
{
}
