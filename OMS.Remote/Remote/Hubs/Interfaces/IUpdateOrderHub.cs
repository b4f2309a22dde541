/*
 * Hub contract for sending an order-update model to the server.
 */
using OMS.Models.Shared.Hubs;
using OMS.Remote.Hubs.Base;

namespace OMS.Remote.Hubs.Interfaces
{
    public interface IUpdateOrderHub : IHub
    {
        Task OrderUpdated(UpdateOrderHubModel model);
    }
}
