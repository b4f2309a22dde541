/*
 * Extends BaseFilter with deposit search criteria: number, a date range, target account and a
 * not-synced flag.
 */
using System;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Deposit
{
    public class DepositFilterModel : BaseFilter
    {
        public string DepositNumber { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public long? ToChartOfAccountId { get; set; }

        /// <summary>
        /// A plain bool defaulting to false, so an unset value and an explicit false look the same.
        /// </summary>
        public bool NotSynced { get; set; }
    }
}
