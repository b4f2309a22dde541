/*
 * Wraps one performer's day-capacity model for binding, writing each property straight into the
 * model and raising change notices. CapacityExceeded has no field of its own and is read from the
 * model, so Capacity and UsedCapacity re-announce it. Bound views then refresh the exceeded flag
 * whenever either of its inputs changes.
 */
using MireDex.Client.Commands;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.StartProduction;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.ViewModels;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;

public class PerformerDayCapacityInfoViewModel : NotificationObject
{
    public PerformerDayCapacityInfoViewModel(PerformerDayCapacityInfoModel model)
    {
        Model = model;
    }

    #region Properties

    public PerformerDayCapacityInfoModel Model { get; }

    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Name
    {
        get => Model.Name;
        set => SetProperty(() => Name, () => Model.Name, Model, value);
    }

    public decimal Capacity
    {
        get => Model.Capacity;
        set
        {
            // SetProperty reports whether the value actually changed, so CapacityExceeded is
            // re-announced only on a real change.
            if (SetProperty(() => Capacity, () => Model.Capacity, Model, value))
            {
                RaisePropertyChanged(() => CapacityExceeded);
            }
        }
    }

    public decimal UsedCapacity
    {
        get => Model.UsedCapacity;
        set
        {
            if (SetProperty(() => UsedCapacity, () => Model.UsedCapacity, Model, value))
            {
                RaisePropertyChanged(() => CapacityExceeded);
            }
        }
    }

    public bool CapacityExceeded => Model.CapacityExceeded;

    #endregion
}
