/*
 * A numeric dimension value tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomDimensionValue : IUomObject
    {
        decimal NumberValue { get; set; }
    }
}
