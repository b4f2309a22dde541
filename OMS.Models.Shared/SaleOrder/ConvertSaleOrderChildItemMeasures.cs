/*
 * Carries a set of sale order child items and the unit of measure they should be converted to.
 */
using System.Collections.Generic;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.SaleOrder
{
    public class ConvertSaleOrderChildItemMeasures
    {
        public IList<UomSaleChildItem> Items { get; set; }
        public long? NewUnitOfMeasureId { get; set; }
    }
}
