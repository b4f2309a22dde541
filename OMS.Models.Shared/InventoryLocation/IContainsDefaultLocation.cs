/*
 * Contract for any record that has a nullable Id and a default inventory location.
 */
namespace OMS.Models.Shared.InventoryLocation
{
    public interface IContainsDefaultLocation
    {
        long? Id { get; set; }
        InventoryLocationDto DefaultLocation { get; set; }
    }
}
