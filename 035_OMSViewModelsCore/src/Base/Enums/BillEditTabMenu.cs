namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BillEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        ProfitAndLoss,

        Items = 4,
        PickUpsAndDelivery = 5,
    }
}
