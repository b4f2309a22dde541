/*
 * A quantity in one unit, identified by an optional Id.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomQtyItem : IUomQtyItem
    {
        public long? Id { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal Qty { get; set; }
    }
}
