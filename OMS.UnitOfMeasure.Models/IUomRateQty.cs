/*
 * A rate and quantity pair sharing one unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomRateQty : IUomObject
    {
        decimal Rate { get; set; }

        decimal Qty { get; set; }
    }
}
