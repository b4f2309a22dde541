namespace OMS.Models.Shared.CashRegister.Report;

/// <summary>
/// Counts of closings in the draft, counted and completed stages for the end-of-day report.
/// </summary>
public class CashRegisterEndOfDayReportCounters
{
    public int DraftCount { get; set; }

    public int CountedCount { get; set; }

    public int CompletedCount { get; set; }

    /// <summary>
    /// Register sessions still open to be closed.
    /// </summary>
    public int TotalRegisterCloseOpen { get; set; }
}
