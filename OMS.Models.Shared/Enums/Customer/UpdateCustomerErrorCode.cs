namespace OMS.Models.Shared.Enums.Customer;

/// <summary>
/// Problems found when a customer's quick-view edit is validated before it is saved.
/// </summary>
public enum UpdateCustomerErrorCode
{
    DuplicateCompanyName,
    DuplicateAccountNumber,
    DuplicateCustomerName,
    InvalidCreditLimit,
    InvalidDueDate,
    InvalidEmailFormat,
    DifferentParentCustomerSettings,
    InstalledIndicators
}
