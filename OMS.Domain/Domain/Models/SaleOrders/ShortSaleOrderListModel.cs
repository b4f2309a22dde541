/*
 * A list row pairing the inherited id with a customer name, SONumber and an optional shipment
 * date.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder;

namespace OMS.Domain.Models.SaleOrders
{
    public class ShortSaleOrderListModel : IdModel
    {
        public string CustomerName { get; set; }

        public string SONumber { get; set; }

        public DateTime? ShipmentDate { get; set; }
    }
}
