/*
 * Three outcomes, where the implicit values are Successful 0, Warning 1 and Fail 2.
 */
namespace OMS.ViewModels.Core.Validation;

public enum ValidationResult
{
    Successful,
    Warning,
    Fail,
}
