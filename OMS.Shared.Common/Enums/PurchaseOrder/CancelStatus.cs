using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// The answer of a confirmation before an order is deleted or saved: Saving goes on, Cancel stops.
/// </summary>
public enum CancelStatus
{
    [Description("Cancel")]
    Cancel = 0,
    [Description("Saving")]
    Saving = 1,
}
