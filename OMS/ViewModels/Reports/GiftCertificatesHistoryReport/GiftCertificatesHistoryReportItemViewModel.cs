/*
 * Wraps one gift card history row for a list grid, exposing the card number, date, amounts and
 * warehouse name from the DTO. It also keeps a selection flag. A selection made through
 * ISelectableItemViewModel is reported back to the weakly held parent report, so the report can
 * recompute its select-all state.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.GiftCardHistory;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.GiftCertificatesHistoryReport;

public class GiftCertificatesHistoryReportItemViewModel : NotificationObject<GiftCardHistoryListItemDto>,  IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<GiftCertificatesHistoryReportViewModel> _parentViewModel;
    private bool _selected;

    public GiftCertificatesHistoryReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<GiftCertificatesHistoryReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // The only writable data property; it writes through to Model.Id and raises a change
        // notification.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string GiftCardNumber => Model.Number;

    public DateTime Date => Model.Date;
    
    public decimal? Amount => Model.Amount;
    
    public decimal? OpenBalance => Model.OpenBalance;
    
    public string CanBeUsedOnlyAt => Model.WarehouseName;

    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The row flag is set before the parent is told, so the parent's Items.All check sees the new
    /// value; with no parent assigned, only the row changes.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
