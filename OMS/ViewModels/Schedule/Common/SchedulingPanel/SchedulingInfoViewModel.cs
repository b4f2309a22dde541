/*
 * Wraps a SchedulingInfoDto for binding. Each editable property reads straight from the model and
 * writes back through SetProperty, so the DTO is the only store of the values and every change
 * raises a notification. FirstOrderNumber and FirstCustomerName are read-only and derived from the
 * lists. The owning panel is held by a strong reference.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Schedule.Common;

namespace OMS.ViewModels.Schedule.Common.SchedulingPanel;

/// <summary>The scheduling info view model.</summary>
public class SchedulingInfoViewModel : NotificationObject
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SchedulingInfoViewModel"/> class.
    /// </summary>
    public SchedulingInfoViewModel(SchedulingInfoDto model, SchedulingPanelViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;
    }

    #endregion

    #region Public Properties

    public SchedulingInfoDto Model { get; }

    public SchedulingPanelViewModel ParentViewModel { get; }

    /// <summary>
    /// Gives the single order number only when the list holds exactly one entry. For example,
    /// ["A1"] yields "A1", while ["A1","A2"], an empty list or a null list yields null.
    /// </summary>
    public string? FirstOrderNumber => OrderNumbers?.Count == 1 ? OrderNumbers.First() : null;

    public IList<string>? OrderNumbers
    {
        get { return Model.OrderNumbers; }
        set { SetProperty(() => OrderNumbers, () => Model.OrderNumbers, Model, value); }
    }

    /// <summary>
    /// Uses the same rule as FirstOrderNumber: a value only for exactly one customer name,
    /// otherwise null.
    /// </summary>
    public string? FirstCustomerName => CustomerNames?.Count == 1 ? CustomerNames.First() : null;

    public IList<string>? CustomerNames
    {
        get { return Model.CustomerNames; }
        set { SetProperty(() => CustomerNames, () => Model.CustomerNames, Model, value); }
    }

    public string? Name
    {
        get { return Model.Name; }
        set { SetProperty(() => Name, () => Model.Name, Model, value); }
    }

    public string? Description
    {
        get { return Model.Description; }
        set { SetProperty(() => Description, () => Model.Description, Model, value); }
    }

    public decimal Qty
    {
        get { return Model.Qty; }
        set { SetProperty(() => Qty, () => Model.Qty, Model, value); }
    }

    public decimal Amount
    {
        get { return Model.Amount; }
        set { SetProperty(() => Amount, () => Model.Amount, Model, value); }
    }

    public string? ZoneName
    {
        get { return Model.ZoneName; }
        set { SetProperty(() => ZoneName, () => Model.ZoneName, Model, value); }
    }

    #endregion
}
