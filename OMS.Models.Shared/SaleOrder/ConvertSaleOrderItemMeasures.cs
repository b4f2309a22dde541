/*
 * Pairs a sale item measure with the measure it is being converted from.
 */
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.SaleOrder
{
    public class ConvertSaleOrderItemMeasures
    {
        public UomSaleItem Measure { get; set; }
        public UomObject FromMeasure { get; set; }
    }
}
