/*
 * Expense line of a vendor credit: an account, an optional amount, a memo, a customer and a
 * billable flag, linked expenses as strings and expense items to create, plus the attention-needed
 * reason with its creation date and user name.
 */
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using System;
using System.Collections.Generic;
namespace OMS.Domain.Models.VendorCredit;

public class VendorCreditExpenseModel : IdModel
{
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public decimal? Amount { get; set; }

    public string Memo { get; set; }

    public CustomerShortDto Customer { get; set; }

    public bool Billable { get; set; }
    public IList<string> LinkedExpenses { get; set; }
    public IList<ExpenseItemModel> CreateLinkedExpenses { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }
}
