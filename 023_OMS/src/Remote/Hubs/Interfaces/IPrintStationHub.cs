using OMS.Models.Shared;
using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for a hub that relays print messages to a print station.
    /// </summary>
    public interface IPrintStationHub : IHub
    {
        /// <summary>
        /// Sends one print message through the hub connection.
        /// </summary>
        Task PrintMessage(PrintMessageDto message);
    }
}
