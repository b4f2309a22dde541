/*
 * Location stock figures, available, allocated and available to unallocate, all in one unit.
 */
namespace OMS.UnitOfMeasure.Models
{
    public interface IUomInventoryLocation : IUomObject
    {
        decimal AvailableInStock { get; set; }

        decimal AllocatedQty { get; set; }

        decimal AvailableToUnallocate { get; set; }
    }
}
