/*
 * Wraps one SLT detail report row DTO for binding. Most properties read straight through to the
 * model, and only Id writes back, through SetProperty. Selection is kept on this object rather
 * than in the model and changes only through SetSelection, which raises the change notification.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.SltDetailReport;

public class SltDetailReportItemViewModel :
    NotificationObject<SltDetailListItemDto>,
    IBaseListItemModel
{
    private WeakReferenceEx<SltDetailReportViewModel> _parentViewModel;
    private bool _selected;

    public SltDetailReportViewModel ParentViewModel
    {
        // Returns null until a parent has been assigned, because the field starts out null.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SltDetailReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public BusinessObjectType? OrderType => Model.OrderType;
    public DateTime? OrderDate => Model.OrderDate;

    public string OrderNumber => Model.Number;
    
    public string VendorName => Model.VendorName;
    
    public IList<NameDto> Items => Model.Items;

    public string WarehouseName => Model.WarehouseName;

    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
