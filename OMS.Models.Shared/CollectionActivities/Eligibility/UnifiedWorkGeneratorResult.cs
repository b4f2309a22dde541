/*
 * Plain counters filled in by a bulk generator run; every count starts at zero and both flags
 * start false until set.
 */
namespace OMS.Models.Shared.CollectionActivities.Eligibility;

/// <summary>
/// Counters for one bulk generator run.
/// </summary>
public class UnifiedWorkGeneratorResult
{
    public int CustomersEvaluated { get; set; }
    public int Created { get; set; }
    public int ToppedUp { get; set; }
    public int Skipped { get; set; }
    public int Failed { get; set; }
    public bool EnabledByFlag { get; set; }
    public bool Throttled { get; set; }
}
