using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for the permission refresh hub.
    /// </summary>
    public interface IRefreshPermissionsHub : IHub
    {
    }
}
