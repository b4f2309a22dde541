namespace OMS.Models.Shared.Hubs;

/// <summary>
/// Records which AR Dashboard domain an order mutation should refresh.
/// </summary>
public enum ArDashboardChangeKind
{
    /// <summary>
    /// None (0) means no dashboard domain needs refreshing.
    /// </summary>
    None = 0,
    CollectionActivity = 1,
    Payment = 2,
    Reconcile = 3
}
