/*
 * Report checker tabs, comparing sales orders with invoices, with upper-case display labels.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Reports.ReportChecker
{
    public enum ReportCheckerTabNames
    {
        [Description("SO SALES")]
        SoSales,
        [Description("INVOICE SALES")]
        InvoiceSales
    }
}
