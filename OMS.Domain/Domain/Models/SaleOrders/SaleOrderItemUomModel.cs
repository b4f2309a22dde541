/*
 * Holds a sale order line's figures as plain settable values: a rate, several cost and lettered
 * sales price figures, stock and incoming quantities, weight, and ordered, shipped, original and
 * invoiced quantities, with per-level rates in PriceLevelRates. Every number is nullable, so null
 * means no value rather than zero.
 */
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Domain.Models.SaleOrders
{
	public class SaleOrderItemUomModel
	{
		public decimal? Rate { get; set; }
		public decimal? ItemCost { get; set; }
		public decimal? AvgCost { get; set; }
		public decimal? ListCost { get; set; }
		public decimal? SalesPriceA { get; set; }
		public decimal? SalesPriceB { get; set; }
		public decimal? SalesPriceC { get; set; }
		public decimal? SalesPriceCustom { get; set; }
		public decimal? IncomingPoQty { get; set; }
		public decimal? InStockQty { get; set; }
		public decimal? Weight { get; set; }
		public decimal? Ordered { get; set; }
		public decimal? Shipped { get; set; }
		public decimal? OriginalQty { get; set; }
		public decimal? InvoiceQty { get; set; }

		public IList<UomSaleItemPriceLevel> PriceLevelRates { get; set; }
	}
}
