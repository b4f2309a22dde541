/*
 * Describes one invoice line for profit-and-loss reporting and derives its per-unit and per-line
 * costs from stored cost, labor, link-expense and commission values. Per-unit cost is ItemCost
 * plus LinkExpense plus CommissionPerPiece, and the line totals multiply that by Qty. Both
 * per-unit divisions divide by 1 when Qty is null or zero. Id fields marked JsonIgnore are left
 * out of Newtonsoft JSON, while the nested Item and UnitOfMeasure objects are written.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.Invoice.Interfaces;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.ProfitAndLoss;

public class InvoiceProfitAndLossItemDto : BaseDto,
                                           IUnitOfMeasured,
                                           ITargetNotes,
                                           ITargetOrderDescription,
                                           IInvoiceProfitAndLossItem
{
    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }
    public long InvoiceId { get; set; }
    public InvoiceType InvoiceStatus { get; set; }
    public decimal? Qty { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public decimal? EstimateCost { get; set; }
    public decimal? ActualCost { get; set; }
    public decimal EstimateLabor { get; set; }
    public decimal ActualLabor { get; set; }
    public decimal? ApprovedCostFromVendorQuote { get; set; }

    [JsonIgnore]
    public decimal LinkExpense => RoundHelper.RoundRate(TotalLinkExpense / (Qty == 0 ? 1 : Qty ?? 1));
    public decimal TotalLinkExpense { get; set; }
    public decimal? Commission { get; set; }
    public decimal? SalePrice { get; set; }
    public decimal? DiscountRate { get; set; }
    public decimal? DiscountAmount { get; set; }

    [JsonIgnore]
    public decimal TotalSalePrice => RoundHelper.RoundTotal((Qty ?? 0) * SalePrice ?? 0);

    public decimal? TotalAmount { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public bool IsGroupHeader { get; set; }
    public bool IsExpenseItem { get; set; }
    public long? SaleOrderItemId { get; set; }

    [JsonIgnore]
    public long? SaleOrderId { get; set; }
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public IList<ActualCostDocumentModel> ActualCostDocuments { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostLinkedToOrderItemDocument { get; set; }
    public IList<SaleOrderProfitAndLossItemDto> LinkedExpenses { get; set; }
    /// <summary>
    /// Trace with ActualCost 10, ActualLabor 2, TotalLinkExpense 8, Qty 4 and Commission 12:
    /// ItemCost is 12, LinkExpense 2, CommissionPerPiece 3 and TotalCost 17, so
    /// TotalCostMultipliedByQty is 68; without commission the figures are 14 and 56. These get-only
    /// values have no JsonIgnore, so Newtonsoft writes them out.
    /// </summary>
    public decimal ItemCost => (ActualCost ?? 0) + ActualLabor;
    public decimal TotalCost => ItemCost + LinkExpense + CommissionPerPiece;
    public decimal TotalWithoutCommissionCost => ItemCost + LinkExpense;
    public decimal TotalCostMultipliedByQty => TotalCost * (Qty ?? 0);
    public decimal TotalCostWithoutCommissionMultipliedByQty => TotalWithoutCommissionCost * (Qty ?? 0);
    /// <summary>
    /// The estimated per-unit cost: EstimateCost, with null taken as 0, plus the same LinkExpense
    /// and CommissionPerPiece used on the actual side.
    /// </summary>
    public decimal EstimatedTotalCost => (EstimateCost ?? 0) + LinkExpense + CommissionPerPiece;
    public decimal CommissionPerPiece
    {
        get
        {
            // A null or zero commission yields 0 without any division.
            if (Commission == null || Commission == 0)
            {
                return 0;
            }

            var qty = Qty ?? 1;

            // Qty ?? 1 covers null and this check covers zero, so the divisor is never 0. For
            // example, Commission 12 with Qty 0 gives 12.
            if (Qty == null || Qty == 0)
            {
                qty = 1;
            }

            // Commission is known to be non-null at this point, so the cast from decimal? cannot
            // throw.
            return (decimal)(Commission / qty);
        }
    }
    public string ChannelName { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }
    public bool IsDropShip { get; set; }
    public decimal? NotTrackableItemCost { get; set; }
}
