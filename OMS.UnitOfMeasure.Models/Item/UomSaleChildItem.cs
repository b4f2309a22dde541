/*
 * Child item of a sale with ordered and ordered-in-group quantities, both nullable.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomSaleChildItem : IUomSaleChildItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? Ordered { get; set; }

        public decimal? OrderedInGroup { get; set; }
    }
}
