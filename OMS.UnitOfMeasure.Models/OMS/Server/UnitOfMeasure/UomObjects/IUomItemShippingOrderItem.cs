/*
 * Shipping order item contract in the server namespace, built on IUomObject through the using
 * directive; among its cost and quantity members only ItemPrice is nullable.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Server.UnitOfMeasure.UomObjects
{
    public interface IUomItemShippingOrderItem : IUomObject
    {
        decimal ItemCost { get; set; }

        decimal? ItemPrice { get; set; }

        decimal OrderedQty { get; set; }

        decimal ShippingAvailableQty { get; set; }

        decimal ShippedQty { get; set; }
    }
}
