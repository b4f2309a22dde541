using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    /// <summary>
    /// Contract for the report checker hub connection.
    /// </summary>
    public interface IReportCheckerHub : IHub
    {
        /// <summary>
        /// Returns the current connection id for this hub.
        /// </summary>
        string GetConnectionId();
    }
}
