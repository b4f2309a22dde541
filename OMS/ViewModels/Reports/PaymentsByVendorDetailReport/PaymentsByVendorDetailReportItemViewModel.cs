/*
 * Wraps one payment row of the vendor detail report for a list: date, number, amount, vendor and
 * warehouse are read straight from the model, and only Id is writable with change notification.
 * Selected changes only through SetSelection, which raises the change notice itself.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.PaymentsByVendorDetailReport;

public class PaymentsByVendorDetailReportItemViewModel : NotificationObject<PaymentByVendorDetailListItemDto>, IBaseListItemModel
{
    private WeakReferenceEx<PaymentsByVendorDetailReportViewModel> _parentViewModel;
    private bool _selected;
    
    public PaymentsByVendorDetailReportViewModel ParentViewModel
    {
        // Yields null until a parent is assigned; each assignment replaces the wrapper with a new
        // one around the given value.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PaymentsByVendorDetailReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public DateTime? Date => Model.PaymentDate;

    public string PaymentNumber => Model.Number;

    public decimal? Amount => Model.Amount;

    public string VendorName => Model.VendorName;

    public string WarehouseName => Model.WarehouseName;

    public bool Selected => _selected;
    
    public void SetSelection(bool value)
    { 
        _selected = value; 
        RaisePropertyChanged(() => Selected);
    }
}
