/*
 * What an expense is linked to. Values 0 to 4 are implicit, and 5 to 8 continue them explicitly.
 */
namespace OMS.Models.Shared.Enums.Item;

public enum LinkedExpensesTypes
{
    None,
    BillItem,
    BillExpense,
    SalesOrder,
    PurchaseOrder,

    Item = 5,
    OrderExpenses = 6,
    PayableToHerSide = 7,
    ReceivableFromHerSide = 8,
}
