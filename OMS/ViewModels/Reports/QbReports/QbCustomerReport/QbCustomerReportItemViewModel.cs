/*
 * Row view model for one customer in the QuickBooks customer report list, exposing the DTO's
 * fields as read-only properties while Id is writable through SetProperty. Selection is held
 * locally, and the parent list is reached through a WeakReferenceEx whose Target comes back as
 * null when no parent was assigned.
 */
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common.Enums;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.QbReports.QbCustomerReport;

public class QbCustomerReportItemViewModel : NotificationObject<QbCustomerListDto>, IBaseListItemModel, ISelectableItemViewModel
{
    private WeakReferenceEx<QbCustomerReportListViewModel> _parentViewModel;
    public QbCustomerReportListViewModel ParentViewModel 
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<QbCustomerReportListViewModel>(value); 
    }
    
    public long? Id 
    {
        get => Model.Id;
        set => SetProperty(() => 
            Id, 
            () => Model.Id, 
            Model, 
            value); 
    }
        
    public string CustomerName => Model.CustomerName;
    public string CompanyName => Model.CompanyName;
    public EntitySyncStatus Status => Model.Status;
    public DateTime? LastSyncDate => Model.LastSyncDate;
    public DateTime? UpdateDate => Model.UpdateDate;
    public decimal? OpenBalance => Model.OpenBalance;
    public bool? NeedReSync => Model.NeedReSync;
    private bool _selected;

    public bool Selected => _selected;
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Only this interface setter tells ParentViewModel about the change. Calling SetSelection
    /// directly updates the row and its binding but leaves the parent unaware.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
