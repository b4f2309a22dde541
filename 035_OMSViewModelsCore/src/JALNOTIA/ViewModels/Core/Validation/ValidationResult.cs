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

    // Other names of Successful.
    NoError = Successful,
    NoErrors = Successful,
    Succeeded = Successful,
    Ok = Successful,
    OK = Successful,
    NoIssue = Successful,
    None = Successful,

    // Other names of Fail.
    Failed = Fail,
    ManualValidationFail = Fail,
    HavingErrors = Fail,
}
