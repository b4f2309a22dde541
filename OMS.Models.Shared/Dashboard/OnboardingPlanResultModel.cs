/*
 * Carries an optional int value and two optional long results.
 */
namespace OMS.Models.Shared.Dashboard;

public class OnboardingPlanResultModel
{
    public int? Value { get; set; }
    public long? Result1 { get; set; }
    public long? Result2 { get; set; }
}
