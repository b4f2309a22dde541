/*
 * Wraps one bill item's profit and loss summary as a list row, passing each figure through from
 * the model read-only; only Id can be written back to the model, and the owning list is held
 * through a weak reference.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.ProfitAndLoss;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.Summary;

public class BillProfitAndLossSummaryItemViewModel : NotificationObject<BillProfitAndLossSummaryDto>, IBaseListItemModel, IIdModel
{
    /// <summary>
    /// A weak reference keeps a row from holding its parent list alive; the getter returns null
    /// before any parent has been set.
    /// </summary>
    private WeakReferenceEx<BillProfitAndLossSummaryViewModel> _parentViewModel;

    public BillProfitAndLossSummaryViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BillProfitAndLossSummaryViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }

    public long BillItemId => Model.BillItemId;

    public string? ItemName => Model.ItemName;

    public string? ItemDescription => Model.ItemDescription;

    public decimal ReceivedQty => Model.ReceivedQty;

    public decimal BillCost => Model.BillCost;

    public decimal SoldQty => Model.SoldQty;

    public decimal UnsoldQty => Model.UnsoldQty;

    public decimal SoldCost => Model.SoldCost;

    public decimal NetSales => Model.NetSales;

    public decimal ProfitLoss => Model.ProfitLoss;

    public decimal MarginPercent => Model.MarginPercent;

    public decimal? SoldThroughPercent => Model.SoldThroughPercent;

    public decimal VendorReturnQty => Model.VendorReturnQty;

    public decimal VendorReturnAmount => Model.VendorReturnAmount;

    public decimal NetAvailableQty => Model.NetAvailableQty;

    public bool HasOverReturnedQty => Model.HasOverReturnedQty;

    public bool HasNegativeRemainingQty => Model.HasNegativeRemainingQty;

    /// <summary>
    /// True when either audit flag is set, so one indicator can cover both the over-returned and
    /// the negative-remaining cases.
    /// </summary>
    public bool HasQuantityAudit => Model.HasOverReturnedQty || Model.HasNegativeRemainingQty;

    public decimal BillCostPerPiece => Model.BillCostPerPiece;

    public decimal SoldCostPerPiece => Model.SoldCostPerPiece;

    public decimal NetSalesPerPiece => Model.NetSalesPerPiece;

    public decimal ProfitLossPerPiece => Model.ProfitLossPerPiece;
}
