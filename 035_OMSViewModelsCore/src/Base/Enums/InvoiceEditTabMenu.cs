namespace OMS.ViewModels.Core.Base.Enums
{
    public enum InvoiceEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        Cost,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Details = 4,
        Items = 5,
    }
}
