namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CustomerCreditEditTabMenu
    {
        Order,
        OrderItems,
        JournalEntry,
        // Read by the code, not declared in the first commit: values continue after the highest.
        Items = OrderItems,
    }
}
