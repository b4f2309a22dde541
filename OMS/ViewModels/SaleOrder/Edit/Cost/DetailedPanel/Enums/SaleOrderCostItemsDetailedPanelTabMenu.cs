/*
 * Tabs of the sale order cost items detailed panel, from cost details to channel fees.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums;

public enum SaleOrderCostItemsDetailedPanelTabMenu
{
    CostDetails = 0,

    EstimateLabor = 1,

    OtherCost = 2,

    Commission = 3,

    SalePrice = 4,

    ChannelFees = 4
}
