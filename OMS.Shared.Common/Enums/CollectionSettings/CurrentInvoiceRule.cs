/*
 * Rules for which not-yet-due invoices join past-due ones; None keeps only the past-due invoices.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum CurrentInvoiceRule
    {
        [Description("Only past-due invoices")]
        None = 0,

        [Description("Also: invoices becoming due this week")]
        DueThisWeek = 1,

        [Description("Also: invoices becoming due this month")]
        DueThisMonth = 2,
        /// <summary>
        /// MonthOnly and WeekOnly take 3 and 4 implicitly.
        /// </summary>
        [Description("Month Only")]
        MonthOnly,
        [Description("Week Only")]
        WeekOnly,
    }
}
