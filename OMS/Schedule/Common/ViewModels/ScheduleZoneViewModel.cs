/*
 * Wraps a shipping zone's info model as a selectable row for the schedule filter. Name, Qty and
 * CustomerInfos read and write through to the model, with change notification, while the selection
 * flag lives only in this wrapper. The parent list is held by a weak reference.
 */
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.Schedule.Common.ViewModels;

public class ScheduleZoneViewModel : NotificationObject, ISelectableItemViewModel
{
    #region Private fields

    private bool _selected;
    private WeakReferenceEx<IListViewModel>? _parentViewModel;

    #endregion Private fields

    public ScheduleZoneViewModel(ScheduleZoneInfoModel model)
    {
        Model = model;
    }

    #region Public Properties

    public ScheduleZoneInfoModel Model { get; }

    public IListViewModel ParentViewModel
    {
        // Returns null when no parent has been set.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
    }

    public bool IsNotNeedRefresh { get; set; }

    public bool Selected => _selected;
    /// <summary>
    /// Public callers can only read Selected; writes through the interface go through SetSelection,
    /// so they always raise notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }
    public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }
    public decimal Qty { get => Model.Qty; set => SetProperty(() => Qty, () => Model.Qty, Model, value); }

    public void SetSelection(bool value)
    {
        // Notification is raised even when the value does not change.
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    public IList<ScheduleZoneCustomerInfoModel> CustomerInfos { get => Model.CustomerInfos; set => SetProperty(() => CustomerInfos, () => Model.CustomerInfos, Model, value); }

    #endregion Public Properties
}
