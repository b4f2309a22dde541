/*
 * Represents one sale order line in a profit-and-loss view, carrying the item, quantities, status
 * values, sale price and discounts, cost and labor figures, grouping data and linked cost
 * documents. Several values are computed from stored ones: ItemName and AvgCost read the item,
 * LinkExpense spreads TotalLinkExpense over the quantity, and four flags classify the line as a
 * group or assembly header or child. A line sits under a header through either GroupId or
 * GroupHeaderInternalUniqueId, and each new instance gets its own InternalUniqueId.
 */
namespace OMS.Domain.Models.SaleOrders.Cost
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using OMS.Domain.Models.Note;
    using OMS.Domain.Models.OrderDescription;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Dictionaries.Brand;
    using OMS.Models.Shared.Item.SellingItem;
    using OMS.Models.Shared.Orders;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.SaleOrder;
    using OMS.Shared.Common.Helpers;
    using OMS.UnitOfMeasure.Models;
    using OMS.Models.Shared.LandedCost;
    using OMS.Models.Shared.SaleOrder;

    public class SaleOrderProfitAndLossItemModel : IdModel, IOrderNoteSource, IOrderDescriptionSource, IProfitAndLossItemModel, OMS.Models.Shared.Interfaces.IBaseOrderItemCustomData
    {
        public SellingItemModel Item { get; set; }

        public OrderItemCustomDataModel CustomData { get; set; }

        /// <summary>
        /// Null when Item is null or is not a NameDto.
        /// </summary>
        public string ItemName => (this.Item as NameDto)?.Name;

        public List<BrandDto> Brands { get; set; }

        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        public List<OrderDescriptionModel> Descriptions { get; set; }

        public decimal? Qty { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }

        public decimal InvoicedQty { get; set; }

        public decimal ShippedQty { get; set; }

        public bool IsProcessed { get; set; }

        public decimal? PiecesQty { get; set; }

        public decimal? RatePerPiece { get; set; }

        public bool IsPartiallySubStatusShipped { get; set; }

        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }

        public decimal? EstimateCost { get; set; }

        /// <summary>
        /// Falls back to 0 when the item or its additional info is missing.
        /// </summary>
        public decimal AvgCost => this.Item?.AdditionalInfo?.AvgCost ?? 0;

        /// <summary>
        /// Per-unit share of TotalLinkExpense, passed through RoundHelper.RoundRate; a zero or null
        /// Qty divides by 1. Example: 30 over Qty 4 is 7.5 before rounding, while with Qty 0 or
        /// null it stays 30.
        /// </summary>
        public decimal LinkExpense => RoundHelper.RoundRate((this.TotalLinkExpense /
            (this.Qty == default(decimal) ? 1 : (this.Qty ?? 1))));

        public decimal? ApprovedCostFromVendorQuote { get; set; }

        public decimal TotalLinkExpense { get; set; }

        public decimal? Commission { get; set; }

        public decimal? SalePrice { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountRate { get; set; }

        public decimal? TotalSalePrice { get; set; }

        public AllocationType AllocationType { get; set; }

        public decimal? EstimatedExpenseAmount { get; set; }

        public bool UseEstimatedCostOnPo { get; set; }

        public decimal? ActualCost { get; set; }

        public decimal EstimateLabor { get; set; }

        public decimal ActualLabor { get; set; }

        public OrderItemGroupMode OrderItemGroupMode { get; set; }

        public long? GroupId { get; set; }

        public decimal? OrderedInGroup { get; set; }

        /// <summary>
        /// True only for an ItemGroup or BumpItemGroup line with neither a GroupId nor a
        /// GroupHeaderInternalUniqueId; setting either one makes the same line a group child
        /// instead.
        /// </summary>
        public bool IsGroupHeader => (this.OrderItemGroupMode == OrderItemGroupMode.ItemGroup ||
                                      this.OrderItemGroupMode == OrderItemGroupMode.BumpItemGroup) &&
                                     this.GroupId == null &&
                                     this.GroupHeaderInternalUniqueId == Guid.Empty;

        /// <summary>
        /// Same test as IsGroupHeader but for AssemblyItem mode; a line in any other mode is
        /// neither a header nor a child of either kind.
        /// </summary>
        public bool IsAssemblyItemHeader => this.OrderItemGroupMode == OrderItemGroupMode.AssemblyItem &&
                                            this.GroupId == null &&
                                            this.GroupHeaderInternalUniqueId == Guid.Empty;

        public bool IsAssemblyItemChild => this.OrderItemGroupMode == OrderItemGroupMode.AssemblyItem &&
                                           (this.GroupId != null ||
                                            this.GroupHeaderInternalUniqueId != Guid.Empty);
        
        public bool IsGroupChild => (this.OrderItemGroupMode == OrderItemGroupMode.ItemGroup
                                    || this.OrderItemGroupMode == OrderItemGroupMode.BumpItemGroup) &&
                                   (this.GroupId != null ||
                                    this.GroupHeaderInternalUniqueId != Guid.Empty);

        public string ChannelName { get; set; }

        public IList<ActualCostDocumentModel> ActualCostDocuments { get; set; }

        /// <summary>
        /// False for a null or empty list; HasOtherExpenses works the same way.
        /// </summary>
        public bool HasActualCostDocuments => this.ActualCostDocuments != null && this.ActualCostDocuments.Any();

        public IList<SaleOrderProfitAndLossItemModel> OtherExpenses { get; set; }

        public bool HasOtherExpenses => this.OtherExpenses != null && this.OtherExpenses.Any();

        /// <summary>
        /// Read-only alias of Id.
        /// </summary>
        public long? SaleOrderItemId => this.Id;

        public Guid GroupHeaderInternalUniqueId { get; set; }

        /// <summary>
        /// Gets a fresh Guid per instance, so even unsaved lines can be told apart; an object
        /// initializer or setter can still replace it.
        /// </summary>
        public Guid InternalUniqueId { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostLinkedToOrderItemDocument { get; set; } =
            new List<LandedCostLinkedToOrderItemDocumentModel>();
    }
}
