/*
 * Wraps one customer payment summary row for list display, exposing its id, customer name and
 * amount, linking back to the parent report view model, and keeping a selection flag.
 */
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Reports.PaymentsByCustomerSummaryReport;

public class PaymentsByCustomerSummaryReportItemViewModel : NotificationObject<CustomerSalesRepSummaryPaymentsListItemDto>, IBaseListItemModel
{
    private WeakReferenceEx<PaymentsByCustomerSummaryReportViewModel>? _parentViewModel;
    private bool _selected;

    public PaymentsByCustomerSummaryReportViewModel? ParentViewModel
    {
        // Yields null until a parent has been assigned.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PaymentsByCustomerSummaryReportViewModel>(value!);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string? CustomerName => Model.CustomerName;
    public decimal Amount => Model.Amount;

    public bool Selected => _selected;

    /// <summary>
    /// The only way to change Selected; it raises the change notification even when the value is
    /// unchanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
