/*
 * Consignment sale quantity and rate, here non-nullable, tagged with a unit of measure.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomConsignmentSaleQty : IUomObject
    {
        decimal Qty { get; set; }

        decimal Rate { get; set; }
    }
}
