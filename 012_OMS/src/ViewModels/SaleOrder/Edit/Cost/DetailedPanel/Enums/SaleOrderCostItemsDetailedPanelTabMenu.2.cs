namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums
{
    public enum SaleOrderCostItemsDetailedPanelTabMenu
    {
        CostDetails,
        EstimateLabor,
        OtherCost,
        Commission,
        SalePrice,
        ChannelFees = 4
    }
}
