/*
 * Extends the assembly order item contract with OriginalQty, one more nullable quantity.
 */
namespace OMS.UnitOfMeasure.Models.AssemblyOrder
{
    public interface IUomAssemblyOrderItemModel : IUomAssemblyOrderItem
    {
        decimal? OriginalQty { get; set; }
    }
}
