/*
 * Edits one production line scheduling entry. Qty, ScheduleDate and Performer write through to the
 * model and carry required-value rules. Performer choices come from a paged name search: a first
 * page replaces the list and later pages are appended to it. FillScheduledQtyCommand copies the
 * parent panel's available quantity into Qty. The parent panel is reached through a
 * WeakReferenceEx.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule.Production;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;

namespace OMS.ViewModels.Schedule.Common.SchedulingPanel;

/// <summary>The scheduling line info view model.</summary>
public class SchedulingLineInfoViewModel : EditViewModel<ProductionLineSchedulingInfoModel>
{
    #region Constants and Fields

    private readonly PerformerService _performerService;

    /// <summary>
    /// Null until the first search runs. It is replaced by a first-page search and grown by later
    /// pages.
    /// </summary>
    private ObservableRangeCollection<PerformerDto>? _performers;

    /// <summary>
    /// Holds the parent panel through a WeakReferenceEx. The ParentViewModel getter returns null
    /// while no wrapper has been assigned.
    /// </summary>
    private WeakReferenceEx<ProductionLineSchedulingPanelViewModel>? _parentViewModel;

    #endregion

    #region  Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SchedulingLineInfoViewModel"/> class.
    /// </summary>
    public SchedulingLineInfoViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PerformerService performerService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _performerService = performerService;
    }

    #endregion

    #region Commands Properties

    /// <summary>
    /// Fill Scheduled Qty
    /// </summary>
    public DelegateCommand FillScheduledQtyCommand => GetCommand<DelegateCommand>(() => FillScheduledQtyCommand, FillScheduledQty);

    #endregion

    #region Public Properties

    public ProductionLineSchedulingPanelViewModel? ParentViewModel
    {
        get { return _parentViewModel?.Target; }
        // Each assignment builds a new wrapper, including when value is null.
        set { _parentViewModel = new WeakReferenceEx<ProductionLineSchedulingPanelViewModel>(value); }
    }

    /// <summary>
    /// Whether the line's labels are printed once it is scheduled.
    /// </summary>
    public bool PrintAfterSchedule { get; set; }

    /// <summary>
    /// Number of order.
    /// </summary>
    public string? WorkOrderNumber => Model.WorkOrderNumber;

    /// <summary>
    /// Customers.
    /// </summary>
    public IList<NameDto>? Customers => Model.Customers;

    /// <summary>
    /// Name.
    /// </summary>
    public string? ItemName => Model.ItemName;

    /// <summary>
    /// Description.
    /// </summary>
    public string? ItemDescription => Model.ItemDescription;

    /// <summary>
    /// Scheduled Qty.
    /// </summary>
    [RequiredRule]
    public decimal? Qty
    {
        // Nullable so that an empty entry is possible, which RequiredRule then reports.
        get { return Model.Qty; }
        set { SetProperty(() => Qty, () => Model.Qty, Model, value); }
    }

    /// <summary>
    /// Schedule Date.
    /// </summary>
    [RequiredRule]
    public DateTime? ScheduleDate { get => Model.ScheduleDate; set => SetProperty(() => ScheduleDate, () => Model.ScheduleDate, Model, value); }

    public ObservableRangeCollection<PerformerDto>? Performers
    {
        get { return _performers; }
        set
        {
            _performers = value;

            // Raised by hand because this list lives in a field rather than on Model. AddRange in
            // the search keeps the same instance, so it does not pass through this setter.
            RaisePropertyChanged(() => Performers);
        }
    }

    /// <summary>
    /// Performer.
    /// </summary>
    [RequiredRule(Order = 0)]
    public PerformerDto? Performer { get => Model.Performer; set => SetProperty(() => Performer, () => Model.Performer, Model, value); }

    /// <summary>
    /// Priority.
    /// </summary>
    public int? Priority => Model.Priority;

    /// <summary>
    /// Search Performers By Name Command.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPerformersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchPerformersByNameCommand,
            SearchPerformersByNameAsync);

    #endregion

    #region Methods

    private async Task<bool> SearchPerformersByNameAsync(SearchFilterModel filter)
    {
        // Awaits the name search built from the filter before any change is made to Performers.
        var items = await _performerService.SearchByName(filter.GetNameFilter());

        // A Skip of 0 marks the first page. A fresh collection replaces the old one, so results
        // from an earlier search do not remain.
        if (filter.Skip == 0)
        {
            Performers = new ObservableRangeCollection<PerformerDto>(items);
        }
        else
        {
            // Later pages are appended. This requires a first-page search to have created
            // Performers beforehand.
            Performers!.AddRange(items);
        }

        // Reports whether this page returned anything. For example, an empty page yields false.
        return items.Any();
    }

    private void FillScheduledQty()
    {
        // Takes the parent's AvailableQty, so an available quantity of 12.5 sets Qty to 12.5. With
        // no parent, or no value from it, Qty becomes 0.
        Qty = ParentViewModel?.AvailableQty ?? decimal.Zero;
    }

    #endregion
}
