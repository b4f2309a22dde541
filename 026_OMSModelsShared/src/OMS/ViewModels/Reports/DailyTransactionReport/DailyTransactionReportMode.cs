namespace OMS.ViewModels.Reports.DailyTransactionReport;

/// <summary>
/// Default is zero, so an unset field is the default mode.
/// </summary>
public enum DailyTransactionReportMode
{
    Default = 0,
    POS = 1,
    Ecommerce = 2,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Pos = POS,
    Ecp = 3,
    CashRegister = 4,
    Normal = 5
}
