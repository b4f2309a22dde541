/*
 * Wraps one payment-type total row for a report list. Read-only properties pass straight through
 * to the wrapped record, Id writes go back into it through SetProperty, and selection lives in a
 * local flag that raises PropertyChanged only when SetSelection runs.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.TransactionTotalByPaymentTypeReport;

public class TransactionTotalByPaymentTypeReportItemViewModel : NotificationObject<SalesTransactionPaymentTypeListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    private WeakReferenceEx<TransactionTotalByPaymentTypeReportViewModel> _parentViewModel;

    public TransactionTotalByPaymentTypeReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransactionTotalByPaymentTypeReportViewModel>(value);
    }
    
    [Observable]
    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string? WarehouseName => Model.Name;
    public DashboardPaymentType PaymentType => Model.PaymentMethod;
    public decimal? TotalPayments => Model.TotalPayment;
    public int PaymentEntryCount => Model.PaymentEntryCount;
    
    private bool _selected;

    [DoNotNotify]
    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Callers holding the item as ISelectableItemViewModel can write Selected; the write is routed
    /// through SetSelection, so the public Selected stays read-only yet still notifies.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
