using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for the user task updates hub.
    /// </summary>
    public interface IUserTaskHub : IHub
    {
    }
}
