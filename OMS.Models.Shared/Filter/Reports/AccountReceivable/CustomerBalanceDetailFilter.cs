/*
 * Holds customer balance detail report values on BaseReportFilter and offers six static builders,
 * one per aging bucket. Each builder sets DateTo from its argument, turns its own bucket switch on
 * and the other five off, and leaves every other property at its default. ShowCurrent is not among
 * them, so it stays true from its initializer in every built filter. CustomerNameType is
 * JsonIgnore, so Newtonsoft never reads or writes it.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Reports.AccountReceivable
{
    public class CustomerBalanceDetailFilter : BaseReportFilter
    {
        public long? CustomerId { get; set; }

        /// <summary>
        /// All seven bucket switches start true, so a filter made with new has every one on, and
        /// the builders below turn off the ones they don't want.
        /// </summary>
        public bool ShowBalance31 { get; set; } = true;

        public bool ShowBalance50 { get; set; } = true;

        public bool ShowBalance60 { get; set; } = true;

        public bool ShowBalance80 { get; set; } = true;

        public bool ShowBalance90 { get; set; } = true;

        public bool ShowCurrent { get; set; } = true;

        public bool ShowBalanceOver90 { get; set; } = true;

        public bool IncludeInReviewInvoices { get; set; }

        public bool IncludeProformaInvoices { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> AltSalesRepIds { get; set; }

        public IList<long> CustomerTypeIds { get; set; }

        public bool IsCollectionReport { get; set; }

        /// <summary>
        /// Each pair joins an id to a BusinessObjectType, so equal ids of different types stay
        /// apart.
        /// </summary>
        public IList<KeyValuePair<long, BusinessObjectType>> IdTypes { get; set; }

        public bool OpenBalanceOnly { get; set; }

        public bool ExcludeChildren { get; set; }

        public bool ExcludeInReviewInvoicesFromPaymentTransactions { get; set; }

        /// <summary>
        /// Skipped by Newtonsoft both ways, so a JSON body can't set it and code must assign it.
        /// </summary>
        [JsonIgnore]
        public CustomerNameType CustomerNameType { get; set; }

        /// <summary>
        /// Example: BuildBalance31ReportFilter(d) gives DateTo = d, ShowBalance31 and ShowCurrent
        /// true, and the other five switches false. Setting ShowBalance31 true here only restates
        /// its default.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalance31ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = true,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };
        }

        /// <summary>
        /// Gives ShowBalance50 true with ShowCurrent left true, and DateTo is null when date is
        /// null.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalance50ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = false,
                ShowBalance50 = true,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };
        }

        /// <summary>
        /// Same pattern for the 60 bucket, and all lists and CustomerId stay null.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalance60ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = true,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };
        }

        /// <summary>
        /// Same pattern for the 80 bucket.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalance80ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = true,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };
        }

        /// <summary>
        /// Same pattern for the 90 bucket.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalance90ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = true,
                ShowBalanceOver90 = false
            };
        }

        /// <summary>
        /// Turns on ShowBalanceOver90 and off the five dated buckets, while ShowCurrent stays true.
        /// </summary>
        public static CustomerBalanceDetailFilter BuildBalanceOver90ReportFilter(DateTime? date)
        {
            return new CustomerBalanceDetailFilter
            {
                DateTo = date,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = true
            };
        }
    }
}
