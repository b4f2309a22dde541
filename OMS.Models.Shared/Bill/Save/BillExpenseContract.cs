/*
 * Describes one expense line of a bill being saved: account, amount and memo, billable-expense
 * details, linked expenses to create, and landed-cost options. Id and BillId are nullable, so a
 * line can arrive without either.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces.DynamicDictionary;

namespace OMS.Models.Shared.Bill.Save
{
    public class BillExpenseContract : IDynamicDictionaryClassSingleRelation
    {
        public long? Id { get; set; }
        public long? BillId { get; set; }
        public long? ChartOfAccountId { get; set; }
        public decimal Amount { get; set; }
        public string? Memo { get; set; }

        #region Billable Expense

        public long? CustomerId { get; set; }
        public bool Billable { get; set; }
        public long? LinkedQuoteRequestId { get; set; }

        #endregion

        public IList<LinkedExpenseDto> CreateLinkedExpenses { get; set; }
        public long? CltExpenseId { get; set; }

        #region LandedCost

        public bool AutoApplyLandedCost { get; set; }
        public NameDescriptionDto? DynamicDictionaryClass { get; set; }

        #endregion
    }
}
