namespace OMS.Models.Shared.Filter.Enums;

// Determines which Expense Template rows are returned by the dedicated Expense Template search endpoint.
public enum ExpenseTemplateSearchMode
{
    /// <summary>
    /// The default 0 returns only templates not linked to an item. Both must be asked for
    /// explicitly.
    /// </summary>
    NotLinkedToItem = 0,
    LinkedToItem = 1,
    Both = 2,

    OnlyExactTemplates = 3
}
