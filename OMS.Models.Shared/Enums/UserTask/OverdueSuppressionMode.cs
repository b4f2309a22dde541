/*
 * How overdue suppression is set: cleared, for two hours, or until a date, numbered 0 to 2.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum OverdueSuppressionMode
{
    Clear,
    TwoHours,
    UntilDate
}
