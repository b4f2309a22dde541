/*
 * Item-level cost model keyed by ItemId and implementing IUomObject directly; ItemCost and AvgCost
 * default to zero, while ListCost and LastCost may be null.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomItemModel : IUomObject
    {
        public long? ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal ItemCost { get; set; }

        public decimal AvgCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? LastCost { get; set; }
    }
}
