/*
 * Pairs one inventory location with its quantity in stock and a quantity to move.
 */
using OMS.Models.Shared.InventoryLocation;

namespace OMS.Domain.Models.Item
{
    public class MoveQtyBetweenLocationsItemModel
    {
        public InventoryLocationDto Location { get; set; }

        public decimal? QtyInStock { get; set; }

        public decimal? MoveQty { get; set; }
    }
}
