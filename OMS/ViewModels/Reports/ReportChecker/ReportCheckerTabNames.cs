/*
 * Report checker tabs for sale order and invoice sales, captioned by Description.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Reports.ReportChecker;

public enum ReportCheckerTabNames
{
    [Description("SO SALES")]
    SoSales = 0,

    [Description("INVOICE SALES")]
    InvoiceSales = 1
}
