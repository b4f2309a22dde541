/*
 * Wraps one open or draft purchase order report row DTO for the report grid. Vendor, date, number,
 * warehouse and amount fields are exposed read-only from Model, and a local selection flag is kept
 * per row. Unlike the negative-inventory row, the interface setter here only updates the flag and
 * never calls back into the parent.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.OpenDraftPurchaseOrdersReport;

public class OpenDraftPurchaseOrderReportItemViewModel : NotificationObject<DraftOpenPOReportListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Assigned by the parent's MapSearchResultToItems when the row is created; the getter returns
    /// null when unset.
    /// </summary>
    private WeakReferenceEx<OpenDraftPurchaseOrderReportViewModel> _parentViewModel;
    public OpenDraftPurchaseOrderReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<OpenDraftPurchaseOrderReportViewModel>(value);
    }
    
    public long? Id
    {
        get => Model.Id;
        // Stores the value in Model.Id via SetProperty, so the DTO and the view stay in step.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string VendorName => Model.VendorName;
    public DateTime? OrderDate => Model.Date;
    public string OrderNumber => Model.Number;
    public string WarehouseName => Model.WarehouseName;
    public decimal? OrderAmount => Model.Amount;
    public decimal? OrderPayment => Model.Payments;
    public decimal? OpenBalance => Model.OpenBalance;

    private bool _selected;
    public bool Selected => _selected;
    
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Routes interface-driven selection through SetSelection, which raises the Selected change
    /// notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
