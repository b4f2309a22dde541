using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Whether a quote is still being prepared or has been completed.
/// </summary>
public enum QuoteDraftStatus
{
    [Description("Draft")]
    Draft = 0,
    [Description("Completed")]
    Completed = 1
}
