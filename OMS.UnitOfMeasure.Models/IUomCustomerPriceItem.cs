/*
 * Customer price item: non-nullable item cost plus an optional margin, unit-tagged.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomCustomerPriceItem : IUomObject
    {
        decimal ItemCost { get; set; }

        decimal? Margin { get; set; }
    }
}
