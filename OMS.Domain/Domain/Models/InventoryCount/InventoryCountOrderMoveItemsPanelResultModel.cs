/*
 * Describes one move panel row keyed by a Guid, with an optional item and count, a flag for adding
 * moved quantity, and source locations.
 */
using OMS.Models.Shared.InventoryCount.Edit;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.InventoryCount
{
    public class InventoryCountOrderMoveItemsPanelResultModel
    {
        public Guid UniqueIdentifier { get; set; }

        public long? ItemId { get; set; }

        public decimal? Counted { get; set; }

        public bool IncludeMovingQtyToCounted { get; set; }

        public List<MoveFromLocationModel> MoveFromLocations { get; set; }
    }
}
