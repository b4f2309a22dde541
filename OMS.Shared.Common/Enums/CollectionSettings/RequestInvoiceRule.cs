/*
 * Which invoices a request includes. Values start at 3, the second member takes 4 implicitly, and
 * there is no zero member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum RequestInvoiceRule
    {
        [Description("Becoming due this week")]
        DueThisWeek = 3,
        [Description("All Prior To Statement Including Current")]
        AllPriorToStatementIncludingCurrent,
    }
}
