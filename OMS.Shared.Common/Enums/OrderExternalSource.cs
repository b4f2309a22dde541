namespace OMS.Shared.Common.Enums;

/// <summary>
/// Where a document's money came from outside the program.
/// </summary>
public enum OrderExternalSource
{
    None = 0,
    CreditCardProcessor = 1,
}
