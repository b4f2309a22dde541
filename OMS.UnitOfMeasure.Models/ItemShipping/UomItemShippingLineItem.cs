/*
 * Shipping line item: nullable cost, price and ordered, available and shipped quantities, with
 * three non-nullable sale prices that default to zero, all under one unit.
 */
namespace OMS.UnitOfMeasure.Models.ItemShipping
{
    public class UomItemShippingLineItem : IUomItemShippingLineItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? ItemPrice { get; set; }

        public decimal? OrderedQty { get; set; }

        public decimal? ShippingAvailable { get; set; }

        public decimal? ShippedQty { get; set; }

        public decimal SalesPriceA { get; set; }

        public decimal SalesPriceB { get; set; }

        public decimal SalesPriceC { get; set; }
    }
}
