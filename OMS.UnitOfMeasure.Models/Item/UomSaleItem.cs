/*
 * Sale line values that depend on the unit of measure: rate, cost figures, three named sale prices
 * plus a custom one, landed cost, stock and order quantities, weight and a list of per-price-level
 * rates. The second class holds one price level's sales price, discounted price and level type,
 * and carries its own UnitOfMeasureId, so each level can name its unit apart from the parent item.
 * Every field of the first class is nullable.
 */
using System.Collections.Generic;

using OMS.Server.UnitOfMeasure.UomObjects;
using OMS.Shared.Common.Enums;

namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomSaleItem : IUomSaleItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? Rate { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? AvgCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? SalesPriceA { get; set; }

        public decimal? SalesPriceB { get; set; }

        public decimal? SalesPriceC { get; set; }

        public decimal? SalesPriceCustom { get; set; }

        public decimal? LandedCostAmount { get; set; }

        public decimal? IncomingPoQty { get; set; }

        public decimal? InStockQty { get; set; }

        public decimal? AvailableInStock { get; set; }

        public decimal? Ordered { get; set; }

        public decimal? Shipped { get; set; }

        public decimal? OriginalQty { get; set; }

        public decimal? Weight { get; set; }

        public decimal? InvoiceQty { get; set; }

        public IList<UomSaleItemPriceLevel>? PriceLevelRates { get; set; }
    }
}

namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomSaleItemPriceLevel : IUomSellingItemPriceLevel
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal SalesPrice { get; set; }

        public decimal DiscountedSalesPrice { get; set; }

        public PriceLevelType PriceLevelType { get; set; }
    }
}
