/*
 * A split location quantity tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomSplitLocation : IUomObject
    {
        decimal Qty { get; set; }
    }
}
