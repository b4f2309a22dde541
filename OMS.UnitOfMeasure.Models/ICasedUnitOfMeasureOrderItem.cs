/*
 * Order item with an item id and an optional list of case units, on top of IUnitOfMeasured.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface ICasedUnitOfMeasureOrderItem : IUnitOfMeasured
    {
        long? ItemId { get; set; }

        IList<UnitOfMeasureDto>? CaseUnitOfMeasures { get; set; }
    }
}
