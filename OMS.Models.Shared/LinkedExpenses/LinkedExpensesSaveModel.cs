using System.Collections.Generic;
using OMS.Models.Shared.Enums.Item;

namespace OMS.Models.Shared.LinkedExpenses
{
    /// <summary>
    /// Request body that saves a bill item's linked expenses of one type.
    /// </summary>
    public class LinkedExpensesSaveModel
    {
        /// <summary>
        /// list of linked expenses
        /// </summary>
        public IList<LinkedExpenseDto> Expenses { get; set; }

        /// <summary>
        /// id of item on which expenses will be saved
        /// </summary>
        public long BillItemId { get; set; }

        /// <summary>
        /// expense type
        /// </summary>
        public LinkedExpensesTypes Type { get; set; }
    }
}
