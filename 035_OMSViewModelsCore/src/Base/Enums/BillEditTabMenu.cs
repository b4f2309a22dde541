namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BillEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        ProfitAndLoss,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Items = 4,
        PickUpsAndDelivery = 5,
    }
}
