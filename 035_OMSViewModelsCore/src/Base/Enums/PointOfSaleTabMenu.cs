namespace OMS.ViewModels.Core.Base.Enums
{
    /// <summary>
    /// Point of sale tabs; None means no tab is selected.
    /// </summary>
    public enum PointOfSaleTabMenu
    {
        None,
        PointOfSale,
        LoadOrders,
        LoadDrafts,
        LoadHold,
        GiftCards,
        SoldQty,
        OfflineOrders,
        Vouchers,
        SalesByItemDetail,
        Dashboard,
        LoadOpenOrders,

        GiftCardSearchTab = 12,
        ItemSoldQtyTab = 13,
        LoadDraftsTab = 14,
        LoadHoldTab = 15,
        LoadOpenOrdersTab = 16,
        OfflineOrdersTab = 17,
        OrderItems = 18,
        OrdersTab = 19,
        PointOfSaleTab = 20,
        SalesByItemDetailTab = 21,
        Shipped = 22,
        Unapproved = 23,
        VoucherSearchTab = 24,
    }
}
