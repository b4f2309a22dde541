namespace OMS.Models.Shared.Enums;

/// <summary>
/// Whether profit and loss uses estimated or actual cost.
/// </summary>
public enum ProfitAndLossCostType
{
    EstimatedCost,
    ActualCost,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Estimated = 3,
    Processed = 4,
    Actual = ActualCost,
}
