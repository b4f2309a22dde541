namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ItemOverviewTabMenu
    {
        InStock,
        Received,
        Sold,
        Allocated,
        Available,
        Slt,
        IncomingPo,
        NotReserved,
        SoDraftQty,
        TransactionHistory,
        LocationsInfo,
        Cost,
        InTransit,
        SalesInsight,

        InSlt = 14,
        InventoryTransactionHistory = 15,
        ItemDraftPo = 16,
        ItemInTransit = 17,
        MainView = 18,
        OnDraftSo = 19,
        SoDraft = 20,
        SoldByWarehouseItem = 21,
        SoldItems = 22,
        TransactionsCostHistory = 23,
    }
}
