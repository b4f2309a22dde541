namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BillEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        ProfitAndLoss,
    }
}
