/*
 * Tabs of the customer credit edit view, numbered 0 to 2 in order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CustomerCreditEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
    }
}
