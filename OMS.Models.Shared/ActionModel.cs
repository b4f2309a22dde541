/*
 * Carries the parameters of one action applied to an object by id. It holds the quantity and rate
 * before and after the action, the current and original allocation types, and the requested action
 * with its next and output steps. It also holds reservation details per source, related ids, and
 * many boolean flags named after steps to skip, keep or repeat. Each instance gets a fresh
 * InternalUniqueId when it is constructed, so two models can be told apart even when ObjectId
 * repeats. Two members are excluded from JSON and exist only in memory.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared
{
    public class ActionModel
    {
        public ActionModel()
        {
            // Set here, not left empty, so every new model starts with its own Guid; Json.NET
            // calls this constructor first, so a Guid in the payload then overwrites it.
            InternalUniqueId = Guid.NewGuid();
        }

        public long ObjectId { get; set; }
        public string Reason { get; set; }
        public bool DiscrepancyRecordedByPicking { get; set; }
        public decimal OriginalQty { get; set; }
        public decimal NewQty { get; set; }
        public decimal OriginalRate { get; set; }
        public SaleOrderItemStatus OriginalStatus { get; set; }
        public AllocationType AllocationType { get; set; }
        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }
        public AllocationType OriginalAllocationType { get; set; }
        public int ActionType { get; set; }
        public ActionType Action { get; set; }
        public ActionsManagerNextAction NextAction { get; set; }
        public ActionsManagerNextActionOutput OutputAction { get; set; }
        public bool SkipClose { get; set; }
        /// <summary>
        /// Nullable, so null (no quantity given) is kept apart from an explicit zero.
        /// </summary>
        public decimal? UnlinkQtyToStock { get; set; }
        public IList<ResolveItemAllocationInfo> ResolveItemAllocationInfo { get; set; }
        public WarehouseQtyModel CreatePOForStock { get; set; }
        /// <summary>
        /// Starts as NotInStockReason when the caller sets nothing, rather than the enum's default.
        /// </summary>
        public InventoryCountRequestReason DiscrepancyReason { get; set; } = InventoryCountRequestReason.NotInStockReason;
        public Guid InternalUniqueId { get; set; }
        public bool IsExpenseAction { get; set; }
        public bool KeepItemInOrder { get; set; }
        public bool DontRevertRelatedShipOrders { get; set; }
        public long? OriginalEntityId { get; set; }
        public IList<InStockReservationModel> InStockReservationInfo { get; set; }
        public IList<QtyModel> PurchaseOrderReservationInfo { get; set; }
        public IList<QtyModel> ProductionLineRequestReservationInfo { get; set; }
        public IList<WarehouseQtyModel> TransferRequestReservationInfo { get; set; }
        public AddIntoExistingPurchaseOrderModel AddIntoExistingPurchaseOrder { get; set; }
        public bool SkipLogs { get; set; }
        public string ItemName { get; set; }
        public bool DeleteLinkedBillItems { get; set; }
        public bool DeleteLinkedFreightItems { get; set; }
        public bool ActionAppliedOutsideOfDocument { get; set; }
        public NameDto ActionBy { get; set; }
        public bool SkipAction { get; set; }
        public long? WarehouseId { get; set; }
        public OrderListViewItemsPageType CallerId { get; set; }
        public bool NeedToRecalculateCases { get; set; }
        public bool ReApplyExpenseLandedCost { get; set; }

        /// <summary>
        /// Json.NET skips this in both directions, so related documents never travel in a payload
        /// and a deserialized model always has null here until code sets it.
        /// </summary>
        [JsonIgnore]
        public IList<ConnectedObjectDto> RelatedDocuments { get; set; } = null;

        public bool FromOtherSystem { get; set; }
        public bool BackUpdateAllocationType { get; set; }
        public long? DraftWorkOrderId { get; set; }
        
        public IList<IdTypeModel> ActionByItems { get; set; }
        
        /// <summary>
        /// Also skipped by Json.NET, so a split line id set in memory is lost once the model is
        /// serialized and read back.
        /// </summary>
        [JsonIgnore]
        public long? SplitOrderItemId { get; set; }
        public bool SaveRelatedFiles { get; set; }
        public bool SkipCreatePallets { get; set; }
        public IList<TransferOrderPalletReassignmentDto> PalletReassignments { get; set; }
    }
}
