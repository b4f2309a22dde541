/*
 * Read-only view of an order line for profit and loss, identified through IIdModel. It exposes the
 * item, its unit of measure, its costs and the documents and extra expenses behind them.
 * ActualCost and EstimateCost are nullable while LinkExpense is not, so a missing cost appears as
 * null rather than zero.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models;

public interface IProfitAndLossItemModel : IIdModel
{
    public SellingItemModel Item { get; }

    public UnitOfMeasureDto UnitOfMeasure { get; }

    public decimal? ActualCost { get; }

    public decimal LinkExpense { get; }

    public decimal? EstimateCost { get; }

    public IList<ActualCostDocumentModel> ActualCostDocuments { get; }

    public IList<LandedCostLinkedToOrderItemDocumentModel> LandedCostLinkedToOrderItemDocument { get; }

    public IList<SaleOrderProfitAndLossItemModel> OtherExpenses { get; }

    public bool HasOtherExpenses { get; }

    public long? SaleOrderItemId { get; }
}
