using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    public class InventoryCountOrderItemDto : BaseDto
    {
        /// <summary>
        /// Each new row gets a fresh Guid, so rows not yet saved can still be told apart; the lists
        /// start empty.
        /// </summary>
        public InventoryCountOrderItemDto()
        {
            UniqueIdentifier = Guid.NewGuid();

            Users = new List<UserListItemDto>();
            UPCList = new List<NameDto>();
            SearchScopes = new List<InventoryCountOrderItemSearchScopeDto>();
        }

        public InventoryCountGeneratedRowType GeneratedRowType { get; set; }
        public string SearchScopeSummary { get; set; }
        public IList<InventoryCountOrderItemSearchScopeDto> SearchScopes { get; set; }

        public List<NameDto> UPCList { get; set; }

        public Guid UniqueIdentifier { get; set; }

        /// <summary>
        /// As on the order, the raw foreign keys are JsonIgnore'd and only the paired objects
        /// travel in the JSON.
        /// </summary>
        [JsonIgnore]
        public long? ItemId { get; set; }

        public SellingItemModel Item { get; set; }

        [JsonIgnore]
        public long? LocationId { get; set; }

        public InventoryLocationQtyDto Location { get; set; }

        [JsonIgnore]
        public long? PalletId { get; set; }

        public FreightPackingDto Pallet { get; set; }
        public long InventoryCountOrderId { get; set; }
        public decimal? ExpectedQty { get; set; }
        public decimal? ScannedQty { get; set; }
        public decimal? CountedQty { get; set; }
        public decimal? DifferenceQty { get; set; }
        /// <summary>
        /// ExpectedWhenCreated is the expected quantity when the row was built; CurrentExpected is
        /// the latest one.
        /// </summary>
        public decimal? ExpectedWhenCreated { get; set; }
        public decimal? CurrentExpected { get; set; }
        public decimal? FinalExpectedUsed { get; set; }
        public decimal? FinalDifference { get; set; }
        public DateTime? CountedAt { get; set; }
        public DateTime? FinalizedAt { get; set; }
        public long? CountedByUserId { get; set; }
        public InventoryCountProgramType GeneratedByProgram { get; set; }
        public string GeneratedByRunId { get; set; }
        /// <summary>
        /// False whenever either value is null, so a row missing one side never counts as changed.
        /// Example: 10 at creation and 8 now gives true; 10 and null gives false.
        /// </summary>
        public bool InventoryChangedDuringCount =>
            ExpectedWhenCreated != null && CurrentExpected != null && ExpectedWhenCreated != CurrentExpected;
        public InventoryCountItemStatus Status { get; set; }

        public bool CountingFinished { get; set; }

        [JsonIgnore]
        public long? InventoryAdjustmentId { get; set; }

        public NameDto InventoryAdjustment { get; set; }
        public decimal? DamagedQty { get; set; }
        public IList<DamagedItemModel> DamagedItems { get; set; }
        public bool IncludeMovingQtyToCounted { get; set; }
        public IList<MoveFromLocationModel> MoveFromLocations { get; set; }
        public IList<UserListItemDto> Users { get; set; }
        public IList<MoveFromLocationModel> InitLocations { get; set; }

        // Staff scan of the count row's exact UPC (same flow as a finalize barcode
        // confirmation) - for a count row triggered by an inventory count request. Stamped verbatim
        // onto every request linked to this row as it's saved
        public string ConfirmedBarcode { get; set; }

        // Every request this row fulfilled, previous days included - loaded back so the grid's 'Click to
        // view Request Info' cell (which draws ALL of this row's requests, not just its own fulfillment
        // link - which is only stamped on the triggering request) and its notifications count have the
        // full picture. Null/empty for ordinary generator-built rows.
        public IList<long> InventoryCountRequestIds { get; set; }

        // Read-only reconcile-assistance context for a request-triggered row, loaded back read-only from
        // 'why this item was added' - never edited, distinct from the Manage tab's 'Change due to transfer'
        // Null/empty for ordinary generator-built rows.
        public InventoryCountRowTriggerDto Trigger { get; set; }

        // The sale order the request that triggered this row was denied against - click the revealed
        // field to jump to that order, so it can be fixed and the request retried. Null when the trigger
        // request had no sale order, or this row isn't request-triggered at all.
        public NameDto SaleOrder { get; set; }
    }
}
