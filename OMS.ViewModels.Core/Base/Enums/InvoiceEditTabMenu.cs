/*
 * Order through Cost are 0–3; Details and Items continue at 4 and 5.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum InvoiceEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        Cost,

        Details = 4,
        Items = 5,
    }
}
