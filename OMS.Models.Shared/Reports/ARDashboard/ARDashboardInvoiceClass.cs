/*
 * Classifies invoices on the AR dashboard. Members are declared out of numeric order: Partial is 2
 * and Skipped is 1.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports.ARDashboard
{
    /// <summary>
    /// Invoice class for the AR Dashboard.
    /// </summary>
    public enum ARDashboardInvoiceClass
    {
        [Description("Open (Full)")]
        [Name("OpenFull")]
        OpenFull = 0,

        [Description("Partial")]
        [Name("Partial")]
        Partial = 2,

        [Description("Skipped")]
        [Name("Skipped")]
        Skipped = 1,
    }
}
