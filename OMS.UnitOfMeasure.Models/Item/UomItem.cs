/*
 * Item cost figures, item, average and optional list cost, tagged with one unit.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomItem : IUomItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal ItemCost { get; set; }

        public decimal AvgCost { get; set; }

        public decimal? ListCost { get; set; }
    }
}
