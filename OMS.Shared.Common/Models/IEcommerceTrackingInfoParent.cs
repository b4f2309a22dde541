namespace OMS.Shared.Common.Models;

/// <summary>
/// Parent that a tracking info child can ask to close.
/// </summary>
public interface IEcommerceTrackingInfoParent
{
    void Close();

    /// <summary>
    /// The tracking info changed (a shipment was cancelled).
    /// </summary>
    void RaiseTrackingInfoChanged();

    /// <summary>
    /// The packages of the tracking info changed.
    /// </summary>
    void RaiseItemsChanged();
}
