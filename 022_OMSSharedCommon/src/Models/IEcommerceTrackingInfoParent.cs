namespace OMS.Shared.Common.Models;

/// <summary>
/// Parent that a tracking info child can ask to close.
/// </summary>
public interface IEcommerceTrackingInfoParent
{
    void Close();
}
