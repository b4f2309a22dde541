/*
 * Models one invoice line for profit and loss, mixing stored inputs with computed totals. Item
 * cost per unit is actual cost plus actual labor; linked expense per unit is the total linked
 * expense spread over the quantity; adding commission gives the per-unit total cost, which the
 * quantity-based totals multiply by Qty. The estimated total uses estimate cost alone in place of
 * actual cost and labor, then adds the same linked expense and commission.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Domain.Models.SaleOrders.Cost;

namespace OMS.Domain.Models.Invoice.Cost;

public class InvoiceProfitAndLossItemModel : IdModel, IOrderNoteSource, IOrderDescriptionSource, IProfitAndLossItemModel
{
    public SellingItemModel Item { get; set; }
    public string ItemName => Item?.Name;
    public ObservableCollection<OrderNoteModel> Notes { get; set; }
    public List<OrderDescriptionModel> Descriptions { get; set; }
    public decimal? Qty { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public InvoiceType InvoiceStatus { get; set; }
    public long InvoiceId { get; set; }
    public decimal? EstimateCost { get; set; }
    public decimal? ActualCost { get; set; }
    public decimal EstimateLabor { get; set; }
    public decimal ActualLabor { get; set; }
    /// <summary>
    /// A Qty of 0 or null divides by 1 instead, avoiding division by zero: 30 total over 4 units
    /// gives 7.5 before RoundRate.
    /// </summary>
    public decimal LinkExpense => (TotalLinkExpense / (Qty == 0 ? 1 : Qty ?? 1)).RoundRate();
    public decimal TotalLinkExpense { get; set; }
    public decimal? Commission { get; set; }
    public decimal? SalePrice { get; set; }
    public decimal? DiscountRate { get; set; }
    public decimal? DiscountAmount { get; set; }
    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }
    public bool IsGroupHeader { get; set; }
    public bool IsExpenseItem { get; set; }
    public long? SaleOrderItemId { get; set; }
    public IList<ActualCostDocumentModel> ActualCostDocuments { get; set; }
    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostLinkedToOrderItemDocument { get; set; }
    public IList<SaleOrderProfitAndLossItemModel> LinkedExpenses { get; set; }
    /// <summary>
    /// Returns the same list reference as LinkedExpenses, not a separate list.
    /// </summary>
    public IList<SaleOrderProfitAndLossItemModel> OtherExpenses => LinkedExpenses;

    public bool HasOtherExpenses => LinkedExpenses != null && LinkedExpenses.Any();
    
    /// <summary>
    /// Null Qty counts as 0, while a null SalePrice makes the product null and thus 0: 3 units at
    /// 2.5 give 7.5 before RoundTotal.
    /// </summary>
    public decimal TotalSalePrice => (((Qty ?? 0m) * SalePrice) ?? 0m).RoundTotal();
    public decimal? TotalAmount { get; set; }
    public decimal ItemCost => (ActualCost ?? 0) + ActualLabor;
    /// <summary>
    /// Null ActualCost and Commission count as 0: cost 5, labor 1, link expense 2 and commission
    /// 0.5 give 8.5.
    /// </summary>
    public decimal TotalCost => ItemCost + LinkExpense + (Commission ?? 0);
    public decimal TotalWithoutCommissionCost => ItemCost + LinkExpense;
    /// <summary>
    /// Null Qty gives 0 here, so lines without a quantity add no cost to totals.
    /// </summary>
    public decimal TotalCostMultipliedByQty => TotalCost * (Qty ?? 0);
    public decimal TotalCostWithoutCommissionMultipliedByQty => TotalWithoutCommissionCost * (Qty ?? 0);
	public decimal EstimatedTotalCost => (EstimateCost ?? 0) + LinkExpense + (Commission ?? 0);
    public string ChannelName { get; set; }

}
