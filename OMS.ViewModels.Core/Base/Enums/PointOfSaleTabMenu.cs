/*
 * Point-of-sale tabs: None through LoadOpenOrders take 0 to 11, while OrderItems, Shipped and
 * Unapproved are pinned at 18, 22 and 23.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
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

        OrderItems = 18,
        Shipped = 22,
        Unapproved = 23,
    }
}
