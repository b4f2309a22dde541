namespace OMS.ViewModels.Core.Validation;

/// <summary>
/// Validation outcome; only Fail counts as a hard error, while Warning sits between the two.
/// </summary>
public enum ValidationResult
{
    Successful,
    Success = Successful,
    Valid = Successful,
    Warning,
    Fail,
    WithErrors = Fail,
    Invalid = Fail,
    Error = Fail,
    HasErrors = Fail,
    HasError = Fail,

    // Read by the code, not declared in the first commit: other names of Successful.
    NoError = Successful,
    NoErrors = Successful,
    Succeeded = Successful,
    Ok = Successful,
    OK = Successful,
    NoIssue = Successful,
    None = 3,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Failed = 4,
    ManualValidationFail = 5,
    HavingErrors = 6,
}
