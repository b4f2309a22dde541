/*
 * Backs a per-warehouse settings screen for inventory-count automation: short-shipped recounts,
 * rotating cycle counts with their zero-stock search and schedule, and a list of sheet rules.
 * Choosing a warehouse reloads its location options and then its settings record, after which the
 * cycle-count preview and program status are fetched. Bound property setters write straight into
 * the ShortShipped and CycleCounts parts of that record and call MarkDirty, which the
 * _isApplyingLoadedSettings flag silences while a reload is being applied. The two validators gate
 * saving and pausing, and unsaved edits also block generating and preparing. Groups of
 * RaisePropertyChanged calls re-notify the many derived properties after loads, saves and edits
 * that change the screen's shape.
 */
using System.Collections.ObjectModel;
using OMS.Core.Base.Security;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryCount.Automation.Settings;
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.User;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.InventoryCount;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.Controls.Dialog;
using OMS.UserControls.Settings.InventoryCountAutomation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Settings.InventoryCountAutomation;
using System.Linq.Expressions;
using System.Windows;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Navigation;

namespace OMS.ViewModels.InventoryCount.Automation;

public partial class InventoryCountAutomationSettingsViewModel : BaseViewModel
{
    /// <summary>
    /// These helpers are created here rather than injected; they turn the settings and preview into
    /// the display text, cards, figures and validation messages that the read-only properties below
    /// return on every read.
    /// </summary>
    private readonly InventoryCountAutomationRunDescriber _runDescriber = new();
    private readonly CycleCountPlanDescriber _cycleCountDescriber = new();
    private readonly InventoryCountPreparationDescriber _preparationDescriber = new();
    private readonly InventoryCountScheduleText _scheduleText = new();
    private readonly InventoryCountScheduleValidator _scheduleValidator = new();
    private readonly InventoryCountSheetLayoutText _sheetLayoutText = new();
    private readonly InventoryCountWeekdaysHelper _weekdaysHelper;
    private readonly InventoryCountZeroStockValidator _zeroStockValidator = new();
    /// <summary>
    /// Starts at 3 and has no setter here; it is the Count sent when preparing several upcoming
    /// counts, and that command stays disabled unless it is above zero.
    /// </summary>
    private int _upcomingCountsToPrepare = 3;
    private readonly WarehouseInventoryCountAutomationSettingsService _settingsService;
    private readonly InventoryCountAutomationService _automationService;
    private readonly WarehouseService _warehouseService;
    private readonly UserService _userService;
    private readonly InventoryCountSheetRuleService _sheetRuleService;
    private readonly MessageDialog _messageDialog;
    private readonly UnsavedChangesGuard _unsavedChangesGuard;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly SecurityManager _securityManager;
    private readonly InventoryLocationService _inventoryLocationService;
    /// <summary>
    /// Used only when opening the rule dialog, to resolve a default warehouse for the draft.
    /// </summary>
    private readonly RuleWarehouseDefault _warehouseDefault = new();
    private readonly SheetRuleDraft _sheetRuleDraft;
    private readonly ZeroStockLocationScopeOptions _zeroStockLocationScopeOptions;
    /// <summary>
    /// Null until the first location load, so chip labels fall back to the raw id and
    /// TheOneZeroStockLocation returns null until then.
    /// </summary>
    private ObservableRangeCollection<NameDto> _locationOptions;
    private NameDto _selectedZeroStockLocation;
    private InventoryLocationType? _selectedZeroStockLocationType;
    private NameDto _selectedWarehouse;
    /// <summary>
    /// Starts as an empty record; its ShortShipped and CycleCounts parts may be null, and every
    /// setter below checks for that and does nothing when the part is absent.
    /// </summary>
    private WarehouseInventoryCountAutomationSettingsDto _settings = new();
    private bool _isRunning;
    private bool _hasUnsavedChanges;
    private int _selectedTabIndex;
    /// <summary>
    /// True only inside LoadSettings' try block, so values pushed back by bindings while a freshly
    /// loaded record is raised do not count as edits.
    /// </summary>
    private bool _isApplyingLoadedSettings;
    /// <summary>
    /// Null when no warehouse is selected; the describers are then given null.
    /// </summary>
    private CycleCountCoverageDto _cycleCountPreview;

    /// <summary>
    /// Lists every value, None included, unlike TargetModes; choosing None makes NeedsRotationBasis
    /// true and disables the prepare commands.
    /// </summary>
    public IList<CycleCountRotationBasis> RotationBases { get; } = Enum.GetValues(typeof(CycleCountRotationBasis)).Cast<CycleCountRotationBasis>().ToList();

    /// <summary>Not configured is not a plan, so it never appears here.</summary>
    public IList<CycleCountTargetMode> TargetModes { get; } = Enum.GetValues(typeof(CycleCountTargetMode)).Cast<CycleCountTargetMode>().Where(x => x != CycleCountTargetMode.NotConfigured).ToList();

    public IList<InventoryCountStockPolicy> StockPolicies { get; } = Enum.GetValues(typeof(InventoryCountStockPolicy)).Cast<InventoryCountStockPolicy>().ToList();

    public IList<InventoryCountUnknownLocationPolicy> UnknownLocationPolicies { get; } = Enum.GetValues(typeof(InventoryCountUnknownLocationPolicy)).Cast<InventoryCountUnknownLocationPolicy>().ToList();

    /// <summary>
    /// Short-shipped recounts offer only these two policies, not every value of the enum.
    /// </summary>
    public IList<InventoryCountUnknownLocationPolicy> ShortShippedUnknownLocationPolicies { get; } = new List<InventoryCountUnknownLocationPolicy> { InventoryCountUnknownLocationPolicy.Manual, InventoryCountUnknownLocationPolicy.IncludeAtBottom };

    public IList<InventoryCountSheetGrouping> SheetGroupings { get; } = Enum.GetValues(typeof(InventoryCountSheetGrouping)).Cast<InventoryCountSheetGrouping>().ToList();

    public IList<InventoryLocationType> LocationTypes { get; } = Enum.GetValues(typeof(InventoryLocationType)).Cast<InventoryLocationType>().ToList();

    public IList<InventoryCountZeroStockHandling> ZeroStockHandlings { get; } = Enum.GetValues(typeof(InventoryCountZeroStockHandling)).Cast<InventoryCountZeroStockHandling>().ToList();

    public IList<InventoryCountZeroStockDefaultPriority> ZeroStockDefaultPriorities { get; } = Enum.GetValues(typeof(InventoryCountZeroStockDefaultPriority)).Cast<InventoryCountZeroStockDefaultPriority>().ToList();

    public IList<InventoryCountZeroStockTaskShape> ZeroStockTaskShapes { get; } = Enum.GetValues(typeof(InventoryCountZeroStockTaskShape)).Cast<InventoryCountZeroStockTaskShape>().ToList();

    public IList<InventoryCountZeroStockSearchPlacement> ZeroStockSearchPlacements { get; } = Enum.GetValues(typeof(InventoryCountZeroStockSearchPlacement)).Cast<InventoryCountZeroStockSearchPlacement>().ToList();

    /// <summary>
    /// Only these three repeats are offered, in this order, rather than every value of the enum.
    /// </summary>
    public IList<InventoryCountScheduleRepeat> ScheduleRepeats { get; } = new List<InventoryCountScheduleRepeat> { InventoryCountScheduleRepeat.EveryActiveDay, InventoryCountScheduleRepeat.EveryNActiveDays, InventoryCountScheduleRepeat.Never };

