/*
 * Wraps one profit-and-loss detail DTO as a grid row. Each value property reads straight from
 * Model, which the parent list assigns after resolving the row, and the row keeps a weak link back
 * to that list.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill.ProfitAndLoss;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.Details;

/// <summary>
/// One invoice that sold part of the selected bill item, with its sales, cost and profit for the
/// sourced quantity.
/// </summary>
public class BillProfitAndLossDetailItemViewModel : NotificationObject<BillProfitAndLossDetailDto>, IBaseListItemModel, IIdModel
{
    /// <summary>
    /// Held weakly so the rows do not keep the detail list alive.
    /// </summary>
    private WeakReferenceEx<BillProfitAndLossDetailViewModel> _parentViewModel;

    public BillProfitAndLossDetailViewModel ParentViewModel
    {
        // Null if the parent was never set or has been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BillProfitAndLossDetailViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // Writes through to the DTO itself rather than to a copy held by this row.
        set => Model.Id = value;
    }

    /// <summary>
    /// The parent's open command treats an InvoiceId of 0 as having no invoice to open.
    /// </summary>
    public long InvoiceId => Model.InvoiceId;

    public string? InvoiceNumber => Model.InvoiceNumber;

    public DateTime? InvoiceDate => Model.InvoiceDate;

    public string? CustomerName => Model.CustomerName;

    public string? CustomerPo => Model.CustomerPo;

    /// <summary>
    /// Totals and per-piece values are shown as the service sends them, and nothing is recomputed
    /// here.
    /// </summary>
    public decimal SourcedQty => Model.SourcedQty;

    public decimal NetSales => Model.NetSales;

    public decimal SoldCost => Model.SoldCost;

    public decimal ProfitLoss => Model.ProfitLoss;

    public decimal MarginPercent => Model.MarginPercent;

    public decimal NetSalesPerPiece => Model.NetSalesPerPiece;

    public decimal SoldCostPerPiece => Model.SoldCostPerPiece;

    public decimal ProfitLossPerPiece => Model.ProfitLossPerPiece;
}
