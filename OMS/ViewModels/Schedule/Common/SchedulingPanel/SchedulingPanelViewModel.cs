/*
 * Provides the abstract base for scheduling panels. It keeps the production and shipping dates,
 * the info items shown, and the ids to schedule. The availability commands are enabled only while
 * their matching date is set, and scheduling is gated by the derived panel's CanSchedule. Derived
 * panels supply the check and schedule actions and can call the shared ScheduleService. When data
 * loads, InitData resolves FilterIds. ClosePanel closes the panel through the base class and then
 * clears the data.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Remote.Services.Schedule.Common;
using OMS.Resources;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Schedule.Common.SchedulingPanel;

/// <summary>The scheduling panel view model.</summary>
public abstract class SchedulingPanelViewModel : DetailedPanelViewModel
{
    #region Constants and Fields

    protected const int ViewNextDaysCount = 5;

    protected readonly ScheduleService _scheduleService;

    private List<SchedulingInfoViewModel>? _infoItems;
    private DateTime? _productionDate;
    private DateTime? _shippingDate;

    /// <summary>
    /// Holds the owning list through a WeakReferenceEx. The ParentViewModel getter returns null
    /// until a wrapper has been assigned.
    /// </summary>
    private WeakReferenceEx<IScheduleListViewModel>? _parentViewModel;

    #endregion

    #region Constructors and Destructors

    protected SchedulingPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ScheduleService scheduleService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _scheduleService = scheduleService;
    }

    #endregion

    #region Commands Properties

    public DelegateCommand CheckAvailabilityByProductionCommand => GetCommand<DelegateCommand>(
        () => CheckAvailabilityByProductionCommand,
        CheckAvailabilityByProduction,
        CanCheckAvailabilityByProduction);

    public DelegateCommand CheckAvailabilityByShippingCommand => GetCommand<DelegateCommand>(
        () => CheckAvailabilityByShippingCommand,
        CheckAvailabilityByShipping,
        CanCheckAvailabilityByShipping);

    public DelegateCommand ScheduleCommand => GetCommand<DelegateCommand>(
        () => ScheduleCommand,
        Schedule,
        CanSchedule);

    #endregion

    #region Public Properties

    public IScheduleListViewModel? ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        set { _parentViewModel = new WeakReferenceEx<IScheduleListViewModel>(value); }
    }

    /// <summary>
    /// The setter delegates to SetProductionDate, which stores the value and raises the change.
    /// Because that method is protected, derived panels can update the date the same way.
    /// </summary>
    public DateTime? ProductionDate
    {
        get { return _productionDate; }
        set { SetProductionDate(value); }
    }

    public DateTime? ShippingDate
    {
        get { return _shippingDate; }
        set { SetShippingDate(value); }
    }

    /// <summary>
    /// The ids the panel schedules: the parameter it is shown with, or the ids its list hands in
    /// under "InputParameter"; set when its data loads.
    /// </summary>
    protected IList<long> FilterIds { get; private set; } = new List<long>();

    public List<SchedulingInfoViewModel>? InfoItems
    {
        get { return _infoItems; }
        set
        {
            _infoItems = value;

            RaisePropertyChanged(() => InfoItems);
        }
    }

    #endregion

    #region Methods

    protected override void ClearDataInternal()
    {
        // Resets through the properties so bindings are notified. Once both dates are null, both
        // availability checks report false.
        InfoItems = null;
        ProductionDate = null;
        ShippingDate = null;
    }

    protected override async Task InitData(object param)
    {
        // Lets the base class initialise first, then resolves the ids.
        await base.InitData(param);

        // Resolves the ids in this order: the param if it is an IList<long>, then the
        // "InputParameter" view value, then an empty list, so FilterIds is never null. A long[]
        // param is taken, because arrays implement IList<long>. A List<int> param falls through to
        // the next source.
        FilterIds = param as IList<long>
                    ?? ViewParams.Get<IList<long>>("InputParameter")
                    ?? new List<long>();
    }

    protected override void ClosePanel()
    {
        // Closes through the base class first and then clears the panel's data.
        base.ClosePanel();

        ClearData();
    }

    protected void SetProductionDate(DateTime? value)
    {
        _productionDate = value;

        RaisePropertyChanged(() => ProductionDate);
    }

    protected void SetShippingDate(DateTime? value)
    {
        _shippingDate = value;

        RaisePropertyChanged(() => ShippingDate);
    }

    /// <summary>
    /// Implemented by derived panels. The command invokes it only while
    /// CanCheckAvailabilityByProduction holds.
    /// </summary>
    protected abstract void CheckAvailabilityByProduction();

    protected abstract void CheckAvailabilityByShipping();

    private bool CanCheckAvailabilityByProduction()
    {
        // Depends only on ProductionDate having a value, whatever that date is.
        return ProductionDate != null;
    }

    private bool CanCheckAvailabilityByShipping()
    {
        return ShippingDate != null;
    }

    /// <summary>
    /// Derived panels decide when ScheduleCommand is enabled.
    /// </summary>
    protected abstract bool CanSchedule();

    protected abstract void Schedule();

    #endregion
}
