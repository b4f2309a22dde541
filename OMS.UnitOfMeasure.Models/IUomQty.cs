/*
 * The basic shape of one quantity expressed in one unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomQty : IUomObject
    {
        decimal Qty { get; set; }
    }
}
