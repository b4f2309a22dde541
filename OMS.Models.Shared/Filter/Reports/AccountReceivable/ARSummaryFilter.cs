/*
 * Holds AR summary report values on BaseReportFilter: id lists, a customer name, many bool
 * switches and an amount.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Reports.AccountReceivable
{
    public class ARSummaryFilter : BaseReportFilter
    {
        public string CustomerName { get; set; }

        /// <summary>
        /// OnlyOpenBalance and the other bools not named Show have no initializer and start false.
        /// </summary>
        public bool OnlyOpenBalance { get; set; }

        /// <summary>
        /// The seven Show switches from ShowCurrent to ShowBalanceOver90 all start true, so a new
        /// filter or a JSON body that omits them has every one on.
        /// </summary>
        public bool ShowCurrent { get; set; } = true;

        public bool ShowBalance31 { get; set; } = true;

        public bool ShowBalance50 { get; set; } = true;

        public bool ShowBalance60 { get; set; } = true;

        public bool ShowBalance80 { get; set; } = true;

        public bool ShowBalance90 { get; set; } = true;

        public bool ShowBalanceOver90 { get; set; } = true;

        public IList<long> SalesRepIds { get; set; }

        public IList<long> AltSalesRepIds { get; set; }

        public IList<long> CustomerTypeIds { get; set; }

        public bool ExcludeInReviewInvoicesFromPaymentTransactions { get; set; }

        public bool IncludeProformaInvoices { get; set; }

        public bool IncludeInReviewInvoices { get; set; }

        public bool ExcludeInActiveCustomers { get; set; }

        public bool DontShowParents { get; set; }

        public bool IsSalesAgingReport { get; set; }

        public bool ViewAll { get; set; }

        public bool ShowOnlyPastDue { get; set; }

        public bool ShowOnlyCreditBalances { get; set; }

        public bool ShowOverThreshold { get; set; }

        /// <summary>
        /// A decimal, so it starts at 0 when unset. It sits apart from ShowOverThreshold, and
        /// nothing here ties the two.
        /// </summary>
        public decimal OverThresholdAmount { get; set; }
        
        public bool IncludeDescendants { get; set; }
    }
}
