/*
 * Profit-and-loss row for one sale order line. It holds quantities, prices, estimated and actual
 * costs, labor, commission and linked expenses, and derives per-piece and total costs from them.
 * LinkExpense and CommissionPerPiece spread totals over Qty, and ItemCost picks actual or
 * estimated cost. The cost totals add those parts, and group flags come from the group mode and
 * GroupId.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;
using ManagersInterfaces = OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using Extensions = OMS.Shared.Common.Extensions.SaleOrder;

namespace OMS.Models.Shared.SaleOrder.ProfitAndLoss
{
    public class SaleOrderProfitAndLossItemDto : Base.BaseDto,
        IUnitOfMeasured,
        ITargetNotes,
        Interfaces.ITargetOrderDescription,
        ManagersInterfaces.ISaleOrderProfitAndLossItem,
        Interfaces.IOrderItemCustomData,
        Interfaces.IBaseOrderItemCustomData,
        Interfaces.IBrandRelation
    {
        /// <summary>
        /// ItemId and UnitOfMeasureId are left out of JSON, so serialized rows carry the Item and
        /// UnitOfMeasure objects instead.
        /// </summary>
        [JsonIgnore]
        public long? ItemId { get; set; }
        public SellingItemModel Item { get; set; }
        public long SaleOrderId { get; set; }
        public SaleOrderStatus SaleOrderStatus { get; set; }

        [JsonIgnore]
        public bool IsProcessedSo => !Extensions::SaleOrderStatusExtension.IsNotProcessed(SaleOrderStatus);

        public decimal InvoicedQty { get; set; }
        public decimal ShippedQty { get; set; }
        public bool IsProcessed { get; set; }
        public decimal? RatePerPiece { get; set; }
        public decimal? PiecesQty { get; set; }
        public bool IsPartiallySubStatusShipped { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

        public NotReserveAllocationSubType NotReserveAllocationSubType { get; set; }

        public decimal? Qty { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public SaleOrderItemStatus SaleOrderItemStatus { get; set; }
        public decimal? EstimateCost { get; set; }

        public decimal? EstimatedExpenseAmount { get; set; }

        public bool UseEstimatedCostOnPo { get; set; }
        public decimal? ActualCost { get; set; }
        public decimal? ManuallyEnteredActualCost { get; set; }
        public decimal EstimateLabor { get; set; }
        public decimal ActualLabor { get; set; }

        [JsonIgnore]
        public decimal LinkExpense => RoundHelper.RoundRate(TotalLinkExpense / (Qty == 0 ? 1 : Qty ?? 1));

        public decimal TotalLinkExpense { get; set; }
        public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostLinkedToOrderItemDocument { get; set; }
        public decimal? Commission { get; set; }
        public decimal? SalePrice { get; set; }
        public decimal OriginalSalePrice { get; set; }
        public decimal? DiscountRate { get; set; }
        public decimal? DiscountAmount { get; set; }
        public OrderItemGroupMode OrderItemGroupMode { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public AllocationType AllocationType { get; set; }
        public bool IsExpenseItem { get; set; }
        public int Index { get; set; }
        public decimal? ApprovedCostFromVendorQuote { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderDescriptionDto> Descriptions { get; set; }
        public IList<ActualCostDocumentModel> ActualCostDocuments { get; set; }
        public IList<SaleOrderProfitAndLossItemDto> LinkedExpenses { get; set; }

        /// <summary>
        /// Flag that group contain several records and this record is group header.
        /// </summary>
        [JsonIgnore]
        public bool IsGroupHeader => (OrderItemGroupMode == OrderItemGroupMode.ItemGroup ||
                                      OrderItemGroupMode == OrderItemGroupMode.GroupAssemblyBom)
                                     && !GroupId.HasValue;

        /// <summary>
        /// A stored flag, separate from the computed IsGroupHeader above, which is true for
        /// ItemGroup or GroupAssemblyBom lines without a GroupId.
        /// </summary>
        public bool IsHeader { get; set; }

        /// <summary>
        /// Flag that assembly item contain includes in assembly.
        /// </summary>
        [JsonIgnore]
        public bool IsAssemblyItemChild => OrderItemGroupMode == OrderItemGroupMode.AssemblyItem
                                           && GroupId.HasValue;

        [JsonIgnore]
        public decimal TotalSalePrice =>
            RoundHelper.RoundTotal((Qty ?? 0) * SalePrice ?? 0);

        public decimal? TotalAmount { get; set; }

        /// <summary>
        /// Uses ActualCost when IsProcessed and EstimateCost otherwise, with null taken as zero,
        /// and adds ActualLabor in both cases. Example: processed, cost 10 and labor 2 give 12.
        /// </summary>
        public decimal ItemCost => IsProcessed
            ? (ActualCost ?? default) + ActualLabor
            : (EstimateCost ?? default) + ActualLabor;

        /// <summary>
        /// Example: ItemCost 12, LinkExpense 12.5 and a commission per piece of 5 give 29.5.
        /// </summary>
        public decimal TotalCost => ItemCost + LinkExpense + CommissionPerPiece;

        /// <summary>
        /// A null Qty makes the product null, which falls back to 0 before rounding.
        /// </summary>
        public decimal TotalCostMultipliedByQty => RoundHelper.RoundTotal(TotalCost * Qty ?? default);
        /// <summary>
        /// Uses EstimatedExpenseAmount instead of LinkExpense and adds no labor. ActualTotalCost
        /// below likewise uses ActualCost plus LinkExpense without labor.
        /// </summary>
        public decimal EstimatedTotalCost => (EstimateCost ?? decimal.Zero) + (EstimatedExpenseAmount ?? decimal.Zero) + CommissionPerPiece;

        public decimal ActualTotalCost => (ActualCost ?? default) + LinkExpense + CommissionPerPiece;

        /// <summary>
        /// A null or zero commission gives 0; otherwise it is divided by Qty, with a null or zero
        /// Qty taken as 1. Example: 20 over Qty 4 gives 5, unrounded, unlike LinkExpense.
        /// </summary>
        public decimal CommissionPerPiece => (Commission is null or 0) ? 
                                             decimal.Zero :
                                             Commission!.Value / (Qty is null or 0 ? decimal.One : Qty.Value);

        public string ChannelName { get; set; }
        public List<BrandDto> Brands { get; set; }

        public OrderItemCustomDataModel CustomData { get; set; }

        public bool IsDropShip { get; set; }

        /// <summary>
        /// The second figure is ActualTotalCost times Qty, falling back to zero when Qty is null. A
        /// null Item prints an empty name.
        /// </summary>
        public override string ToString() => 
            $"Item: {Item?.Name}; Actual Total Cost: {ActualTotalCost}; Total Cost: {ActualTotalCost * Qty ?? decimal.Zero};";
    }
}
