/*
 * A single decimal count tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomCount : IUomObject
    {
        decimal Count { get; set; }
    }
}
