using OMS.Models.Shared;
using OMS.Remote.Enums;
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

        /// <summary>
        /// Registers this machine's station id and label with the printer settings on the server.
        /// </summary>
        Task RegisterNewStationConnectionToPrinterSetting(TerminalType terminalType, Guid? printStationId, string printStationLabel,
            bool isPrintStation, bool isActive, bool isExistingStation);
    }
}
