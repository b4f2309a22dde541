/*
 * Represents one line of an assembly order: the selling item, quantities, cost and amount, status,
 * allocation and picked state, nested child lines, related production request info, notes and
 * descriptions. The constructor creates empty ChildItems and RequestsInfo lists, so callers can
 * add to them without a null check. Notes and Descriptions are not created and stay null until
 * assigned. ItemId is computed from Item and is null when no item is set. ToString returns the
 * item's name, or null when Item is null.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IIdModel = OMS.Shared.Common.Models.IIdModel;

namespace OMS.Domain.Models.AssemblyOrder
{
    public class AssemblyOrderItemModel : IdModel, OMS.Shared.Common.Models.Order.IBaseOrderItemModel, IIdModel, OMS.Shared.Common.Models.Order.IBaseOrderItemModel<AssemblyOrderItemModel>, IOrderNoteSource, IOrderDescriptionSource
    {
        public AssemblyOrderItemModel()
        {
            this.ChildItems = new List<AssemblyOrderItemModel>();
            this.RequestsInfo = new List<RelatedProductionRequestsInfoModel>();
        }

        public long? GroupId { get; set; }
        public SellingItemModel Item { get; set; }
        /// <summary>
        /// Get-only and computed, so there is nothing to assign. Replacing Item changes ItemId at
        /// once, and a serializer cannot set it.
        /// </summary>
        public long? ItemId => Item?.Id;
        /// <summary>
        /// The order's warehouse, set by the mapper when the order is loaded.
        /// </summary>
        public long? WarehouseId { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Ordered in UOM
        /// </summary>
        public decimal? Qty { get; set; }

        public decimal? ReceivedQty { get; set; }
        public OMS.UnitOfMeasure.Models.UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? Amount { get; set; }
        public decimal? InStockQty { get; set; }
        public decimal? AvailableQty { get; set; }
        public decimal? NotAvailableQty { get; set; }
        public long? ItemGroupItemId { get; set; }
        public long? ProductionRequestId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public AssemblyOrderItemStatus Status { get; set; }
        public AllocationType AllocationType { get; set; }
        public PickedStatus PickedStatus { get; set; }

        public bool CanMultiplyQty { get; set; }
        /// <summary>
        /// Holds lines of this same type, so a line can nest further lines to any depth.
        /// </summary>
        public IList<AssemblyOrderItemModel> ChildItems { get; set; }
        public IList<RelatedProductionRequestsInfoModel> RequestsInfo { get; set; }

        public OrderItemGroupMode OrderItemGroupMode { get; set; }
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public List<OrderDescriptionModel> Descriptions { get; set; }

        /// <summary>
        /// Returns null rather than an empty string when Item is unset.
        /// </summary>
        public override string ToString()
        {
            return this.Item?.Name;
        }

        public string SourceNumber { get; set; }

        // A line that references another line of the order passes its rate, cost and costed
        // quantity to it, per unit of that line.
        public long? ReferenceItemId { get; set; }
        public decimal? OriginalRate { get; set; }
        public decimal? CostedRate { get; set; }
        public decimal? CostedQuantity { get; set; }
        /// <summary>
        /// Units the line's rate is split into; 1 unless the server sends more.
        /// </summary>
        public int Unit { get; set; } = 1;
    }
}
