/*
 * A location quantity tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomLocation : IUomObject
    {
        decimal Qty { get; set; }
    }
}
