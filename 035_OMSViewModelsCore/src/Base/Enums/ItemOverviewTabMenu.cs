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

        // Read by the code, not declared in the first commit: values continue after the highest.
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
