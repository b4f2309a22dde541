/*
 * Pairs a sale order with the split mode to apply when copying it, plus an optional list of door
 * measurement requirements.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Measurements;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Managers.Models
{
    public class SplitSaleOrderCopyModel
    {
        public SaleOrderModel Model { get; set; }
        public SaleOrderSplitModeType SaleOrderSplitModeType { get; set; }
        public IList<DoorMeasurementItemModel>? Requirements { get; set; }
    }
}
