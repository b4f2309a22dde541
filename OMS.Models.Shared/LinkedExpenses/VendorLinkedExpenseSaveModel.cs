using System.Collections.Generic;

namespace OMS.Models.Shared.LinkedExpenses
{
    /// <summary>
    /// Request body for vendor-credit linked expenses; both target ids may be null.
    /// </summary>
    public class VendorLinkedExpenseSaveModel
    {
        /// <summary>
        /// list of linked expenses
        /// </summary>
        public IList<VendorLinkedExpenseDto> Expenses { get; set; }

        /// <summary>
        /// id of item on which expenses will be saved
        /// </summary>
        public long? VendorCreditItemId { get; set; }

        /// <summary>
        /// id of Vendor Credit expense
        /// </summary>
        public long? VendorCreditExpenseId { get; set; }
    }
}