    /// <summary>
    /// Collections are created empty here and filled by Initialize; nothing is loaded from the
    /// constructor.
    /// </summary>
    public InventoryCountAutomationSettingsViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, WarehouseInventoryCountAutomationSettingsService settingsService, InventoryCountAutomationService automationService, WarehouseService warehouseService, UserService userService, InventoryCountSheetRuleService sheetRuleService, MessageDialog messageDialog, UnsavedChangesGuard unsavedChangesGuard, NavigationExplorer navigationExplorer, SecurityManager securityManager, InventoryLocationService inventoryLocationService, SheetRuleDraft sheetRuleDraft, ZeroStockLocationScopeOptions zeroStockLocationScopeOptions, InventoryCountWeekdaysHelper weekdaysHelper) : base(navigationManager, messenger, viewParams)
    {
        _weekdaysHelper = weekdaysHelper;
        _sheetRuleDraft = sheetRuleDraft;
        _zeroStockLocationScopeOptions = zeroStockLocationScopeOptions;
        _settingsService = settingsService;
        _automationService = automationService;
        _warehouseService = warehouseService;
        _userService = userService;
        _sheetRuleService = sheetRuleService;
        _messageDialog = messageDialog;
        _unsavedChangesGuard = unsavedChangesGuard;
        _navigationExplorer = navigationExplorer;
        _securityManager = securityManager;
        _inventoryLocationService = inventoryLocationService;
        Warehouses = new ObservableCollection<NameDto>();
        AssignableUsers = new ObservableCollection<NameDto>();
        Programs = new ObservableCollection<InventoryCountProgramStatusDto>();
        ProgramSummaries = new ObservableCollection<InventoryCountProgramSummaryViewModel>();
        ScheduledRuleStatuses = new ObservableCollection<InventoryCountScheduledRuleStatusViewModel>();
        Rules = new ObservableCollection<InventoryCountSheetRuleViewModel>();
        // One entry per DayOfWeek value, Sunday first. The closures read CycleCounts at call time,
        // so they keep working after Settings is replaced by a reload; with no cycle-count part
        // the mask reads as 0 and writes are ignored.
        ActiveWeekdays = Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Select(day => new CycleCountActiveWeekday(day, () => CycleCounts?.ActiveWeekdays ?? 0, mask =>
        {
            if (CycleCounts == null) return;
            CycleCounts.ActiveWeekdays = mask;
            MarkDirty();
        })).ToList();
    }

    /// <summary>
    /// Enabled only once a warehouse with an id is selected, since the preview call needs that id.
    /// </summary>
    public SimpleAsyncDelegateCommand RefreshCycleCountPreviewCommand => GetAsyncCommand(() => RefreshCycleCountPreviewCommand, LoadCycleCountPreview, () => SelectedWarehouse?.Id != null);

    public DelegateCommand OpenAttentionQueueCommand => GetCommand(() => OpenAttentionQueueCommand, OpenAttentionQueue);

    public AsyncDelegateCommand<CycleCountPreviewFigure> OpenPreviewListCommand => GetAsyncCommand<AsyncDelegateCommand<CycleCountPreviewFigure>, CycleCountPreviewFigure>(() => OpenPreviewListCommand, OpenPreviewListAsync);

    public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, SaveAsync, CanSave);
    /// <summary>
    /// The lambdas read ShortShipped or CycleCounts when they run, so they act on whichever record
    /// is loaded at that moment.
    /// </summary>
    public SimpleAsyncDelegateCommand ToggleShortShippedPauseCommand => GetAsyncCommand(() => ToggleShortShippedPauseCommand, () => TogglePauseAsync(ShortShipped), () => CanTogglePause(ShortShipped));
    public SimpleAsyncDelegateCommand ToggleCycleCountPauseCommand => GetAsyncCommand(() => ToggleCycleCountPauseCommand, () => TogglePauseAsync(CycleCounts), () => CanTogglePause(CycleCounts));
    public SimpleAsyncDelegateCommand GenerateNowShortShippedCommand => GetAsyncCommand(() => GenerateNowShortShippedCommand, () => GenerateNowAsync(InventoryCountProgramType.ShortShippedRecount), CanGenerateNow);
    /// <summary>
    /// All three prepare commands share CanGenerateNow and also require a rotation basis other than
    /// None.
    /// </summary>
    public SimpleAsyncDelegateCommand PrepareTodaysCountCommand => GetAsyncCommand(() => PrepareTodaysCountCommand, () => PrepareAsync(InventoryCountPreparationScope.TodaysCount), () => CanGenerateNow() && !NeedsRotationBasis);
    public SimpleAsyncDelegateCommand PrepareNextCountCommand => GetAsyncCommand(() => PrepareNextCountCommand, () => PrepareAsync(InventoryCountPreparationScope.NextScheduledCount), () => CanGenerateNow() && !NeedsRotationBasis);
    public SimpleAsyncDelegateCommand PrepareSeveralCountsCommand => GetAsyncCommand(() => PrepareSeveralCountsCommand, () => PrepareAsync(InventoryCountPreparationScope.SeveralUpcomingCounts), () => CanGenerateNow() && !NeedsRotationBasis && UpcomingCountsToPrepare > 0);

    public int UpcomingCountsToPrepare => _upcomingCountsToPrepare;

    /// <summary>Plans the chosen cycle counts, asks before any sheet is created, then prepares them and reports the outcome.
    /// Refused while fields are unsaved, so nothing is prepared beyond what's saved.</summary>
    private async Task PrepareAsync(InventoryCountPreparationScope scope)
    {
        // The same request object drives both the planning call and the preparation, so what was
        // confirmed is what is prepared. Example: TodaysCount sends Count 1, SeveralUpcomingCounts
        // sends UpcomingCountsToPrepare (3 by default); with no warehouse selected WarehouseId
        // falls back to 0.
        var request = new InventoryCountPreparationRequest
        {
            ProgramType = InventoryCountProgramType.CycleCount,
            WarehouseId = SelectedWarehouse?.Id ?? 0,
            Scope = scope,
            Count = scope == InventoryCountPreparationScope.SeveralUpcomingCounts ? UpcomingCountsToPrepare : 1
        };
        // Planning runs first and creates nothing; preparation only follows a Yes in
        // ConfirmPreparation.
        var plan = await _automationService.PlanPreparation(request).ShowLoading(Wait);
        if (!ConfirmPreparation(plan)) return;
        var results = await _automationService.PrepareCounts(request).ShowLoading(Wait);
        // Any failed result makes the whole report an error; otherwise it is shown as a warning,
        // never as info.
        _messageDialog.Show(_preparationDescriber.Describe(plan, results), results.Any(x => x.Status == InventoryCountRunStatus.Failed) ? MessageType.Error : MessageType.Warning);
        // Status and preview are reloaded afterwards so the screen reflects the newly prepared
        // counts.
        await LoadStatus();
        await LoadCycleCountPreview();
    }

    /// <summary>Asks before any sheet is created. A plan with nothing to prepare says so and declines; otherwise the
    /// described plan is the question.</summary>
    private bool ConfirmPreparation(InventoryCountPreparationPlanDto plan)
    {
        // The description is built before the check so both the refusal and the question show the
        // same text.
        var message = _preparationDescriber.DescribePlan(plan);
        // Declines when the plan is null, has no occurrence list, or has no occurrence still
        // NotPrepared; an empty list also declines because All is true on no elements. Example:
        // three occurrences all prepared gives a warning and false; one NotPrepared gives the
        // Yes/No question.
        if (plan?.Occurrences == null || plan.Occurrences.All(x => x.State != InventoryCountOccurrenceProgress.NotPrepared))
        {
            _messageDialog.Show(message, MessageType.Warning);
            return false;
        }
        // Only Yes proceeds; No or closing the box returns false.
        return _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo, null) == MessageBoxResult.Yes;
    }
    public SimpleAsyncDelegateCommand GenerateNowScheduledRuleCommand => GetAsyncCommand(() => GenerateNowScheduledRuleCommand, () => GenerateNowAsync(InventoryCountProgramType.ScheduledRuleCount), CanGenerateNow);
    public AsyncDelegateCommand<InventoryCountSheetRuleViewModel> GenerateNowRuleCommand => GetAsyncCommand<AsyncDelegateCommand<InventoryCountSheetRuleViewModel>, InventoryCountSheetRuleViewModel>(() => GenerateNowRuleCommand, GenerateNowRuleAsync);
    /// <summary>
    /// Passing null makes EditRuleAsync start a new draft instead of editing one.
    /// </summary>
    public SimpleAsyncDelegateCommand AddRuleCommand => GetAsyncCommand(() => AddRuleCommand, async () => await EditRuleAsync(null));
    /// <summary>
    /// A null row also reaches EditRuleAsync as null, which opens a new draft just like
    /// AddRuleCommand.
    /// </summary>
    public AsyncDelegateCommand<InventoryCountSheetRuleViewModel> EditRuleCommand => GetAsyncCommand<AsyncDelegateCommand<InventoryCountSheetRuleViewModel>, InventoryCountSheetRuleViewModel>(() => EditRuleCommand, x => EditRuleAsync(x?.Model));
    /// <summary>
    /// A null row makes DeleteRuleAsync return false without asking.
    /// </summary>
    public AsyncDelegateCommand<InventoryCountSheetRuleViewModel> DeleteRuleCommand => GetAsyncCommand<AsyncDelegateCommand<InventoryCountSheetRuleViewModel>, InventoryCountSheetRuleViewModel>(() => DeleteRuleCommand, x => DeleteRuleAsync(x?.Model));
    public SimpleAsyncDelegateCommand RefreshStatusCommand => GetAsyncCommand(() => RefreshStatusCommand, LoadStatus);

    public ObservableCollection<NameDto> Warehouses { get; }
    public ObservableCollection<NameDto> AssignableUsers { get; }
    /// <summary>True while the screen holds edits that aren't in the database yet. Generating runs is refused until this
    /// clears.</summary>
    public bool HasUnsavedChanges
    {
        // The setter always raises, even when the value is unchanged.
        get => _hasUnsavedChanges;
        private set
        {
            _hasUnsavedChanges = value;
            RaisePropertyChanged(() => HasUnsavedChanges);
        }
    }

    /// <summary>Why the generate-now buttons are refusing because of unsaved edits, or null when there are none.</summary>
    public string GenerateNowBlockedHint => HasUnsavedChanges ? OMS.Resources.Dictionary.m_inventoryCountAutomationSaveBeforeGenerating : null;

    public int SelectedTabIndex => _selectedTabIndex;

    public ObservableCollection<InventoryCountProgramStatusDto> Programs { get; }
    public ObservableCollection<InventoryCountScheduledRuleStatusViewModel> ScheduledRuleStatuses { get; }
    public ObservableCollection<InventoryCountProgramSummaryViewModel> ProgramSummaries { get; }
    public ObservableCollection<InventoryCountSheetRuleViewModel> Rules { get; }

    /// <summary>
    /// Setting a warehouse starts the location and settings reload without awaiting it, so the
    /// setter returns before the new data is on screen; LoadSettings clears HasUnsavedChanges when
    /// it finishes.
    /// </summary>
    public NameDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); LoadSelectedWarehouse().Forget(); } }

    public WarehouseInventoryCountAutomationSettingsDto Settings
    {
        // Replacing the record raises only these three properties; the individual field properties
        // are re-raised by the shape groups that LoadSettings and SaveAsync call afterwards.
        get => _settings;
        private set
        {
            _settings = value;
            RaisePropertyChanged(() => Settings);
            RaisePropertyChanged(() => ShortShipped);
            RaisePropertyChanged(() => CycleCounts);
        }
    }

    /// <summary>
    /// Null whenever Settings or its short-shipped part is null, which every setter below guards
    /// against.
    /// </summary>
    public ShortShippedRecountSettingsDto ShortShipped => Settings?.ShortShippedRecounts;

    public RotatingCycleCountSettingsDto CycleCounts => Settings?.CycleCounts;
    public bool IsRunning => _isRunning;
    public bool IsShortShippedEnabled
    {
        // Any state but None counts as enabled, so a paused (Disabled) program still shows as
        // switched on.
        get => ShortShipped != null && ShortShipped.State != InventoryCountProgramState.None;
        set
        {
            if (ShortShipped == null) return;

            // Checking writes Enabled, unchecking writes None; example: a paused program that is
            // unchecked becomes None and its pause label changes back to Pause.
            var state = value ? InventoryCountProgramState.Enabled : InventoryCountProgramState.None;
            // An unchanged state returns early so it does not mark the screen dirty.
            if (ShortShipped.State == state) return;

            ShortShipped.State = state;
            RaisePropertyChanged(() => IsShortShippedEnabled);
            RaisePropertyChanged(() => ShortShippedPauseLabel);
            MarkDirty();
        }
    }

    public bool IsCycleCountEnabled
    {
        get => CycleCounts != null && CycleCounts.State != InventoryCountProgramState.None;
        set
        {
            if (CycleCounts == null) return;

            var state = value ? InventoryCountProgramState.Enabled : InventoryCountProgramState.None;
            if (CycleCounts.State == state) return;

            CycleCounts.State = state;
            RaisePropertyChanged(() => IsCycleCountEnabled);
            RaisePropertyChanged(() => CycleCountPauseLabel);
            MarkDirty();
        }
    }

    public TimeSpan ShortShippedRunTime
    {
        // Shows zero when there is no short-shipped part.
        get => ShortShipped?.RunTime ?? TimeSpan.Zero;
        // SetShortShippedValue skips the write when ShortShipped is null or the value is
        // unchanged, then raises and marks dirty.
        set => SetShortShippedValue(() => ShortShippedRunTime, ShortShipped?.RunTime, value, x => ShortShipped.RunTime = x);
    }

    public InventoryCountSheetGrouping SelectedShortShippedSheetGrouping
    {
        get => ShortShipped?.SheetGrouping ?? InventoryCountSheetGrouping.OnePickingTicketPerSheet;
        set => SetShortShippedValue(() => SelectedShortShippedSheetGrouping, ShortShipped?.SheetGrouping, value, x => ShortShipped.SheetGrouping = x);
    }

    public InventoryCountUnknownLocationPolicy SelectedShortShippedUnknownLocationPolicy
    {
        get => ShortShipped?.UnknownLocationPolicy ?? InventoryCountUnknownLocationPolicy.IncludeAtBottom;
        set => SetShortShippedValue(() => SelectedShortShippedUnknownLocationPolicy, ShortShipped?.UnknownLocationPolicy, value, x => ShortShipped.UnknownLocationPolicy = x);
    }

    public int ShortShippedMaxLinesPerSheet
    {
        get => ShortShipped?.MaxLinesPerSheet ?? 0;
        set => SetShortShippedValue(() => ShortShippedMaxLinesPerSheet, ShortShipped?.MaxLinesPerSheet, value, x => ShortShipped.MaxLinesPerSheet = x);
    }

    public long? ShortShippedAssignedUserId
    {
        get => ShortShipped?.AssignedUserId;
        set
        {
            // Written inline instead of through SetShortShippedValue because the value itself may
            // be null, which is the Unassigned entry in AssignableUsers.
            if (ShortShipped == null || ShortShipped.AssignedUserId == value) return;

            ShortShipped.AssignedUserId = value;
            RaisePropertyChanged(() => ShortShippedAssignedUserId);
            MarkDirty();
        }
    }

    public string ShortShippedPauseLabel => PauseLabel(ShortShipped);

    public string CycleCountPauseLabel => PauseLabel(CycleCounts);

    /// <summary>The day-to-day shape. Saved with the rest of the settings, and it drives which inputs are shown.</summary>
    public CycleCountRotationBasis SelectedRotationBasis
    {
        // Falls back to Items when there is no cycle-count part.
        get => CycleCounts?.RotationBasis ?? CycleCountRotationBasis.Items;
        set
        {
            // Write, mark dirty, then raise the whole cycle-count shape, which re-raises this
            // property along with the labels and hints that depend on the basis.
            if (CycleCounts == null || CycleCounts.RotationBasis == value) return;
            CycleCounts.RotationBasis = value;
            MarkDirty();
            RaiseCycleCountShape();
        }
    }

    public CycleCountTargetMode SelectedTargetMode
    {
        get => CycleCounts?.TargetMode ?? CycleCountTargetMode.FixedDailyCount;
        set
        {
            if (CycleCounts == null || CycleCounts.TargetMode == value) return;
            CycleCounts.TargetMode = value;
            MarkDirty();
            RaiseCycleCountShape();
        }
    }

    /// <summary>Whether today's runs lay out into one sheet per picking ticket or fill toward a row cap first. Only affects
    /// how rows are split across sheets, never which rows are selected.</summary>
    public InventoryCountSheetGrouping SelectedCycleCountSheetGrouping
    {
        // Defaults to one picking ticket per sheet when there is no cycle-count part.
        get => CycleCounts?.SheetGrouping ?? InventoryCountSheetGrouping.OnePickingTicketPerSheet;
        set
        {
            if (CycleCounts == null || CycleCounts.SheetGrouping == value) return;
            CycleCounts.SheetGrouping = value;
            MarkDirty();
            RaiseCycleCountShape();
        }
    }

    /// <summary>Rows per sheet, empty for unlimited. Only meaningful when the layout above is the row cap.</summary>
    public int? CycleCountMaxRowsPerSheet
    {
        // Null means unlimited rows per sheet.
        get => CycleCounts?.MaxLinesPerSheet;
        set
        {
            if (CycleCounts == null) return;
            // Zero or a negative value is stored as null, which means unlimited rows per sheet.
            // Like the other setters this marks the screen dirty, so a change made only here
            // enables the unsaved-changes prompt.
            CycleCounts.MaxLinesPerSheet = value > 0 ? value : null;
            // Raising after the normalising write makes a typed 0 or -5 show again as an empty
            // box, because the getter now returns null.
            RaisePropertyChanged(() => CycleCountMaxRowsPerSheet);
            MarkDirty();
        }
    }

    /// <summary>
    /// False when there is no cycle-count part, so an absent plan never blocks the prepare commands
    /// through this check.
    /// </summary>
    public bool NeedsRotationBasis => CycleCounts != null && CycleCounts.RotationBasis == CycleCountRotationBasis.None;
    public string RotationBasisPrompt => NeedsRotationBasis ? OMS.Resources.Dictionary.m_inventoryCountCycleChooseRotation : null;
    public bool IsFixedDailyTarget => SelectedTargetMode == CycleCountTargetMode.FixedDailyCount;
    public bool IsTargetPeriod => SelectedTargetMode == CycleCountTargetMode.FullCoveragePeriod;
    /// <summary>
    /// Every basis other than Locations, None included, gets the items-per-day wording.
    /// </summary>
    public string FixedDailyLabel => SelectedRotationBasis == CycleCountRotationBasis.Locations
        ? OMS.Resources.Dictionary.l_inventoryCountCycleLocationsPerDay
        : OMS.Resources.Dictionary.l_inventoryCountCycleItemsPerDay;

    public string RotationBasisHint => SelectedRotationBasis == CycleCountRotationBasis.Locations
        ? OMS.Resources.Dictionary.m_inventoryCountCycleLocationBasisHint
        : OMS.Resources.Dictionary.m_inventoryCountCycleItemBasisHint;

    public string ZeroStockHint => SelectedRotationBasis == CycleCountRotationBasis.Locations
        ? OMS.Resources.Dictionary.m_inventoryCountCycleZeroStockLocationHint
        : OMS.Resources.Dictionary.m_inventoryCountCycleZeroStockItemHint;

    /// <summary>
    /// The describer runs on every read; RaiseCycleCountShape re-raises these texts whenever the
    /// preview, basis or target mode changes.
    /// </summary>
    public string CycleCountSummary => _cycleCountDescriber.Summary(CycleCountPreview, SelectedRotationBasis, SelectedTargetMode);
    public string CycleCountPreviewBreakdown => _cycleCountDescriber.Breakdown(CycleCountPreview, SelectedRotationBasis);

    public string CycleCountAttentionSummary => _cycleCountDescriber.Attention(CycleCountPreview);
    public TimeSpan CycleCountRunTime
    {
        get => CycleCounts?.RunTime ?? TimeSpan.Zero;
        set => SetCycleCountValue(() => CycleCountRunTime, CycleCounts?.RunTime, value, x => CycleCounts.RunTime = x);
    }

    public int CycleCountFixedDailyCount
    {
        // Stays 0 when there is no cycle-count part; the same stored number serves whichever basis
        // is chosen.
        get => CycleCounts?.FixedDailyItemLocationCount ?? 0;
        set => SetCycleCountValue(() => CycleCountFixedDailyCount, CycleCounts?.FixedDailyItemLocationCount, value, x => CycleCounts.FixedDailyItemLocationCount = x);
    }

    public int CycleCountTargetPeriodDays
    {
        get => CycleCounts?.FullCountTargetPeriodDays ?? 0;
        set => SetCycleCountValue(() => CycleCountTargetPeriodDays, CycleCounts?.FullCountTargetPeriodDays, value, x => CycleCounts.FullCountTargetPeriodDays = x);
    }

    public InventoryCountStockPolicy CycleCountZeroStockPolicy
    {
        get => CycleCounts?.ZeroStockPolicy ?? InventoryCountStockPolicy.SuggestWithoutProposing;
        // Besides the usual check, write, raise and dirty steps, the write also re-raises
        // ZeroStockHint.
        set => SetCycleCountValue(() => CycleCountZeroStockPolicy, CycleCounts?.ZeroStockPolicy, value, x =>
        {
            CycleCounts.ZeroStockPolicy = x;
            RaisePropertyChanged(() => ZeroStockHint);
        });
    }

    public InventoryCountStockPolicy CycleCountNegativeStockPolicy
    {
        get => CycleCounts?.NegativeStockPolicy ?? InventoryCountStockPolicy.SuggestWithoutProposing;
        set => SetCycleCountValue(() => CycleCountNegativeStockPolicy, CycleCounts?.NegativeStockPolicy, value, x => CycleCounts.NegativeStockPolicy = x);
    }

    /// <summary>
    /// Cards, figures and diagnostics are rebuilt from the preview on each read.
    /// </summary>
    public IList<ScheduledRuleCountPreviewStageViewModel> CycleCountPreviewCards => _cycleCountDescriber.CycleCountCards(CycleCountPreview, SelectedRotationBasis);

    public IList<CycleCountPreviewFigure> CycleCountDiagnosticFigures => _cycleCountDescriber.CycleCountDiagnostics(CycleCountPreview);
    public string CycleCountZeroOutputReason => _cycleCountDescriber.CycleCountZeroOutputReason(CycleCountPreview);
    public bool HasCycleCountZeroOutputReason => CycleCountZeroOutputReason != null;

    public IList<CycleCountPreviewFigure> CycleCountPreviewFigures => _cycleCountDescriber.Figures(CycleCountPreview, SelectedRotationBasis);

    /// <summary>
    /// Changing the preview raises the whole cycle-count shape because most describer outputs read
    /// it.
    /// </summary>
    public CycleCountCoverageDto CycleCountPreview
    {
        get => _cycleCountPreview;
        private set
        {
            // Only LoadCycleCountPreview sets this; the preview does not refresh by itself when a
            // field is edited.
            _cycleCountPreview = value;
            RaiseCycleCountShape();
        }
    }

    public InventoryCountZeroStockHandling CycleCountZeroStockHandling
    {
        // NotConfigured is the fallback when there is no cycle-count part.
        get => CycleCounts?.ZeroStockHandling ?? InventoryCountZeroStockHandling.NotConfigured;
        // Changing the handling re-raises the zero-stock shape, since the offered scopes,
        // visibility flags and validation all derive from it.
        set => SetCycleCountValue(() => CycleCountZeroStockHandling, CycleCounts?.ZeroStockHandling, value, x =>
        {
            CycleCounts.ZeroStockHandling = x;
            RaiseZeroStockShape();
        });
    }

    public InventoryCountZeroStockLocationScope CycleCountZeroStockLocationScope
    {
        get => CycleCounts?.ZeroStockLocationScope ?? InventoryCountZeroStockLocationScope.ItemDefault;
        // A scope change likewise re-raises the zero-stock shape, which rebuilds chips and the
        // validation message.
        set => SetCycleCountValue(() => CycleCountZeroStockLocationScope, CycleCounts?.ZeroStockLocationScope, value, x =>
        {
            CycleCounts.ZeroStockLocationScope = x;
            RaiseZeroStockShape();
        });
    }

    public InventoryCountZeroStockDefaultPriority CycleCountZeroStockDefaultPriority
    {
        get => CycleCounts?.ZeroStockDefaultPriority ?? InventoryCountZeroStockDefaultPriority.PreferLowStock;
        set => SetCycleCountValue(() => CycleCountZeroStockDefaultPriority, CycleCounts?.ZeroStockDefaultPriority, value, x => CycleCounts.ZeroStockDefaultPriority = x);
    }

    public InventoryCountZeroStockTaskShape CycleCountZeroStockTaskShape
    {
        get => CycleCounts?.ZeroStockTaskShape ?? InventoryCountZeroStockTaskShape.OneSearchTask;
        set => SetCycleCountValue(() => CycleCountZeroStockTaskShape, CycleCounts?.ZeroStockTaskShape, value, x => CycleCounts.ZeroStockTaskShape = x);
    }

    public InventoryCountZeroStockSearchPlacement CycleCountZeroStockSearchPlacement
    {
        get => CycleCounts?.ZeroStockSearchPlacement ?? InventoryCountZeroStockSearchPlacement.KnownLocations;
        set => SetCycleCountValue(() => CycleCountZeroStockSearchPlacement, CycleCounts?.ZeroStockSearchPlacement, value, x => CycleCounts.ZeroStockSearchPlacement = x);
    }

    public InventoryCountUnknownLocationPolicy CycleCountUnknownLocationPolicy
    {
        get => CycleCounts?.UnknownLocationPolicy ?? InventoryCountUnknownLocationPolicy.Manual;
        // This stored field is also bound through CycleCountZeroStockFallback; both properties
        // read and write the same UnknownLocationPolicy.
        set => SetCycleCountValue(() => CycleCountUnknownLocationPolicy, CycleCounts?.UnknownLocationPolicy, value, x =>
        {
            CycleCounts.UnknownLocationPolicy = x;
            RaiseZeroStockShape();
        });
    }

    /// <summary>
    /// Only CountAtSelectedLocations makes this true; FindThem is handled by ChoosesSearchArea
    /// instead.
    /// </summary>
    public bool CountsZeroStockSomewhere => CycleCountZeroStockHandling == InventoryCountZeroStockHandling.CountAtSelectedLocations;
    public bool UsesItemDefaultLocation => CountsZeroStockSomewhere && CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.ItemDefault;
    /// <summary>
    /// Requires CountAtSelectedLocations with a LocationTypes or SpecificLocations scope;
    /// ItemDefault and OneLocation don't allow choosing a task shape.
    /// </summary>
    public bool CanChooseZeroStockTaskShape => CountsZeroStockSomewhere && (CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.LocationTypes || CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.SpecificLocations);

    /// <summary>Any choice at all of where the rows come from — all locations, one place, named spots, or whole kinds of
    /// places — rather than only ever checking the item's own bins.</summary>
    public bool ChoosesSearchArea => CycleCountZeroStockHandling == InventoryCountZeroStockHandling.FindThem;

    /// <summary>True when a plan checking every item's own bins falls back to a search over the whole warehouse the moment an item has no bin on file.</summary>
    public bool SearchesWarehouseWideByFallback => UsesItemDefaultLocation && CycleCountZeroStockFallback == InventoryCountUnknownLocationPolicy.IncludeAtBottom;

    /// <summary>
    /// True in three cases: FindThem; CountAtSelectedLocations with a LocationTypes or
    /// SpecificLocations scope; or CountAtSelectedLocations with ItemDefault and IncludeAtBottom.
    /// Example: CountAtSelectedLocations, ItemDefault and Manual gives false. The third case is the
    /// same test as SearchesWarehouseWideByFallback.
    /// </summary>
    public bool CanProduceSearchRows => CycleCountZeroStockHandling == InventoryCountZeroStockHandling.FindThem || CanChooseZeroStockTaskShape || (UsesItemDefaultLocation && CycleCountUnknownLocationPolicy == InventoryCountUnknownLocationPolicy.IncludeAtBottom);
    public bool UsesOneSelectedLocation => CountsZeroStockSomewhere && CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.OneLocation;

    /// <summary>
    /// Both pickers need FindThem handling, unlike the task shape choice, which needs
    /// CountAtSelectedLocations.
    /// </summary>
    public bool PicksNamedLocations => ChoosesSearchArea && CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.SpecificLocations;
    public bool PicksLocationTypes => ChoosesSearchArea && CycleCountZeroStockLocationScope == InventoryCountZeroStockLocationScope.LocationTypes;

    public ObservableRangeCollection<NameDto> LocationOptions
    {
        get => _locationOptions;
        private set
        {
            // A new collection replaces the old one rather than being refilled, so bindings pick
            // it up through this raise.
            _locationOptions = value;
            RaisePropertyChanged(() => LocationOptions);
        }
    }

    /// <summary>The location dropdown's own variable, kept apart from the saved list so that choosing here doesn't add a chip
    /// or mark the screen dirty until the plus button is pressed.</summary>
    public NameDto SelectedZeroStockLocation
    {
        get => _selectedZeroStockLocation;
        set
        {
            _selectedZeroStockLocation = value;
            RaisePropertyChanged(() => SelectedZeroStockLocation);
        }
    }

    /// <summary>The single location searched when the plan uses one selected location.</summary>
    public NameDto TheOneZeroStockLocation
    {
        get
        {
            // Only the first stored id is used; an empty or missing list gives null.
            long? id = CycleCounts?.ZeroStockLocationIds?.Count > 0 ? CycleCounts.ZeroStockLocationIds[0] : null;
            // Returns null when the options are not loaded yet or the id is not among this
            // warehouse's locations.
            return LocationOptions?.FirstOrDefault(x => x.Id == id);
        }
        set
        {
            if (CycleCounts == null) return;
            // The whole list is replaced, not just its first entry. Example: ids [4, 9] and
            // picking location 7 leaves [7]; clearing the pick leaves an empty list.
            CycleCounts.ZeroStockLocationIds = value?.Id != null ? [value.Id.Value] : [];
            // There is no equality check, so re-picking the same location still marks the screen
            // dirty.
            MarkDirty();
            RaisePropertyChanged(() => TheOneZeroStockLocation);
            RaiseZeroStockShape();
        }
    }

    /// <summary>The location-type dropdown's own variable, kept apart from the saved list so choosing here doesn't add a
    /// chip or mark the screen dirty before the plus is pressed.</summary>
    public InventoryLocationType? SelectedZeroStockLocationType
    {
        get => _selectedZeroStockLocationType;
        set
        {
            _selectedZeroStockLocationType = value;
            RaisePropertyChanged(() => SelectedZeroStockLocationType);
        }
    }

    /// <summary>The named locations that make the search area, one chip each.</summary>
    public IList<InventoryCountZeroStockChip> ZeroStockLocationChips => [.. (CycleCounts?.ZeroStockLocationIds ?? []).Select((id, index) => new InventoryCountZeroStockChip { Index = index, InventoryLocationId = id, Label = LocationOptions?.FirstOrDefault(x => x.Id == id)?.Name ?? id.ToString() })];

    /// <summary>
    /// Chips are rebuilt on each read, so Index is just the current position in the list. Location
    /// chips work the same way, except that their label falls back to the id's text, for example
    /// "42", when that id is not among the loaded options.
    /// </summary>
    public IList<InventoryCountZeroStockChip> ZeroStockTypeChips => [.. (CycleCounts?.ZeroStockLocationTypes ?? []).Select((type, index) => new InventoryCountZeroStockChip { Index = index, LocationType = type, Label = type.GetEnumName() })];

    public DelegateCommand AddZeroStockLocationCommand => GetCommand(() => AddZeroStockLocationCommand, AddZeroStockLocation, CanAddZeroStockLocation);
    public DelegateCommand RemoveZeroStockLocationCommand => GetCommand<DelegateCommand, InventoryCountZeroStockChip>(() => RemoveZeroStockLocationCommand, RemoveZeroStockLocation);
    public DelegateCommand AddZeroStockLocationTypeCommand => GetCommand(() => AddZeroStockLocationTypeCommand, AddZeroStockLocationType, CanAddZeroStockLocationType);
    public DelegateCommand RemoveZeroStockLocationTypeCommand => GetCommand<DelegateCommand, InventoryCountZeroStockChip>(() => RemoveZeroStockLocationTypeCommand, RemoveZeroStockLocationType);

    /// <summary>A location is picked and is not in the search area yet.</summary>
    private bool CanAddZeroStockLocation() =>
        CycleCounts != null && SelectedZeroStockLocation?.Id != null && !(CycleCounts.ZeroStockLocationIds?.Contains(SelectedZeroStockLocation.Id.Value) ?? false);

    /// <summary>A location type is picked and is not in the search area yet.</summary>
    private bool CanAddZeroStockLocationType() =>
        CycleCounts != null && SelectedZeroStockLocationType.HasValue && !(CycleCounts.ZeroStockLocationTypes?.Contains(SelectedZeroStockLocationType.Value) ?? false);

    /// <summary>
    /// The guard repeats the command's can-execute check, so a direct call with no pick or with a
    /// duplicate does nothing.
    /// </summary>
    private void AddZeroStockLocation()
    {
        if (!CanAddZeroStockLocation()) return;
        // A new list is assigned rather than the existing one being modified, and a null list
        // starts from empty.
        CycleCounts.ZeroStockLocationIds = (CycleCounts.ZeroStockLocationIds ?? []).Concat([SelectedZeroStockLocation.Id!.Value]).ToList();
        // Clearing the pick disables the add command until another location is chosen;
        // RaiseZeroStockShape then refreshes the commands.
        SelectedZeroStockLocation = null;
        MarkDirty();
        RaiseZeroStockShape();
    }

    /// <summary>
    /// Removal matches by id rather than by the chip's Index, so every entry with that id goes.
    /// </summary>
    private void RemoveZeroStockLocation(InventoryCountZeroStockChip chip)
    {
        if (chip?.InventoryLocationId == null || CycleCounts?.ZeroStockLocationIds == null) return;
        // As with adding, a fresh list replaces the stored one.
        CycleCounts.ZeroStockLocationIds = CycleCounts.ZeroStockLocationIds.Where(x => x != chip.InventoryLocationId.Value).ToList();
        MarkDirty();
        RaiseZeroStockShape();
    }

    /// <summary>
    /// Mirrors AddZeroStockLocation for location types, including the duplicate check and the
    /// cleared pick.
    /// </summary>
    private void AddZeroStockLocationType()
    {
        if (!CanAddZeroStockLocationType()) return;
        CycleCounts.ZeroStockLocationTypes = (CycleCounts.ZeroStockLocationTypes ?? []).Concat([SelectedZeroStockLocationType.Value]).ToList();
        SelectedZeroStockLocationType = null;
        MarkDirty();
        RaiseZeroStockShape();
    }

    /// <summary>
    /// Removes every stored entry equal to the chip's type; a chip without a type does nothing.
    /// </summary>
    private void RemoveZeroStockLocationType(InventoryCountZeroStockChip chip)
    {
        if (chip?.LocationType == null || CycleCounts?.ZeroStockLocationTypes == null) return;
        CycleCounts.ZeroStockLocationTypes = CycleCounts.ZeroStockLocationTypes.Where(x => x != chip.LocationType.Value).ToList();
        MarkDirty();
        RaiseZeroStockShape();
    }

    /// <summary>
    /// The validator only sees the handling, the scope and how many ids and types are stored; a
    /// missing list counts as 0.
    /// </summary>
    public string ZeroStockValidationMessage => _zeroStockValidator.Validate(CycleCountZeroStockHandling, CycleCountZeroStockLocationScope, CycleCounts?.ZeroStockLocationIds?.Count ?? 0, CycleCounts?.ZeroStockLocationTypes?.Count ?? 0);
    public bool HasZeroStockValidationMessage => ZeroStockValidationMessage != null;
    /// <summary>
    /// This is a second binding onto UnknownLocationPolicy, shared with
    /// CycleCountUnknownLocationPolicy.
    /// </summary>
    public InventoryCountUnknownLocationPolicy CycleCountZeroStockFallback
    {
        get => CycleCounts?.UnknownLocationPolicy ?? InventoryCountUnknownLocationPolicy.Manual;
        // RaiseZeroStockShape re-raises this property again along with every flag that reads the
        // shared policy.
        set => SetCycleCountValue(() => CycleCountZeroStockFallback, CycleCounts?.UnknownLocationPolicy, value, x => { CycleCounts.UnknownLocationPolicy = x; RaiseZeroStockShape(); });
    }

    /// <summary>
    /// The fixed phrase at the end is passed to the describer as it stands.
    /// </summary>
    public string SheetLayoutSummary => _sheetLayoutText.Describe(SelectedCycleCountSheetGrouping, CycleCountMaxRowsPerSheet, CanProduceSearchRows, CycleCountZeroStockSearchPlacement, CycleCountNegativeStockPolicy, "this run selects");

    /// <summary>
    /// The offered scopes depend on the handling, which is why RaiseZeroStockShape re-raises this
    /// list.
    /// </summary>
    public IList<InventoryCountZeroStockLocationScope> ZeroStockLocationScopes => _zeroStockLocationScopeOptions.For(CycleCountZeroStockHandling);

    public InventoryCountScheduleRepeat CycleCountScheduleRepeat
    {
        get => CycleCounts?.ScheduleRepeat ?? InventoryCountScheduleRepeat.EveryActiveDay;
        // Besides the value itself, this re-raises the interval visibility, the summary and the
        // validation message.
        set => SetCycleCountValue(() => CycleCountScheduleRepeat, CycleCounts?.ScheduleRepeat, value, x =>
        {
            CycleCounts.ScheduleRepeat = x;
            RaisePropertyChanged(() => CountsEveryNActiveDays);
            RaisePropertyChanged(() => CycleCountScheduleSummary);
            RaisePropertyChanged(() => CycleCountScheduleValidationMessage);
            RaisePropertyChanged(() => HasCycleCountScheduleValidationMessage);
        });
    }

    public int? CycleCountActiveDayInterval
    {
        get => CycleCounts?.ActiveDayInterval;
        set
        {
            // The equality check runs before normalising, and a value of zero or less is stored as
            // null. Example: typing 0 over an empty interval stores null and still marks the
            // screen dirty.
            if (CycleCounts == null || CycleCounts.ActiveDayInterval == value) return;
            CycleCounts.ActiveDayInterval = value > 0 ? value : null;
            RaisePropertyChanged(() => CycleCountActiveDayInterval);
            MarkDirty();
            RaiseCycleCountScheduleShape();
        }
    }

    public DateTime? CycleCountScheduleStartDate
    {
        get => CycleCounts?.ScheduleStartDate;
        set
        {
            // The comparison uses the incoming value before the time of day is dropped, so picking
            // the same day with a time attached still counts as a change.
            if (CycleCounts == null || CycleCounts.ScheduleStartDate == value) return;
            CycleCounts.ScheduleStartDate = value?.Date;
            RaisePropertyChanged(() => CycleCountScheduleStartDate);
            MarkDirty();
            RaiseCycleCountScheduleShape();
        }
    }

    /// <summary>
    /// Null while a validation message exists, so the panel shows either the summary or the error,
    /// not both.
    /// </summary>
    public string CycleCountScheduleSummary => HasCycleCountScheduleValidationMessage ? null : _scheduleText.Describe(CycleCountScheduleDefinition());
    public string CycleCountScheduleValidationMessage => _scheduleValidator.Validate(CycleCountScheduleDefinition());
    public bool HasCycleCountScheduleValidationMessage => CycleCountScheduleValidationMessage != null;

    private InventoryCountScheduleDefinition CycleCountScheduleDefinition()
    {
        // Built fresh from the current cycle-count part on each read; with no part both the text
        // and the validator receive null.
        var cycle = CycleCounts;
        if (cycle == null) return null;
        // a switched-off plan constrains nothing
        var repeat = cycle.State == InventoryCountProgramState.Enabled ? cycle.ScheduleRepeat : InventoryCountScheduleRepeat.Never;
        // A paused (Disabled) plan and a None plan are both described and validated as Never,
        // whatever repeat is stored; a null weekday mask is passed to the helper as 0.
        return new InventoryCountScheduleDefinition
        {
            Repeat = repeat,
            RunTime = cycle.RunTime,
            ActiveDayInterval = cycle.ActiveDayInterval,
            StartDate = cycle.ScheduleStartDate,
            ActiveWeekdays = _weekdaysHelper.ToDaysOfWeek(cycle.ActiveWeekdays ?? 0)
        };
    }

    /// <summary>
    /// Controls whether the interval input is shown.
    /// </summary>
    public bool CountsEveryNActiveDays => CycleCountScheduleRepeat == InventoryCountScheduleRepeat.EveryNActiveDays;
    public IList<CycleCountActiveWeekday> ActiveWeekdays { get; }
    /// <summary>The schedule summary, its validation and the commands that depend on a complete schedule.</summary>
    private void RaiseCycleCountScheduleShape()
    {
        // IsConfigurationComplete feeds CanSave and CanGenerateNow, so the commands are
        // re-evaluated at the end of this group.
        RaisePropertyChanged(() => CycleCountScheduleSummary);
        RaisePropertyChanged(() => CycleCountScheduleValidationMessage);
        RaisePropertyChanged(() => HasCycleCountScheduleValidationMessage);
        RaisePropertyChanged(() => IsConfigurationComplete);
        RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Re-raises every flag, chip list and message derived from the zero-stock fields, then
    /// re-evaluates the commands, because the zero-stock validation is part of
    /// IsConfigurationComplete.
    /// </summary>
    private void RaiseZeroStockShape()
    {
        RaisePropertyChanged(() => CountsZeroStockSomewhere);
        RaisePropertyChanged(() => UsesItemDefaultLocation);
        RaisePropertyChanged(() => CanChooseZeroStockTaskShape);
        RaisePropertyChanged(() => CanProduceSearchRows);
        RaisePropertyChanged(() => ZeroStockLocationScopes);
        RaisePropertyChanged(() => ChoosesSearchArea);
        RaisePropertyChanged(() => SearchesWarehouseWideByFallback);
        RaisePropertyChanged(() => UsesOneSelectedLocation);
        RaisePropertyChanged(() => PicksNamedLocations);
        RaisePropertyChanged(() => PicksLocationTypes);
        RaisePropertyChanged(() => ZeroStockLocationChips);
        RaisePropertyChanged(() => ZeroStockTypeChips);
        RaisePropertyChanged(() => TheOneZeroStockLocation);
        RaisePropertyChanged(() => ZeroStockValidationMessage);
        RaisePropertyChanged(() => HasZeroStockValidationMessage);
        RaisePropertyChanged(() => IsConfigurationComplete);
        RaisePropertyChanged(() => CycleCountZeroStockFallback);
        RaisePropertyChanged(() => SheetLayoutSummary);
        RaiseCanExecuteChanged();
    }

    /// <summary>The zero-stock shape plus the schedule panel's fields for cycle counts. Loading saved or defaulted settings
    /// goes through here instead of RaiseZeroStockShape, so the schedule shows what was just read rather than what was open.</summary>
    private void RaiseCycleCountScheduleAndZeroStockShape()
    {
        // The zero-stock flags come first, then the stored fields and the schedule inputs.
        RaiseZeroStockShape();
        RaisePropertyChanged(() => CycleCountZeroStockHandling);
        RaisePropertyChanged(() => CycleCountZeroStockLocationScope);
        RaisePropertyChanged(() => CycleCountZeroStockDefaultPriority);
        RaisePropertyChanged(() => CycleCountZeroStockTaskShape);
        RaisePropertyChanged(() => CycleCountZeroStockSearchPlacement);
        RaisePropertyChanged(() => CycleCountUnknownLocationPolicy);
        RaisePropertyChanged(() => CycleCountScheduleRepeat);
        RaisePropertyChanged(() => CountsEveryNActiveDays);
        RaisePropertyChanged(() => CycleCountScheduleSummary);
        RaisePropertyChanged(() => CycleCountScheduleValidationMessage);
        RaisePropertyChanged(() => HasCycleCountScheduleValidationMessage);
        RaisePropertyChanged(() => CycleCountActiveDayInterval);
        RaisePropertyChanged(() => CycleCountScheduleStartDate);
        // The weekday checkboxes read the mask through their closures, so they need an explicit
        // refresh after a reload.
        foreach (var day in ActiveWeekdays) day.Refresh();
    }

    /// <summary>
    /// Warehouses, users and rules load before the selected warehouse; if none is selected yet,
    /// LoadSettings falls back to an empty record.
    /// </summary>
    public override async Task Initialize()
    {
        await base.Initialize();
        await LoadWarehouses();
        await LoadAssignableUsers();
        await LoadRules();
        await LoadSelectedWarehouse();
    }

    private async Task LoadSelectedWarehouse()
    {
        // Locations load before the settings so that chip labels and the single-location pick
        // resolve against the new warehouse's locations.
        await LoadLocationOptions();
        await LoadSettings();
    }
    private async Task LoadLocationOptions()
    {
        var result = await _inventoryLocationService.Search(new InventoryLocationFilter { WarehouseId = SelectedWarehouse?.Id });
        // After the new options arrive the zero-stock shape is re-raised, so chips that showed raw
        // ids pick up their names.
        LocationOptions = new ObservableRangeCollection<NameDto>(result.Select(x => new NameDto { Id = x.Id, Name = x.Name }));
        RaiseZeroStockShape();
    }

    private async Task LoadWarehouses()
    {
        var warehouses = await _warehouseService.GetAll();
        Warehouses.Clear();
        foreach (var warehouse in warehouses) Warehouses.Add(new NameDto { Id = warehouse.Id, Name = warehouse.Name });
    }
    private async Task LoadAssignableUsers()
    {
        var users = await _userService.SearchDtoByName(null, true, true);
        AssignableUsers.Clear();
        // The Unassigned entry has a null Id and always comes first, matching a null
        // ShortShippedAssignedUserId.
        AssignableUsers.Add(new NameDto { Id = null, Name = OMS.Resources.Dictionary.l_inventoryCountAutomationUnassigned });
        foreach (var user in users) AssignableUsers.Add(new NameDto { Id = user.Id, Name = user.Name });
    }

    /// <summary>
    /// Closing the window defers to the unsaved-changes prompt and returns its answer.
    /// </summary>
    protected override bool CloseWindowInternal() => ConfirmLeavingUnsavedChanges();

    /// <summary>
    /// Re-raises every cycle-count field and each describer-derived text; it doesn't refresh
    /// command state, which the other shape groups do.
    /// </summary>
    private void RaiseCycleCountShape()
    {
        RaisePropertyChanged(() => SelectedRotationBasis);
        RaisePropertyChanged(() => NeedsRotationBasis);
        RaisePropertyChanged(() => RotationBasisPrompt);
        RaisePropertyChanged(() => SelectedTargetMode);
        RaisePropertyChanged(() => SelectedCycleCountSheetGrouping);
        RaisePropertyChanged(() => CycleCountMaxRowsPerSheet);
        RaisePropertyChanged(() => IsFixedDailyTarget);
        RaisePropertyChanged(() => IsTargetPeriod);
        RaisePropertyChanged(() => FixedDailyLabel);
        RaisePropertyChanged(() => RotationBasisHint);
        RaisePropertyChanged(() => ZeroStockHint);
        RaisePropertyChanged(() => CycleCountSummary);
        RaisePropertyChanged(() => CycleCountPreviewBreakdown);
        RaisePropertyChanged(() => CycleCountAttentionSummary);
        RaisePropertyChanged(() => CycleCountPreviewFigures);
        RaisePropertyChanged(() => CycleCountPreviewCards);
        RaisePropertyChanged(() => CycleCountDiagnosticFigures);
        RaisePropertyChanged(() => CycleCountZeroOutputReason);
        RaisePropertyChanged(() => HasCycleCountZeroOutputReason);
        RaisePropertyChanged(() => CycleCountRunTime);
        RaisePropertyChanged(() => CycleCountFixedDailyCount);
        RaisePropertyChanged(() => CycleCountTargetPeriodDays);
        RaisePropertyChanged(() => CycleCountZeroStockPolicy);
        RaisePropertyChanged(() => CycleCountNegativeStockPolicy);
    }

    /// <summary>
    /// Returns early when there is no cycle-count part or the value is unchanged, then writes,
    /// raises and marks dirty in that order. Example: setting the run time to 06:00 when it is
    /// already 06:00 does nothing. The nullable current value is null only when CycleCounts is
    /// null.
    /// </summary>
    private void SetCycleCountValue<T>(Expression<Func<T>> property, T? current, T value, Action<T> write) where T : struct
    {
        if (CycleCounts == null || current.HasValue && current.Value.Equals(value)) return;

        write(value);
        RaisePropertyChanged(property);
        MarkDirty();
    }

    /// <summary>
    /// The short-shipped twin of SetCycleCountValue, guarded on ShortShipped instead.
    /// </summary>
    private void SetShortShippedValue<T>(Expression<Func<T>> property, T? current, T value, Action<T> write) where T : struct
    {
        if (ShortShipped == null || current.HasValue && current.Value.Equals(value)) return;

        write(value);
        RaisePropertyChanged(property);
        MarkDirty();
    }

    /// <summary>
    /// Re-raises every short-shipped field; it is used after a load or save replaces the record.
    /// </summary>
    private void RaiseShortShippedShape()
    {
        RaisePropertyChanged(() => IsShortShippedEnabled);
        RaisePropertyChanged(() => ShortShippedPauseLabel);
        RaisePropertyChanged(() => ShortShippedRunTime);
        RaisePropertyChanged(() => SelectedShortShippedSheetGrouping);
        RaisePropertyChanged(() => SelectedShortShippedUnknownLocationPolicy);
        RaisePropertyChanged(() => ShortShippedMaxLinesPerSheet);
        RaisePropertyChanged(() => ShortShippedAssignedUserId);
    }

    private void MarkDirty()
    {
        // While a loaded record is being applied, changes pushed back by bindings are ignored.
        if (_isApplyingLoadedSettings) return;
        HasUnsavedChanges = true;
    }

    public bool ConfirmLeavingUnsavedChanges()
    {
        // A clean screen lets the user leave without a prompt.
        if (!HasUnsavedChanges) return true;

        switch (_unsavedChangesGuard.Ask())
        {
            case UnsavedChangesChoice.Save:
                // if we're leaving, theres no need to wait
                SaveAsync().Forget();
                // True is returned before the save has completed and without knowing its outcome.
                return true;
            case UnsavedChangesChoice.Discard:
                // Discarding only clears the flag; the edited values stay in memory until the next
                // load.
                HasUnsavedChanges = false;
                return true;
            // Any other answer keeps the user on the screen.
            default:
                return false;
        }
    }

    private async Task<bool> GenerateNowRuleAsync(InventoryCountSheetRuleViewModel rule)
    {
        // A null rule is sent as Guid.Empty, and the warehouse id may be null when none is
        // selected.
        var result = await _automationService.GenerateNowSheetRule(rule?.Id ?? Guid.Empty, SelectedWarehouse?.Id).ShowLoading(Wait);
        _messageDialog.Show(DescribeRun(result), OutcomeType(result));
        await LoadStatus();
        // Always returns true once the report is shown.
        return true;
    }

    private async Task LoadCycleCountPreview()
    {
        // The current on-screen cycle-count values are sent, saved or not, so the preview reflects
        // unsaved edits.
        CycleCountPreview = SelectedWarehouse?.Id == null ? null : await _automationService.PreviewCycleCount(SelectedWarehouse.Id.Value, CycleCounts);
    }

    private async Task<bool> OpenPreviewListAsync(CycleCountPreviewFigure figure)
    {
        // Only figures marked openable do anything, and only with a warehouse selected.
        if (figure is not { CanOpen: true } || SelectedWarehouse?.Id == null) return false;
        // The dialog reads its input from ViewParams under this key, including the current
        // cycle-count values and the figure's list.
        ViewParams["InventoryCountPreviewRows"] = new CycleCountPreviewRowsContract { WarehouseId = SelectedWarehouse.Id.Value, Settings = CycleCounts, List = figure.List };
        await new DialogControl<object>(typeof(CycleCountPreviewRowsDialog)).ShowDialog<object>(null, figure.Label);
        return true;
    }

    private void OpenAttentionQueue() => _navigationExplorer.ShowInventoryCountAttention();

    private async Task LoadSettings()
    {
        // With no warehouse an empty record is shown, and the method returns before the flag,
        // preview and status steps, so HasUnsavedChanges keeps its value.
        if (SelectedWarehouse?.Id is not { } warehouseId)
        {
            Settings = new WarehouseInventoryCountAutomationSettingsDto();
            return;
        }

        // The flag is raised before Settings is replaced, so the setters that bindings trigger
        // while the raises run do not mark the screen dirty.
        _isApplyingLoadedSettings = true;
        try
        {
            // A null load result becomes a fresh record tied to this warehouse.
            Settings = await _settingsService.Load(warehouseId) ?? new WarehouseInventoryCountAutomationSettingsDto { WarehouseId = SelectedWarehouse.Id.Value };
            RaiseShortShippedShape();
            RaiseCycleCountShape();
            RaiseCycleCountScheduleAndZeroStockShape();
        }
        finally
        {
            // Reset in finally so a failed load does not leave every later edit silently unmarked.
            _isApplyingLoadedSettings = false;
        }
        // Cleared only after the flag is off and the whole record has been raised.
        HasUnsavedChanges = false;
        await LoadCycleCountPreview();
        await LoadStatus();
    }

    private async Task LoadStatus()
    {
        // Status for every program is loaded, then filtered here by warehouse.
        var status = await _automationService.LoadAutomationStatus();
        Programs.Clear();
        ProgramSummaries.Clear();
        ScheduledRuleStatuses.Clear();
        var warehouseId = SelectedWarehouse?.Id;
        foreach (var row in status?.Programs ?? [])
        {
            // With a warehouse selected, only program rows for that warehouse are kept; with none
            // selected, every row is kept.
            if (warehouseId != null && row.WarehouseId != warehouseId.Value) continue;

            Programs.Add(row);
            ProgramSummaries.Add(new InventoryCountProgramSummaryViewModel(row));
        }
        foreach (var row in status?.ScheduledRules ?? [])
        {
            // Rule rows without a warehouse are kept for every selection. Example: with warehouse
            // 5 selected, rows for 5 and rows with no warehouse stay, while rows for 7 are
            // dropped.
            if (warehouseId != null && row.WarehouseId != null && row.WarehouseId != warehouseId) continue;

            ScheduledRuleStatuses.Add(new InventoryCountScheduledRuleStatusViewModel(row));
        }
    }

    private async Task LoadRules()
    {
        var rules = await _sheetRuleService.LoadSheetRules(true);
        Rules.Clear();
        foreach (var rule in rules) Rules.Add(new InventoryCountSheetRuleViewModel(rule));
    }

    private async Task<bool> EditRuleAsync(InventoryCountSheetRuleDto rule)
    {
        // A null rule starts a new draft; otherwise the rule is turned into an editable draft.
        var draft = rule == null ? _sheetRuleService.CreateDraft() : _sheetRuleService.EditDraft(rule);
        // The draft's own warehouse and the resolved default are handed to _sheetRuleDraft, whose
        // result replaces the draft's warehouse.
        draft.WarehouseId = _sheetRuleDraft.WarehouseId(draft.WarehouseId, _warehouseDefault.Resolve());
        // The dialog's view model loads its users, warehouses and values before it is shown.
        var viewModel = new InventoryCountSheetRuleDialogViewModel(draft, _sheetRuleService);
        // Initialize is awaited before the dialog is created, so it opens with its lists filled.
        await viewModel.Initialize();
        var dialog = new DialogControl<InventoryCountSheetRuleDto>(typeof(InventoryCountSheetRuleDialog), viewModel, minWidth: 800, minHeight: 760);
        // A draft without an Id gets the add title; one with an Id gets the edit title.
        await dialog.ShowDialog<object>(null, draft.Id == null ? OMS.Resources.Dictionary.l_inventoryCountSheetRulesAdd : OMS.Resources.Dictionary.l_inventoryCountSheetRulesEdit);
        // The dialog closes with the saved rule or null; the rules are reloaded whether the user saved or
        // cancelled.
        await LoadRules();
        // Always returns true.
        return true;
    }

    private async Task<bool> DeleteRuleAsync(InventoryCountSheetRuleDto rule)
    {
        // A null rule or any answer other than Yes returns false without calling the service.
        if (rule == null || _messageDialog.Show(OMS.Resources.Dictionary.m_inventoryCountSheetRuleDeleteConfirm, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return false;
        await _sheetRuleService.DeleteSheetRule(rule.Id.GetValueOrDefault());
        await LoadRules();
        return true;
    }

    /// <summary>
    /// A clean screen can still be saved; unsaved edits are not required, only a warehouse, no
    /// running job and a complete configuration.
    /// </summary>
    private bool CanSave() => SelectedWarehouse?.Id != null && !IsRunning && IsConfigurationComplete;

    /// <summary>
    /// Persists the short-shipped recount and rotating cycle count settings together, since both live in one
    /// warehouse-scoped settings record.
    /// </summary>
    private async Task SaveAsync()
    {
        // The whole record is sent; when the save reports failure nothing else happens, so the
        // edits and HasUnsavedChanges stay as they were.
        var saved = await _settingsService.Save(Settings);
        if (!saved) return;
        // The record is re-raised, the flag is cleared, then status and preview are reloaded, in
        // that order.
        RaiseShortShippedShape();
        RaiseCycleCountShape();
        RaiseCycleCountScheduleAndZeroStockShape();
        HasUnsavedChanges = false;
        await LoadStatus();
        await LoadCycleCountPreview();
    }

    /// <summary>
    /// Pausing needs a program that is switched on (not None) and the same conditions as saving.
    /// </summary>
    private bool CanTogglePause(IInventoryCountWarehouseProgramSettings program) => program != null && program.State != InventoryCountProgramState.None && CanSave();

    /// <summary>
    /// Flips a single program between Enabled and Disabled without touching any of its other settings, then
    /// saves immediately — the whole point is that one program can be paused while the rest keep running,
    /// so this commits on its own rather than waiting for the next full save.
    /// </summary>
    private async Task TogglePauseAsync(IInventoryCountWarehouseProgramSettings program)
    {
        // Disabled counts as paused: Disabled becomes Enabled and anything else becomes Disabled.
        // Example: Enabled becomes Disabled, and the label then reads Resume.
        var paused = program.State == InventoryCountProgramState.Disabled;
        if (program is ShortShippedRecountSettingsDto shortShipped) shortShipped.State = paused ? InventoryCountProgramState.Enabled : InventoryCountProgramState.Disabled;
        else if (program is RotatingCycleCountSettingsDto cycleCount) cycleCount.State = paused ? InventoryCountProgramState.Enabled : InventoryCountProgramState.Disabled;

        // SaveAsync sends the whole Settings record, so any other edits on screen are saved along
        // with the new state.
        await SaveAsync();

        // Refresh both labels even though only one program changed — saving refreshes the whole record.
        RaisePropertyChanged(() => ShortShippedPauseLabel);
        RaisePropertyChanged(() => CycleCountPauseLabel);
    }

    /// <summary>
    /// Resume appears only for Disabled; Enabled, None or a missing program all show Pause.
    /// </summary>
    private string PauseLabel(IInventoryCountWarehouseProgramSettings program) => program?.State == InventoryCountProgramState.Disabled ? OMS.Resources.Dictionary.l_inventoryCountAutomationResume : OMS.Resources.Dictionary.l_inventoryCountAutomationPause;

    /// <summary>
    /// Unlike saving, generating also refuses while there are unsaved edits, so a run never uses
    /// settings that are only on screen.
    /// </summary>
    private bool CanGenerateNow() => !IsRunning && !HasUnsavedChanges && IsConfigurationComplete;

    /// <summary>
    /// Complete means both the zero-stock and the schedule validators return no message.
    /// </summary>
    public bool IsConfigurationComplete => ZeroStockValidationMessage == null && CycleCountScheduleValidationMessage == null;

    /// <summary>
    /// The run result is reported, then only status is reloaded, not the preview.
    /// </summary>
    private async Task GenerateNowAsync(InventoryCountProgramType programType)
    {
        var result = await RunProgram(programType).ShowLoading(Wait);
        _messageDialog.Show(DescribeRun(result), OutcomeType(result));
        await LoadStatus();
    }

    /// <summary>
    /// ScheduledRuleCount and any other value fall to the last branch, which is the only one given
    /// the selected warehouse id.
    /// </summary>
    private Task<InventoryCountAutomationRunResult> RunProgram(InventoryCountProgramType programType) => programType switch
    {
        InventoryCountProgramType.ShortShippedRecount => _automationService.GenerateNowShortShippedRecount(),
        InventoryCountProgramType.CycleCount => _automationService.GenerateNowCycleCount(),
        _ => _automationService.GenerateNowScheduledRuleCount(SelectedWarehouse?.Id)
    };

    private string DescribeRun(InventoryCountAutomationRunResult result) => _runDescriber.Describe(result);

    /// <summary>
    /// A null result or Failed shows an error, Completed shows info, and any other status shows a
    /// warning.
    /// </summary>
    private MessageType OutcomeType(InventoryCountAutomationRunResult result) => result == null || result.Status == InventoryCountRunStatus.Failed ? MessageType.Error : result.Status != InventoryCountRunStatus.Completed ? MessageType.Warning : MessageType.Info;
}
