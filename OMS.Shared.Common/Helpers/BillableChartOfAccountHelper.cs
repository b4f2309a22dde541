/*
 * Decides whether a chart-of-accounts type can be billed: only the three types in
 * BillableAccountTypes qualify, and a missing type is never billable.
 */
using OMS.Shared.Common.Enums.ChartOfAccounts;
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers
{
    public static class BillableChartOfAccountHelper
    {
        private static readonly IList<DefaultAccountTypes> BillableAccountTypes = new List<DefaultAccountTypes>
        {
            DefaultAccountTypes.Expense,
            DefaultAccountTypes.OtherExpense,
            DefaultAccountTypes.CostOfGoodsSold

        };

        public static bool IsBillable(DefaultAccountTypes? chartOfAccountType)
        {
            if (!chartOfAccountType.HasValue)
            {
                return false;
            }

            return BillableAccountTypes.Contains(chartOfAccountType.Value);
        }
    }
}
