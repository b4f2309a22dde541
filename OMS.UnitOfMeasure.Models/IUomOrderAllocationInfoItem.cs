/*
 * Adds a request received quantity to the IUomQty quantity shape.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomOrderAllocationInfoItem : IUomQty
    {
        decimal RequestReceivedQty { get; set; }
    }
}
