/*
 * Daily transaction report modes. An unset value reads as Default, which is zero.
 */
namespace OMS.ViewModels.Reports.DailyTransactionReport;

public enum DailyTransactionReportMode
{
    Default = 0,
    POS = 1,
    Ecommerce = 2,
}
