using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for the call events hub.
    /// </summary>
    public interface ICallHub : IHub
    {
    }
}
