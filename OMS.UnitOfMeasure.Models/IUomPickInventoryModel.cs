/*
 * Pick inventory quantity tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomPickInventoryModel : IUomObject
    {
        decimal Qty { get; set; }
    }
}
