/*
 * Gives an order item a settable custom data model.
 */
using OMS.Models.Shared.Orders;

namespace OMS.Models.Shared.Interfaces
{
    public interface IBaseOrderItemCustomData
    {
        OrderItemCustomDataModel CustomData { get; set; }
    }
}
