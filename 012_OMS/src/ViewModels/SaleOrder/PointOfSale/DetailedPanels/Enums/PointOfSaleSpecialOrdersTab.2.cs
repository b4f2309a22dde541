namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Enums
{
    public enum PointOfSaleSpecialOrdersTab
    {
        SaleOrders,
        SpecialOrders
    }
}
