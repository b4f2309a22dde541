/*
 * Describes one expense line of a bill: the account it posts to, an optional amount and memo, a
 * customer with a billable flag, and links to a quote request, expenses, orders and an expense
 * record, plus an auto-apply flag for landed cost.
 */
using System.Collections.Generic;

using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Interfaces.DynamicDictionary;

namespace OMS.Domain.Models.Bill
{
    public class BillExpenseModel : IdModel,
        IDynamicDictionaryClassSingleRelation
    {
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public decimal? Amount { get; set; }
        public string Memo { get; set; }
        public CustomerShortDto Customer { get; set; }
        public bool Billable { get; set; }
        public long? LinkedQuoteRequestId { get; set; }
        public IList<string> LinkedExpenses { get; set; }
        public IList<ExpenseItemModel> CreateLinkedExpenses { get; set; }
        public IList<NameDto> LinkedOrders { get; set; }
        public long? CltExpenseId { get; set; }
        public bool AutoApplyLandedCost { get; set; }

        /// <summary>
        /// Satisfies the single-relation dynamic dictionary interface declared on the class.
        /// </summary>
        public NameDescriptionDto DynamicDictionaryClass { get; set; }
    }
}
