/*
 * One expense line of a vendor credit save: account, amount, memo, optional billable customer and
 * the linked expenses to create.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Save;

public class VendorCreditExpenseContract : IdModel
{
    public long? ChartOfAccountId { get; set; }
    public decimal Amount { get; set; }
    public string Memo { get; set; }
    public long? CustomerId { get; set; }
    public bool Billable { get; set; }
    public IList<VendorLinkedExpenseDto> CreateLinkedExpenses { get; set; }
}
