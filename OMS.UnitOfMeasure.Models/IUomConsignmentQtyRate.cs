/*
 * Consignment quantity and rate, both nullable, tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomConsignmentQtyRate : IUomObject
    {
        decimal? Qty { get; set; }

        decimal? Rate { get; set; }
    }
}
