/*
 * Links an item to an expense reference by type, with an optional id of its own and a selection
 * flag.
 */
using OMS.Models.Shared.Enums.Item;

namespace OMS.Models.Shared
{
    public class LinkedExpenseDto
    {
        public long? Id { get; set; }
        public long ItemId { get; set; }
        public long ExpenseReferenceId { get; set; }
        public LinkedExpensesTypes Type { get; set; }
        public bool IsSelected { get; set; }
    }
}
