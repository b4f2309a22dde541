/*
 * Cost document with non-nullable cost and quantity plus an optional list cost, unit-tagged.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomActualCostDocument : IUomObject
    {
        decimal Cost { get; set; }

        decimal Qty { get; set; }

        decimal? ListCost { get; set; }
    }
}
