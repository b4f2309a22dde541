/*
 * Order through ProfitAndLoss are 0–3; no member has 4, and PickUpsAndDelivery starts at 5.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BillEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        ProfitAndLoss,

        PickUpsAndDelivery = 5,
        Expenses = 6,
        Notes = 7,
        Tasks = 8,
    }
}
