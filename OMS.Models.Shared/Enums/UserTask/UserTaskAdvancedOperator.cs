/*
 * Comparison operators for advanced task filter conditions, numbered 0 to 17; they cover list
 * inclusion, text, date range and emptiness tests.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskAdvancedOperator
{
    None = 0,
    IncludesAnyOf = 1,
    IncludesAllOf = 2,
    ExcludesAnyOf = 3,
    Contains = 4,
    DoesNotContain = 5,
    Equals = 6,
    DoesNotEqual = 7,
    StartsWith = 8,
    Is = 9,
    Before = 10,
    After = 11,
    Between = 12,
    IsOneOf = 13,
    IsAnyOf = 14,
    IsNotAnyOf = 15,
    IsEmpty = 16,
    IsNotEmpty = 17
}
