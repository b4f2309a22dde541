using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for the user notifications hub.
    /// </summary>
    public interface IUserNotificationHub : IHub
    {
    }
}
