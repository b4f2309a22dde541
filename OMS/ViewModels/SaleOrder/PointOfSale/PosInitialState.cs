using System;
using OMS.Domain.Models.SaleOrders;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    /// <summary>
    /// The pick state of the point-of-sale order as last taken from its model; UpdateFromSource
    /// takes it again after the server changed the order.
    /// </summary>
    public class PosInitialState
    {
        public PosInitialState(Func<SaleOrderModel> source)
        {
            UpdateFromSource = () =>
            {
                var model = source();
                EmailTrackerUID = model?.EmailTrackerUID;
                OrderStatusTypeName = model?.OrderStatusTypeName;
            };
            UpdateFromSource();
        }

        public string EmailTrackerUID { get; private set; }

        public string OrderStatusTypeName { get; private set; }

        public Action UpdateFromSource { get; }
    }
}
