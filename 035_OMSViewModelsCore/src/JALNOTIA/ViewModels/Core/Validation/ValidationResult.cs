namespace OMS.ViewModels.Core.Validation;

/// <summary>
/// Validation outcome; only Fail counts as a hard error, while Warning sits between the two.
/// </summary>
public enum ValidationResult
{
    Successful,
    Success = Successful,
    Warning,
    Fail,

    // Read by the code, not declared in the first commit: values continue after the highest.
    NoError = 10,
    NoErrors = 11,
}
