/*
 * Wraps one sale order and invoice payment difference row for a report list, exposing the model's
 * fields as properties and keeping a selection flag outside the model. The parent report is stored
 * in a WeakReferenceEx and read back through its Target.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.SaleOrderAndInvoicePaymentDifferenceReport;

public class SaleOrderAndInvoicePaymentDifferenceItemReportViewModel(): NotificationObject<SaleOrderAndInvoicePaymentDifferenceListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<SaleOrderAndInvoicePaymentDifferenceReportViewModel> _parentViewModel;
    private bool _selected = false;

    public SaleOrderAndInvoicePaymentDifferenceReportViewModel ParentViewModel
    {
        // Yields null while no parent has been assigned, because the field starts null.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public long? Id
    {
        get => Model.Id;
        // Unlike the other model-backed properties, Id is writable; the value goes to Model.Id
        // through SetProperty.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public long? SaleOrderId => Model.SaleOrderId;
    public NameDto? SaleOrderNumber => Model.SaleOrder;
    public decimal? SaleOrderTotal => Model.SaleOrderTotal;
    public decimal? SaleOrderOpenBalance => Model.SaleOrderOpenBalance;
    public IList<NameDto> InvoiceNumbers => Model.InvoiceNumbers;
    public IList<long> InvoiceIds => Model.InvoiceIds;
    public decimal? InvoiceTotal => Model.InvoiceTotal;
    public decimal? InvoiceOpenBalance => Model.InvoiceOpenBalance;
    public decimal? Discrepancy => Model.Discrepancy;

    public bool Selected => _selected;

    /// <summary>
    /// Notifies about Selected on every call, even when the value is unchanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// The interface setter goes through SetSelection, so selection made via the interface also
    /// raises the notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
}
