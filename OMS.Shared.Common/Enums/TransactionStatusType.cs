using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Which transactions a sales report covers by their status.
/// </summary>
public enum TransactionStatusType
{
    [Description("All")]
    All = 0,
    [Description("Open")]
    Open = 1,
    [Description("Closed")]
    Closed = 2,
}
