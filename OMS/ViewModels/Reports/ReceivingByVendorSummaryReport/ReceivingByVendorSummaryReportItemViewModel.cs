/*
 * Wraps one receiving-by-vendor summary row for a report list, exposing its fields as pass-through
 * properties over the underlying model. Selection is tracked in a local flag and announced through
 * property-change notification. The parent report view model is stored only inside a
 * WeakReferenceEx wrapper.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.ReceivingByVendorSummaryReport;

public class ReceivingByVendorSummaryReportItemViewModel : NotificationObject<ReceivingByVendorSummaryListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<ReceivingByVendorSummaryReportViewModel> _parentViewModel;

    private bool _selected;

    public ReceivingByVendorSummaryReportViewModel ParentViewModel
    {
        // Yields null when no parent has been assigned, because the field starts null.
        get => _parentViewModel?.Target;
        // Each assignment builds a new wrapper, even when value is null.
        set => _parentViewModel = new WeakReferenceEx<ReceivingByVendorSummaryReportViewModel>(value);
    }
    public long? Id
    {
        get => Model.Id;
        set
        {
            // Writes go to the model rather than a local field, so the getter always mirrors
            // Model.Id.
            SetProperty(() => Id, () => Model.Id, Model, value);
        }
    }
    /// <summary>
    /// These read the model on every access and raise no notifications of their own.
    /// </summary>
    public string VendorName => Model.VendorName;
    public decimal? ReceivedQty => Model.ReceivedQty;
    public decimal? ReceivedAmount => Model.ReceivedAmount;
    public decimal? OpenOnOrderQty => Model.OpenOnOrderQty;
    public decimal? OpenOnOrderAmount => Model.OpenOnOrderAmount;
    public decimal? VendorCreditQty => Model.VendorCreditQty;
    public decimal? VendorCreditTotal => Model.VendorCreditTotal;
    public decimal? TotalExpenses => Model.TotalExpenses;
    public decimal? LandedCost => Model.LandedCost;
    public decimal? TotalCost => Model.TotalCost;
    public int? BillCount => Model.BillCount;
    public int? PurchaseOrderCount => Model.PurchaseOrderCount;
    public int? VendorCreditCount => Model.VendorCreditCount;
    public decimal? AvailableQty => Model.AvailableQty;
    public decimal? SoldQty => Model.SoldQty;
    public decimal? AllocatedQty => Model.AllocatedQty;
    public decimal? RequestedQty => Model.RequestedQty;
    public decimal? VendorOpenBalance => Model.VendorOpenBalance;

	public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;

        // Notification fires even when the value is unchanged.
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Interface callers can set selection, while the public Selected stays read-only; both routes
    /// go through SetSelection.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
