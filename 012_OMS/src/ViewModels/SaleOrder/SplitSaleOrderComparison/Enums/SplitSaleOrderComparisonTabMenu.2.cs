namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Enums
{
    public enum SplitSaleOrderComparisonTabMenu
    {
        Items,
        Customers
    }
}
