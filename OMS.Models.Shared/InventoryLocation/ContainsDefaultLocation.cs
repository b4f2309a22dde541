/*
 * Pairs a nullable id with its default inventory location.
 */
namespace OMS.Models.Shared.InventoryLocation
{
    public class ContainsDefaultLocation : IContainsDefaultLocation
    {
        public long? Id { get; set; }
        public InventoryLocationDto DefaultLocation { get; set; }
    }
}
