/*
 * Backs the dialog that creates or edits one inventory-count sheet rule: what it selects (a
 * dimension plus chosen values within a warehouse), when it runs, how zero stock and unknown
 * locations are handled, and how sheets are laid out. Every bound property reads and writes one
 * rule object. A PropertyChanged handler validates the edited field and recomputes the
 * unsaved-changes flag against a fingerprint taken after loading and after each save.
 * Initialization loads users, warehouses, candidate values and locations before that first
 * fingerprint, then previews a rule that already has an id. Saving copies the selected values into
 * the rule, runs the field rules and then the ordered checks, stores the rule and closes the
 * dialog with it.
 */
using OMS.ViewModels.Core.Locators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.User;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.InventoryCount;
using OMS.UserControls.Settings.InventoryCountAutomation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Resources;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class InventoryCountSheetRuleDialogViewModel : EditViewModel
    {
        // how many products the value picker loads for an item rule
        private const int ItemOptionsLimit = 2000;

        /// <summary>
        /// Services and dialogs handed in by the constructor; they fetch the lookup lists, preview,
        /// generate and save the rule, and they stay the same for the life of the dialog.
        /// </summary>
        private readonly InventoryCountSheetRuleService _sheetRuleService;
        private readonly CategoryService _categoryService;
        private readonly BrandService _brandService;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly UserService _userService;
        private readonly WarehouseService _warehouseService;
        private readonly InventoryCountAutomationService _automationService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemService _itemService;
        private readonly SecurityManager _securityManager;
        private readonly UnsavedChangesGuard _unsavedChangesGuard;
        /// <summary>
        /// The rule being edited, which every bound property reads and writes directly. The
        /// internal constructor's draft or the "InputParameter" view parameter can replace it. The
        /// weekday closures and the load methods read it at call time, so they follow such a swap.
        /// </summary>
        private InventoryCountSheetRuleDto _model;
        /// <summary>
        /// These three collections are rebuilt together by LoadAvailableValuesAsync and assigned to
        /// the fields directly, so only that method's explicit notifications tell the view about
        /// them.
        /// </summary>
        private ObservableRangeCollection<SheetRuleValueSelectionViewModel> _availableValues;
        private ObservableRangeCollection<UserListItemDto> _users;
        private ObservableRangeCollection<NameDto> _warehouses;
        /// <summary>
        /// The last preview fetched for the saved rule. It is set to null whenever the dimension or
        /// warehouse changes, because it then describes settings no longer on screen.
        /// </summary>
        private ScheduledRuleCountPreviewDto _preview;
        private ObservableRangeCollection<NameDto> _valueOptions;
        private ObservableRangeCollection<NameDto> _selectedValues;
        private bool _hasUnsavedChanges;
        private ObservableRangeCollection<InventoryCountSheetRuleSkippedDateViewModel> _skippedDates;
        private ObservableRangeCollection<InventoryCountSheetRuleZeroStockLocationViewModel> _zeroStockLocations;
        private ObservableRangeCollection<NameDto> _locationOptions;
        private NameDto _newZeroStockLocation;
        private InventoryLocationType? _newZeroStockLocationType;
        private DateTime? _newSkippedDate;
        private string _newSkippedDateReason;
        /// <summary>
        /// Fingerprint of the rule and its selected values at the last clean point. It stays null
        /// until TakeCleanBaseline first runs at the end of initialization, and while it is null
        /// MarkDirty does nothing, so the loading steps cannot flag the rule as changed.
        /// </summary>
        private string _savedFingerprint;
        /// <summary>
        /// Helpers owned by this dialog instance that turn rule settings into text, validation
        /// messages, gating decisions and fingerprints; the view model feeds them values and
        /// republishes their results through its properties.
        /// </summary>
        private readonly CycleCountPlanDescriber _describer = new CycleCountPlanDescriber();
        private readonly InventoryCountRuleActionGate _actionGate = new InventoryCountRuleActionGate();
        private readonly InventoryCountSheetRuleDirtyState _dirtyState = new InventoryCountSheetRuleDirtyState();
        private readonly RuleWarehouseDefault _warehouseDefault = new RuleWarehouseDefault();
        private readonly SelectedValueChips _chips = new SelectedValueChips();
        private readonly RuleValueOptions _valueOptionsMerge = new RuleValueOptions();
        private readonly InventoryCountScheduleText _scheduleText = new InventoryCountScheduleText();
        private readonly InventoryCountScheduleValidator _scheduleValidator = new InventoryCountScheduleValidator();
        private readonly InventoryCountSheetLayoutText _sheetLayoutText = new InventoryCountSheetLayoutText();
        private readonly InventoryCountZeroStockValidator _zeroStockValidator = new InventoryCountZeroStockValidator();
        /// <summary>
        /// Hands out a token per value load, so that only the most recent of overlapping loads
        /// publishes its results.
        /// </summary>
        private readonly RuleValueLoadGate _valueLoadGate = new RuleValueLoadGate();

        /// <summary>
        /// Dimension choices come from the enum with None left out, since Validate rejects a rule
        /// whose dimension is None.
        /// </summary>
        public IList<InventoryCountSheetRuleDimension> Dimensions { get; } = Enum.GetValues(typeof(InventoryCountSheetRuleDimension))
                                                                                 .Cast<InventoryCountSheetRuleDimension>()
                                                                                 .Where(x => x != InventoryCountSheetRuleDimension.None)
                                                                                 .ToList();

        /// <summary>
        /// Weekday choices are numbered 1 to 7, the same numbering the rule stores in RunDayOfWeek
        /// and that ScheduleDefinition converts to DayOfWeek.
        /// </summary>
        public IList<NameDto> DaysOfWeek { get; } = Enumerable.Range(1, 7)
                                                              .Select(x => new NameDto
                                                              {
                                                                  Id = x,
                                                                  Name = new InventoryCountRuleScheduleText().DayName(x)
                                                              })
                                                              .ToList();

        /// <summary>
        /// Each of these policy lists offers every member of its enum as-is; unlike Dimensions,
        /// none of them leaves a value out.
        /// </summary>
        public IList<InventoryCountStockPolicy> StockPolicies { get; } = Enum.GetValues(typeof(InventoryCountStockPolicy))
                                                                             .Cast<InventoryCountStockPolicy>()
                                                                             .ToList();

        public IList<InventoryCountUnknownLocationPolicy> UnknownLocationPolicies { get; } = Enum.GetValues(typeof(InventoryCountUnknownLocationPolicy))
                                                                                                 .Cast<InventoryCountUnknownLocationPolicy>()
                                                                                                 .ToList();

        public IList<InventoryCountSheetGrouping> SheetGroupings { get; } = Enum.GetValues(typeof(InventoryCountSheetGrouping))
                                                                                .Cast<InventoryCountSheetGrouping>()
                                                                                .ToList();

        public IList<InventoryLocationType> LocationTypes { get; } = Enum.GetValues(typeof(InventoryLocationType))
                                                                         .Cast<InventoryLocationType>()
                                                                         .ToList();

        public IList<InventoryCountScheduleRepeat> ScheduleRepeats { get; } = Enum.GetValues(typeof(InventoryCountScheduleRepeat))
                                                                                  .Cast<InventoryCountScheduleRepeat>()
                                                                                  .ToList();

        public IList<InventoryCountZeroStockHandling> ZeroStockHandlings { get; } = Enum.GetValues(typeof(InventoryCountZeroStockHandling))
                                                                                        .Cast<InventoryCountZeroStockHandling>()
                                                                                        .ToList();

        public IList<InventoryCountZeroStockDefaultPriority> ZeroStockDefaultPriorities { get; } = Enum.GetValues(typeof(InventoryCountZeroStockDefaultPriority))
                                                                                                       .Cast<InventoryCountZeroStockDefaultPriority>()
                                                                                                       .ToList();

        public IList<InventoryCountZeroStockTaskShape> ZeroStockTaskShapes { get; } = Enum.GetValues(typeof(InventoryCountZeroStockTaskShape))
                                                                                         .Cast<InventoryCountZeroStockTaskShape>()
                                                                                         .ToList();

        public IList<InventoryCountZeroStockSearchPlacement> ZeroStockSearchPlacements { get; } = Enum.GetValues(typeof(InventoryCountZeroStockSearchPlacement))
                                                                                                      .Cast<InventoryCountZeroStockSearchPlacement>()
                                                                                                      .ToList();

        // properties that change without the user editing anything — raising them neither validates nor marks the page dirty
        private readonly ISet<string> _notAnEdit = new HashSet<string>
        {
            nameof(HasUnsavedChanges),
            nameof(GenerateNowBlockedHint),
            nameof(Preview),
            nameof(PreviewFigures),
            nameof(HasPreview),
            nameof(NeedsSavingBeforePreview),
            nameof(ValueOptions),
            nameof(AvailableValues),
            nameof(Users),
            nameof(Warehouses),
            nameof(SupportsNoValueAssigned),
            nameof(IsWeekly),
            nameof(IsMonthly),
        };

        // the properties carrying a validation rule, looked up once so an edited field can be validated on its own
        private readonly IDictionary<string, System.Reflection.PropertyInfo> _validatedProperties = typeof(InventoryCountSheetRuleDialogViewModel)
                                                                                                   .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                                                                                                   .Where(x => Attribute.IsDefined(x, typeof(RuleAttribute), inherit: true))
                                                                                                   .ToDictionary(x => x.Name, x => x);

        /// <summary>
        /// The dialog for the given rule (a draft to fill in or a copy to edit), with the services
        /// of the application container.
        /// </summary>
        internal InventoryCountSheetRuleDialogViewModel(InventoryCountSheetRuleDto draft, InventoryCountSheetRuleService sheetRuleService)
            : this(DependencyLocatorBase.Resolve<IValidationManager>(), DependencyLocatorBase.Resolve<ViewParams>(),
                DependencyLocatorBase.Resolve<NavigationManager>(), DependencyLocatorBase.Resolve<Messenger>(), sheetRuleService,
                DependencyLocatorBase.Resolve<CategoryService>(), DependencyLocatorBase.Resolve<BrandService>(),
                DependencyLocatorBase.Resolve<ItemClassService>(), DependencyLocatorBase.Resolve<DepartmentService>(),
                DependencyLocatorBase.Resolve<InventoryLocationService>(), DependencyLocatorBase.Resolve<UserService>(),
                DependencyLocatorBase.Resolve<WarehouseService>(), DependencyLocatorBase.Resolve<InventoryCountAutomationService>(),
                DependencyLocatorBase.Resolve<MessageDialog>(), DependencyLocatorBase.Resolve<ItemService>(),
                DependencyLocatorBase.Resolve<SecurityManager>(), DependencyLocatorBase.Resolve<UnsavedChangesGuard>(),
                DependencyLocatorBase.Resolve<SheetRuleDraft>(), DependencyLocatorBase.Resolve<SheetRuleValueScope>(),
                DependencyLocatorBase.Resolve<ZeroStockLocationDisplay>(), DependencyLocatorBase.Resolve<ZeroStockLocationScopeOptions>(),
                DependencyLocatorBase.Resolve<InventoryCountWeekdaysHelper>())
        {
            // The chained constructor has already put a fresh draft in _model; a non-null argument
            // replaces it, while a null one keeps that fresh draft.
            _model = draft ?? _model;
        }

        /// <summary>
        /// Stores the collaborators, creates a draft when nothing has set the model yet, hooks the
        /// edit tracker and builds the weekday toggles. All services arrive as parameters, so the
        /// internal constructor resolves them from the container and passes them on.
        /// </summary>
        public InventoryCountSheetRuleDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            InventoryCountSheetRuleService sheetRuleService,
            CategoryService categoryService,
            BrandService brandService,
            ItemClassService itemClassService,
            DepartmentService departmentService,
            InventoryLocationService inventoryLocationService,
            UserService userService,
            WarehouseService warehouseService,
            InventoryCountAutomationService automationService,
            MessageDialog messageDialog,
            ItemService itemService,
            SecurityManager securityManager,
            UnsavedChangesGuard unsavedChangesGuard,
            SheetRuleDraft sheetRuleDraft,
            SheetRuleValueScope sheetRuleValueScope,
            ZeroStockLocationDisplay zeroStockLocationDisplay,
            ZeroStockLocationScopeOptions zeroStockLocationScopeOptions,
            InventoryCountWeekdaysHelper weekdaysHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _weekdaysHelper = weekdaysHelper;
            _sheetRuleDraft = sheetRuleDraft;
            _sheetRuleValueScope = sheetRuleValueScope;
            _zeroStockLocationDisplay = zeroStockLocationDisplay;
            _zeroStockLocationScopeOptions = zeroStockLocationScopeOptions;
            // The draft helper is only asked for a new rule when the model is still empty, so a
            // rule already placed there is kept.
            if (_model == null)
            {
                _model = _sheetRuleDraft.New(0);
            }
            _sheetRuleService = sheetRuleService;
            _categoryService = categoryService;
            _brandService = brandService;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
            _inventoryLocationService = inventoryLocationService;
            _userService = userService;
            _warehouseService = warehouseService;
            _automationService = automationService;
            _messageDialog = messageDialog;
            _itemService = itemService;
            _securityManager = securityManager;
            _unsavedChangesGuard = unsavedChangesGuard;

            // Every property notification passes through OnAnyPropertyChanged, which validates and
            // rechecks dirtiness unless the name is in _notAnEdit. Notifications raised during
            // initialization arrive there too, but MarkDirty ignores them until a baseline exists.
            PropertyChanged += (_, e) => OnAnyPropertyChanged(e.PropertyName);

            // There is one toggle per DayOfWeek value, seven in all. Each reads and writes the
            // whole weekday mask through closures, so every toggle shares the rule's single
            // ActiveWeekdays field rather than keeping its own state.
            ActiveWeekdays = Enum.GetValues(typeof(DayOfWeek))
                                 .Cast<DayOfWeek>()
                                 .Select(day => new CycleCountActiveWeekday(
                                     day,
                                     read: () => (int)(_model?.ActiveWeekdays).GetValueOrDefault(),
                                     write: mask =>
                                     {
                                         // The closure checks the model when it runs, not when it
                                         // was built. It writes into whichever rule is current,
                                         // and ignores the write when there is none.
                                         if (_model == null) return;
                                         _model.ActiveWeekdays = (InventoryCountWeekdays)mask;
                                         // Writing the mask goes straight to the model and raises
                                         // no property of this class, so dirtiness and the
                                         // schedule-dependent properties are refreshed explicitly.
                                         MarkDirty();
                                         RaiseScheduleShape();
                                     }))
                                 .ToList();
        }

        /// <summary>
        /// Each command is created once through the base getter and cached under its property name.
        /// PreviewCommand, GenerateNowCommand and the two add commands carry can-execute checks;
        /// the rest are given none here and guard their own input.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> CancelDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => CancelDialogCommand, CancelDialogAsync);

        public SimpleAsyncDelegateCommand PreviewCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PreviewCommand, PreviewAsync, CanPreview);

        public SimpleAsyncDelegateCommand GenerateNowCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => GenerateNowCommand, GenerateNowAsync, CanGenerateNow);

        public DelegateCommand RemoveSelectedValueCommand => GetCommand<DelegateCommand, NameDto>(() => RemoveSelectedValueCommand, RemoveSelectedValue);

        // opens the rows behind one preview figure
        public AsyncDelegateCommand<CycleCountPreviewFigure> OpenPreviewListCommand => GetAsyncCommand<AsyncDelegateCommand<CycleCountPreviewFigure>, CycleCountPreviewFigure>(() => OpenPreviewListCommand, OpenPreviewListAsync);

        public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialogAsync);

        [RequiredRule(Order = 0)]
        public string Name
        {
            get => _model?.Name;
            // SetProperty writes into the model and raises Name; OnAnyPropertyChanged then runs
            // the required rule for Name and updates the dirty flag.
            set => SetProperty(() => Name, () => _model.Name, _model, value);
        }

        [RequiredRule(Order = 0)]
        public InventoryCountSheetRuleDimension Dimension
        {
            // With no model the dimension reads as None, the same value Validate rejects.
            get => _model?.Dimension ?? InventoryCountSheetRuleDimension.None;
            set
            {
                // Re-selecting the current dimension returns early, so the chosen values survive
                // and no reload starts.
                if (_model == null || _model.Dimension == value) return;

                SetProperty(() => Dimension, () => _model.Dimension, _model, value);
                // Values of one dimension mean nothing under another, so the selection is emptied
                // before the reload and the new options start with nothing picked.
                _model.Values = new List<NameDto>();
                // Location and Item offer no "no value assigned" option, so a flag left on from
                // another dimension is cleared and announced.
                if (!SupportsNoValueAssignedFor(value))
                {
                    _model.IncludeNoValueAssigned = false;
                    RaisePropertyChanged(() => IncludeNoValueAssigned);
                }
                // Dimension is raised again once the model has changed, together with
                // SupportsNoValueAssigned, which is computed from it and listed in _notAnEdit.
                RaisePropertyChanged(() => Dimension);
                RaisePropertyChanged(() => SupportsNoValueAssigned);
                Preview = null;
                // The load is started without being awaited, so the setter returns at once. If the
                // user switches again before it finishes, the load gate lets only the later load
                // publish.
                LoadAvailableValuesAsync();
            }
        }

        public ObservableRangeCollection<NameDto> ValueOptions => _valueOptions;

        /// <summary>
        /// Required unless IncludeNoValueAssigned is on, in which case an empty selection is
        /// allowed; Validate applies the same condition when saving.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IncludeNoValueAssigned))]
        public ObservableRangeCollection<NameDto> SelectedValues => _selectedValues;

        /// <summary>
        /// The chip helper decides how many selections show as chips, and the overflow label and
        /// flag summarise the rest. RaiseChipsChanged refreshes all four chip properties together.
        /// </summary>
        public IList<NameDto> SelectedValueChips => _chips.Visible(SelectedValues);

        public string SelectedValueOverflowLabel => _chips.OverflowLabel(SelectedValues);

        public bool HasSelectedValueOverflow => _chips.OverflowCount(SelectedValues) > 0;

        /// <summary>
        /// False both for an empty selection and for a null collection, which is what this holds
        /// before the first value load.
        /// </summary>
        public bool HasSelectedValues => SelectedValues?.Count > 0;

        /// <summary>
        /// Both this name and GenerateNowBlockedHint are in _notAnEdit, so a change here neither
        /// marks the rule dirty nor loops back into MarkDirty.
        /// </summary>
        public bool HasUnsavedChanges { get => _hasUnsavedChanges; set { if (SetProperty(() => HasUnsavedChanges, ref _hasUnsavedChanges, value)) { RaisePropertyChanged(() => GenerateNowBlockedHint); } } }

        public string GenerateNowBlockedHint => HasUnsavedChanges
                                                    ? Dictionary.m_inventoryCountAutomationSaveBeforeGenerating
                                                    : null;

        /// <summary>
        /// The three preview views are computed afresh from Preview on each read. The Preview
        /// setter raises them, and RaiseZeroStockShape also raises the stages and explanation
        /// because they read the zero-stock handling and unknown-location choices too.
        /// </summary>
        public IList<CycleCountPreviewFigure> PreviewFigures => _describer.RuleFigures(Preview);

        public IList<ScheduledRuleCountPreviewStageViewModel> PreviewStages => _describer.RuleFigureStages(Preview, ZeroStockHandling, UnknownLocationPolicy);

        public string PreviewExplanation => _describer.RuleResultExplanation(Preview, ZeroStockHandling, UnknownLocationPolicy);

        public bool SupportsNoValueAssigned => SupportsNoValueAssignedFor(Dimension);

        private bool SupportsNoValueAssignedFor(InventoryCountSheetRuleDimension dimension)
        {
            // location and item rules offer no "no value assigned" option
            return dimension != InventoryCountSheetRuleDimension.Location && dimension != InventoryCountSheetRuleDimension.Item;
        }

        public bool IncludeNoValueAssigned
        {
            get => _model?.IncludeNoValueAssigned ?? false;
            set
            {
                // Written straight to the model rather than through SetProperty. Raising
                // SelectedValues afterwards makes OnAnyPropertyChanged re-run the SelectedValues
                // rule, whose enabled state this flag controls.
                if (_model != null && _model.IncludeNoValueAssigned != value)
                {
                    _model.IncludeNoValueAssigned = value;
                    RaisePropertyChanged(() => IncludeNoValueAssigned);
                    RaisePropertyChanged(() => SelectedValues); // the empty-selection requirement changed
                }
            }
        }

        public int? MaxRowsPerOrder
        {
            get => _model?.MaxRowsPerOrder;
            set
            {
                if (_model != null && _model.MaxRowsPerOrder != value)
                {
                    _model.MaxRowsPerOrder = value;
                    RaisePropertyChanged(() => MaxRowsPerOrder);
                }
            }
        }

        // the user the generated counts are assigned to
        public UserListItemDto AssignedUser
        {
            // Resolved from the loaded Users by Id, so it reads as null until the list arrives;
            // InitializeInternal raises it again once users have loaded.
            get => Users?.FirstOrDefault(x => x.Id == _model?.AssignedUserId);
            set
            {
                // A null that arrives while Users is null or empty is ignored, so a list binding
                // clearing its selection cannot wipe the stored user. Once users exist, null is
                // accepted and clears the assignment. For example, with Users null, setting null
                // keeps AssignedUserId 12; with 40 users loaded it becomes null.
                if (_model == null || (value == null && Users?.Count > 0 != true)) return;

                _model.AssignedUserId = value?.Id;
                RaisePropertyChanged(() => AssignedUser);
            }
        }

        public ObservableRangeCollection<UserListItemDto> Users { get => _users; set => SetProperty(() => Users, ref _users, value); }

        public ObservableRangeCollection<SheetRuleValueSelectionViewModel> AvailableValues => _availableValues;

        public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        [RequiredRule(Order = 0)]
        public NameDto Warehouse
        {
            // Like AssignedUser, this is resolved from the loaded list by Id, so a stored
            // warehouse missing from that list reads as null.
            get => Warehouses?.FirstOrDefault(x => x.Id == _model?.WarehouseId);
            set
            {
                // The same guard as AssignedUser: null is ignored while the warehouse list is null
                // or empty.
                if (_model == null || (value == null && Warehouses?.Count > 0 != true)) return;

                // locations belong to one warehouse, so changing the warehouse clears locations already chosen
                if (_model.WarehouseId == value?.Id) return;

                // SetProperty raises Warehouse, so its required rule runs and the change is
                // counted as an edit.
                SetProperty(() => Warehouse, () => _model.WarehouseId, _model, value?.Id);
                // Values are cleared only when the helper reports that the dimension selects
                // locations; other dimensions keep their picks across a warehouse change, and the
                // reload below merges them back in.
                if (_sheetRuleValueScope.SelectsLocations(_model.Dimension))
                {
                    _model.Values = new List<NameDto>();
                }
                RaisePropertyChanged(() => Warehouse);
                // The old preview counted the old warehouse, so it is dropped before candidates
                // reload for the new one.
                Preview = null;
                LoadAvailableValuesAsync();
            }
        }

        public InventoryCountProgramState State
        {
            // With no model the state reads as Disabled, so IsPaused reads true.
            get => _model?.State ?? InventoryCountProgramState.Disabled;
            set
            {
                // Every state change re-evaluates GenerateNowCommand, because its can-execute
                // check takes IsPaused.
                if (_model == null || _model.State == value) return;

                _model.State = value;
                RaisePropertyChanged(() => State);
                RaisePropertyChanged(() => IsEnabled);
                RaisePropertyChanged(() => IsPaused);
                RaisePropertyChanged(() => PausedExplanation);
                GenerateNowCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsEnabled
        {
            get => State == InventoryCountProgramState.Enabled;
            // The toggle maps only to Enabled and Disabled. Any other stored state reads as not
            // enabled and is replaced by one of these two once the toggle is used.
            set => State = value ? InventoryCountProgramState.Enabled : InventoryCountProgramState.Disabled;
        }

        /// <summary>
        /// Any state other than Enabled counts as paused.
        /// </summary>
        public bool IsPaused => State != InventoryCountProgramState.Enabled;

        public string PausedExplanation => IsPaused
                                               ? Dictionary.m_inventoryCountSheetRulePaused
                                               : Dictionary.m_inventoryCountSheetRuleEnabled;

        /// <summary>
        /// Keeps the Frequency field in step with ScheduleRepeat, since Validate checks Frequency.
        /// Weekly and Monthly map to themselves and OnDemand maps to None. Every other repeat, such
        /// as Daily or EveryNActiveDays, maps to Daily.
        /// </summary>
        private void SyncLegacyFrequency()
        {
            if (_model == null) return;

            switch (_model.ScheduleRepeat)
            {
                case InventoryCountScheduleRepeat.Weekly:
                    _model.Frequency = InventoryCountRuleFrequency.Weekly;
                    break;
                case InventoryCountScheduleRepeat.Monthly:
                    _model.Frequency = InventoryCountRuleFrequency.Monthly;
                    break;
                case InventoryCountScheduleRepeat.OnDemand:
                    _model.Frequency = InventoryCountRuleFrequency.None;
                    break;
                default:
                    _model.Frequency = InventoryCountRuleFrequency.Daily;
                    break;
            }
        }

        public bool IsWeekly => ScheduleRepeat == InventoryCountScheduleRepeat.Weekly;

        /// <summary>
        /// The weekday is required only while the repeat is weekly; IsWeekly switches this rule on
        /// and off.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsWeekly))]
        public NameDto DayOfWeek
        {
            // Looks the stored 1-7 number up in DaysOfWeek; a number outside that range reads as
            // no selection.
            get => DaysOfWeek.FirstOrDefault(x => x.Id == _model?.RunDayOfWeek);
            set
            {
                // The schedule summary and validation depend on the weekday, so the shape is
                // raised only when SetProperty reports a real change.
                if (SetProperty(() => DayOfWeek, () => _model.RunDayOfWeek, _model, (int?)value?.Id))
                    RaiseScheduleShape();
            }
        }

        /// <summary>
        /// Recomputed from a fresh ScheduleDefinition on every read, so no stale message is kept;
        /// null means the schedule is valid.
        /// </summary>
        public string ScheduleValidationMessage => _scheduleValidator.Validate(ScheduleDefinition());
        public bool HasScheduleValidationMessage => ScheduleValidationMessage != null;

        /// <summary>
        /// The validator decides from the repeat alone whether the weekday toggles apply.
        /// </summary>
        public bool UsesActiveWeekdays => _scheduleValidator.UsesActiveWeekdays(ScheduleRepeat);

        /// <summary>
        /// No summary is shown while the schedule has a validation message, so the text never
        /// describes an invalid schedule.
        /// </summary>
        public string ScheduleSummary => HasScheduleValidationMessage ? null : _scheduleText.Describe(ScheduleDefinition());

        public bool IsMonthly => ScheduleRepeat == InventoryCountScheduleRepeat.Monthly;

        [RequiredRule(Order = 0)]
        public TimeSpan? RunTime
        {
            get => _model?.RunTime;
            set
            {
                // Only ScheduleSummary is raised alongside RunTime; the RunTime rule itself runs
                // through OnAnyPropertyChanged.
                if (SetProperty(() => RunTime, () => _model.RunTime, _model, value))
                {
                    RaisePropertyChanged(() => ScheduleSummary);
                }
            }
        }

        /// <summary>
        /// A second, unvalidated view of the same RunDayOfWeek field that DayOfWeek edits; it
        /// raises only its own name.
        /// </summary>
        public int? RunDayOfWeek
        {
            get => _model?.RunDayOfWeek;
            set
            {
                if (_model != null && _model.RunDayOfWeek != value)
                {
                    _model.RunDayOfWeek = value;
                    RaisePropertyChanged(() => RunDayOfWeek);
                }
            }
        }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsMonthly))]
        public int? RunDayOfMonth
        {
            get => _model?.RunDayOfMonth;
            set
            {
                // Raising ScheduleSummary keeps the summary text in step with the chosen day of
                // the month.
                if (SetProperty(() => RunDayOfMonth, () => _model.RunDayOfMonth, _model, value))
                {
                    RaisePropertyChanged(() => ScheduleSummary);
                }
            }
        }

        public InventoryCountStockPolicy ZeroStockPolicy
        {
            // Without a model these policies fall back to defaults: AskCounter for zero and
            // negative stock, CreateSearchRow for unknown locations, and ByLocation for grouping.
            get => _model?.ZeroStockPolicy ?? InventoryCountStockPolicy.AskCounter;
            set
            {
                if (_model != null && _model.ZeroStockPolicy != value)
                {
                    _model.ZeroStockPolicy = value;
                    RaisePropertyChanged(() => ZeroStockPolicy);
                }
            }
        }

        public InventoryCountStockPolicy NegativeStockPolicy
        {
            get => _model?.NegativeStockPolicy ?? InventoryCountStockPolicy.AskCounter;
            set
            {
                if (_model != null && _model.NegativeStockPolicy != value)
                {
                    _model.NegativeStockPolicy = value;
                    RaisePropertyChanged(() => NegativeStockPolicy);
                }
            }
        }

        public InventoryCountUnknownLocationPolicy UnknownLocationPolicy
        {
            get => _model?.UnknownLocationPolicy ?? InventoryCountUnknownLocationPolicy.CreateSearchRow;
            set
            {
                if (_model != null && _model.UnknownLocationPolicy != value)
                {
                    _model.UnknownLocationPolicy = value;
                    RaisePropertyChanged(() => UnknownLocationPolicy);
                }
            }
        }

        public InventoryCountSheetGrouping SheetGrouping
        {
            get => _model?.SheetGrouping ?? InventoryCountSheetGrouping.ByLocation;
            set
            {
                if (_model != null && _model.SheetGrouping != value)
                {
                    _model.SheetGrouping = value;
                    RaisePropertyChanged(() => SheetGrouping);
                }
            }
        }

        /// <summary>
        /// A new preview refreshes everything derived from it. PreviewStages and PreviewExplanation
        /// are not in _notAnEdit, so they do reach MarkDirty, which compares the unchanged rule
        /// against the baseline.
        /// </summary>
        public ScheduledRuleCountPreviewDto Preview { get => _preview; set { if (SetProperty(() => Preview, ref _preview, value)) { RaisePropertyChanged(() => HasPreview); RaisePropertyChanged(() => PreviewFigures); RaisePropertyChanged(() => PreviewStages); RaisePropertyChanged(() => PreviewExplanation); } } }

        public bool HasPreview => Preview != null;

        /// <summary>
        /// A rule without an id has never been saved, and the preview service is called with that
        /// id.
        /// </summary>
        public bool NeedsSavingBeforePreview => _model?.Id == null;

        public InventoryCountScheduleRepeat ScheduleRepeat
        {
            get => _model?.ScheduleRepeat ?? InventoryCountScheduleRepeat.Daily;
            set
            {
                // Only a real change goes on, so re-selecting the same repeat keeps the chosen
                // weekday or day of month.
                if (_model == null || _model.ScheduleRepeat == value) return;
                _model.ScheduleRepeat = value;
                // a weekday or a day of the month only applies to the matching repeat
                if (value != InventoryCountScheduleRepeat.Weekly)
                {
                    // Clearing the day and raising DayOfWeek makes OnAnyPropertyChanged check its
                    // rule again, now with IsWeekly false.
                    _model.RunDayOfWeek = null;
                    RaisePropertyChanged(() => DayOfWeek);
                }
                if (value != InventoryCountScheduleRepeat.Monthly)
                {
                    _model.RunDayOfMonth = null;
                    RaisePropertyChanged(() => RunDayOfMonth);
                }
                // The frequency is refreshed before the shape is raised, so Validate later sees a
                // frequency that matches the repeat.
                SyncLegacyFrequency();
                RaiseScheduleShape();
            }
        }

        // the properties that depend on the shape of the schedule
        private void RaiseScheduleShape()
        {
            // Raises every property computed from the repeat, day, time and weekdays. It is called
            // from the repeat, weekday and mask setters, and from RaiseCalendarAndZeroStockShape
            // after loading.
            RaisePropertyChanged(() => ScheduleRepeat);
            RaisePropertyChanged(() => RepeatsEveryNActiveDays);
            RaisePropertyChanged(() => IsWeekly);
            RaisePropertyChanged(() => IsMonthly);
            RaisePropertyChanged(() => UsesActiveWeekdays);
            RaisePropertyChanged(() => ScheduleSummary);
            RaisePropertyChanged(() => ScheduleValidationMessage);
            RaisePropertyChanged(() => HasScheduleValidationMessage);
        }

        /// <summary>
        /// Builds the schedule input for the validator and the summary text from the model, and
        /// returns null when there is no model.
        /// </summary>
        private InventoryCountScheduleDefinition ScheduleDefinition()
        {
            if (_model == null) return null;

            // Only a stored day from 1 to 7 is converted, so 1 becomes Sunday (0) and 7 becomes
            // Saturday (6); 0, 8 or null become no day.
            return new InventoryCountScheduleDefinition
            {
                Repeat = _model.ScheduleRepeat,
                RunTime = _model.RunTime,
                RunDayOfWeek = _model.RunDayOfWeek >= 1 && _model.RunDayOfWeek <= 7
                                   ? (DayOfWeek?)(_model.RunDayOfWeek.Value - 1)   // the screen numbers days 1-7; DayOfWeek counts from 0
                                   : null,
                RunDayOfMonth = _model.RunDayOfMonth,
                ActiveDayInterval = _model.ActiveDayInterval,
                StartDate = _model.ScheduleStartDate,
                ActiveWeekdays = _weekdaysHelper.ToDaysOfWeek(_model.ActiveWeekdays.GetValueOrDefault())
            };
        }

        public bool RepeatsEveryNActiveDays => ScheduleRepeat == InventoryCountScheduleRepeat.EveryNActiveDays;

        public int? ActiveDayInterval
        {
            get => _model?.ActiveDayInterval;
            set
            {
                if (_model != null && _model.ActiveDayInterval != value)
                {
                    _model.ActiveDayInterval = value;
                    RaisePropertyChanged(() => ActiveDayInterval);
                }
            }
        }

        public DateTime? ScheduleStartDate
        {
            get => _model?.ScheduleStartDate;
            set
            {
                if (_model != null && _model.ScheduleStartDate != value)
                {
                    _model.ScheduleStartDate = value;
                    RaisePropertyChanged(() => ScheduleStartDate);
                }
            }
        }

        // the seven tickable days of the rule's active-weekday mask
        public IList<CycleCountActiveWeekday> ActiveWeekdays { get; private set; }

        /// <summary>
        /// RebuildSkippedDates rebuilds these rows from the model's list after every add or remove;
        /// the model's list is what gets saved.
        /// </summary>
        public ObservableRangeCollection<InventoryCountSheetRuleSkippedDateViewModel> SkippedDates { get => _skippedDates; set => SetProperty(() => SkippedDates, ref _skippedDates, value); }

        public DateTime? NewSkippedDate { get => _newSkippedDate; set => SetProperty(() => NewSkippedDate, ref _newSkippedDate, value); }

        public string NewSkippedDateReason { get => _newSkippedDateReason; set => SetProperty(() => NewSkippedDateReason, ref _newSkippedDateReason, value); }

        /// <summary>
        /// Adding is enabled only for a date not yet in the list, and RebuildSkippedDates re-raises
        /// can-execute after each change.
        /// </summary>
        public DelegateCommand AddSkippedDateCommand => GetCommand<DelegateCommand>(() => AddSkippedDateCommand, AddSkippedDate, CanAddSkippedDate);

        public DelegateCommand RemoveSkippedDateCommand => GetCommand<DelegateCommand, InventoryCountSheetRuleSkippedDateViewModel>(() => RemoveSkippedDateCommand, RemoveSkippedDate);

        private bool CanAddSkippedDate()
        {
            // Dates compare without their time, so 3 May at 08:00 and 3 May at 17:00 count as the
            // same day; a null list counts as having no duplicates.
            return NewSkippedDate.HasValue && SkippedDates?.Any(x => x.SkippedDate.Date == NewSkippedDate.Value.Date) != true;
        }

        private void AddSkippedDate()
        {
            // The check runs again so that a direct call cannot add a missing date or a duplicate.
            if (!CanAddSkippedDate()) return;

            // The time part is dropped, and a blank reason is stored as null while any other
            // reason is trimmed. The model's list is created on first use.
            var skippedDate = new InventoryCountSheetRuleSkippedDateDto
            {
                SkippedDate = NewSkippedDate.Value.Date,
                Reason = string.IsNullOrWhiteSpace(NewSkippedDateReason) ? null : NewSkippedDateReason.Trim()
            };
            (_model.SkippedDates ??= new System.Collections.Generic.List<InventoryCountSheetRuleSkippedDateDto>()).Add(skippedDate);

            // The rows are rebuilt from the model in date order, and the entry fields are cleared
            // for the next date.
            RebuildSkippedDates();
            NewSkippedDate = null;
            NewSkippedDateReason = null;
            MarkDirty();
        }

        private void RemoveSkippedDate(InventoryCountSheetRuleSkippedDateViewModel row)
        {
            if (row == null || _model?.SkippedDates == null) return;

            // Every stored entry on the row's calendar day is removed, not only the row's own
            // entry. ToList copies the matches first so the list is not changed while it is being
            // enumerated.
            foreach (var skippedDate in _model.SkippedDates.Where(x => x.SkippedDate.Date == row.SkippedDate.Date).ToList())
            {
                _model.SkippedDates.Remove(skippedDate);
            }

            RebuildSkippedDates();
            MarkDirty();
        }

        private void RebuildSkippedDates()
        {
            // Entries are sorted by date and wrapped into row view models, and a null model list
            // gives an empty collection. Refreshing can-execute lets the add button react to the
            // changed list.
            SkippedDates = new ObservableRangeCollection<InventoryCountSheetRuleSkippedDateViewModel>((_model?.SkippedDates ?? new System.Collections.Generic.List<InventoryCountSheetRuleSkippedDateDto>()).OrderBy(x => x.SkippedDate).Select(x => new InventoryCountSheetRuleSkippedDateViewModel(x)));
            RaiseCanExecuteChanged();
        }

        public InventoryCountZeroStockHandling ZeroStockHandling
        {
            get => _model?.ZeroStockHandling ?? InventoryCountZeroStockHandling.DoNotInclude;
            set
            {
                if (_model != null && _model.ZeroStockHandling != value)
                {
                    _model.ZeroStockHandling = value;
                    RaisePropertyChanged(() => ZeroStockHandling);
                    // The handling decides which zero-stock controls apply, so all dependent
                    // flags, messages and the layout summary are raised.
                    RaiseZeroStockShape();
                }
            }
        }

        public InventoryCountZeroStockLocationScope ZeroStockLocationScope
        {
            get => _model?.ZeroStockLocationScope ?? InventoryCountZeroStockLocationScope.ItemDefault;
            set
            {
                if (_model != null && _model.ZeroStockLocationScope != value)
                {
                    _model.ZeroStockLocationScope = value;
                    RaisePropertyChanged(() => ZeroStockLocationScope);
                    RaiseZeroStockShape();
                }
            }
        }

        public InventoryCountZeroStockDefaultPriority ZeroStockDefaultPriority
        {
            get => _model?.ZeroStockDefaultPriority ?? InventoryCountZeroStockDefaultPriority.Default;
            set
            {
                if (_model != null && _model.ZeroStockDefaultPriority != value)
                {
                    _model.ZeroStockDefaultPriority = value;
                    RaisePropertyChanged(() => ZeroStockDefaultPriority);
                }
            }
        }

        public InventoryCountZeroStockTaskShape ZeroStockTaskShape
        {
            get => _model?.ZeroStockTaskShape ?? InventoryCountZeroStockTaskShape.LinePerLocation;
            set
            {
                if (_model != null && _model.ZeroStockTaskShape != value)
                {
                    _model.ZeroStockTaskShape = value;
                    RaisePropertyChanged(() => ZeroStockTaskShape);
                }
            }
        }

        public InventoryCountZeroStockSearchPlacement ZeroStockSearchPlacement
        {
            get => _model?.ZeroStockSearchPlacement ?? InventoryCountZeroStockSearchPlacement.AfterStockedRows;
            set
            {
                if (_model != null && _model.ZeroStockSearchPlacement != value)
                {
                    _model.ZeroStockSearchPlacement = value;
                    RaisePropertyChanged(() => ZeroStockSearchPlacement);
                }
            }
        }

        public bool UsesOneSelectedLocation => CountsZeroStockSomewhere && ZeroStockLocationScope == InventoryCountZeroStockLocationScope.OneLocation;

        public NameDto TheOneZeroStockLocation
        {
            // The first stored location is the single one; it shows only when it is among the loaded
            // LocationOptions.
            get
            {
                // Index, not list position, decides which entry comes first, so an entry with
                // Index 0 wins even if it sits later in the list.
                var id = _model?.ZeroStockLocations?.OrderBy(x => x.Index).FirstOrDefault()?.InventoryLocationId;
                return LocationOptions?.FirstOrDefault(x => x.Id == id);
            }
            set
            {
                if (_model == null) return;

                // The setter keeps at most one entry. A chosen location replaces the whole list
                // with a single entry at Index 0, while null or a location without an id empties
                // it, so choosing here discards any list built earlier.
                _model.ZeroStockLocations = value?.Id != null
                                                ? new System.Collections.Generic.List<InventoryCountSheetRuleZeroStockLocationDto>
                                                {
                                                    new()
                                                    {
                                                        InventoryLocationId = value.Id,
                                                        LocationName = value.Name,
                                                        Index = 0
                                                    }
                                                }
                                                : new System.Collections.Generic.List<InventoryCountSheetRuleZeroStockLocationDto>();
                RebuildZeroStockLocations();
                RaisePropertyChanged(() => TheOneZeroStockLocation);
                RaiseZeroStockShape();
                MarkDirty();
            }
        }

        public InventoryCountUnknownLocationPolicy ZeroStockFallback
        {
            // Reads and writes the same model field as UnknownLocationPolicy, under a name used by
            // the zero-stock part of the screen; both default to CreateSearchRow.
            get => _model?.UnknownLocationPolicy ?? InventoryCountUnknownLocationPolicy.CreateSearchRow;
            set
            {
                if (_model != null && _model.UnknownLocationPolicy != value)
                {
                    _model.UnknownLocationPolicy = value;
                    RaisePropertyChanged(() => ZeroStockFallback);
                    RaiseZeroStockShape();
                }
            }
        }

        // the reason the zero-stock choices cannot be saved yet, or null when they are complete
        public string ZeroStockValidationMessage => _zeroStockValidator.Validate(ZeroStockHandling,
            ZeroStockLocationScope,
            _model?.ZeroStockLocations?.Count(x => x.InventoryLocationId != null) ?? 0,
            _model?.ZeroStockLocations?.Count(x => x.LocationType != null) ?? 0);

        public bool HasZeroStockValidationMessage => ZeroStockValidationMessage != null;

        // plain-language description of how the generated sheets will be laid out
        public string SheetLayoutSummary => _sheetLayoutText.Describe(
            SheetGrouping,
            MaxRowsPerOrder,
            canProduceSearchRows: CanProduceSearchRows,
            ZeroStockSearchPlacement,
            NegativeStockPolicy,
            whatItHolds: "this rule selects");

        /// <summary>
        /// Only CountAtSelectedLocations counts zero stock at a location. Every other handling leaves the
        /// per-location choices inactive.
        /// </summary>
        public bool CountsZeroStockSomewhere => ZeroStockHandling == InventoryCountZeroStockHandling.CountAtSelectedLocations;

        /// <summary>
        /// Each of these flags combines the handling with the location scope. For example, FindThem
        /// with SpecificLocations makes PicksSpecificLocations true, while CountAtSelectedLocations
        /// with SpecificLocations makes none of the three true.
        /// </summary>
        public bool UsesItemDefaultLocation => CountsZeroStockSomewhere && ZeroStockLocationScope == InventoryCountZeroStockLocationScope.ItemDefault;

        public bool PicksSpecificLocations => ChoosesSearchArea && ZeroStockLocationScope == InventoryCountZeroStockLocationScope.SpecificLocations;

        public bool PicksLocationTypes => ChoosesSearchArea && ZeroStockLocationScope == InventoryCountZeroStockLocationScope.LocationTypes;

        // the row shape only means anything where there is more than one location to say it about
        public bool CanChooseZeroStockTaskShape => PicksSpecificLocations || PicksLocationTypes;

        // a search area can come from either a list of locations or a list of location types — both belong to this choice,
        // since neither is "count zero stock where the item lives"
        public bool ChoosesSearchArea => ZeroStockHandling == InventoryCountZeroStockHandling.FindThem;

        /// <summary>
        /// True only when counting happens at the item's default location and the fallback is a
        /// warehouse-wide search.
        /// </summary>
        public bool SearchesWarehouseWideByFallback => UsesItemDefaultLocation && ZeroStockFallback == InventoryCountUnknownLocationPolicy.SearchWarehouseWide;

        /// <summary>
        /// Search rows are possible when zero stock creates search rows, or when several locations
        /// or types are chosen. They are also possible when item-default-location counting falls
        /// back to a warehouse-wide search. For example, CountAtSelectedLocations with ItemsDefaultLocation
        /// and SearchWarehouseWide gives true.
        /// </summary>
        public bool CanProduceSearchRows => ZeroStockHandling == InventoryCountZeroStockHandling.FindThem
                                            || CanChooseZeroStockTaskShape
                                            || (UsesItemDefaultLocation && UnknownLocationPolicy == InventoryCountUnknownLocationPolicy.SearchWarehouseWide);

        public ObservableRangeCollection<InventoryCountSheetRuleZeroStockLocationViewModel> ZeroStockLocations { get => _zeroStockLocations; set => SetProperty(() => ZeroStockLocations, ref _zeroStockLocations, value); }

        /// <summary>
        /// The zero-stock pickers choose from locations loaded once at initialization with an empty
        /// filter, and TheOneZeroStockLocation resolves against this list.
        /// </summary>
        public ObservableRangeCollection<NameDto> LocationOptions { get => _locationOptions; set => SetProperty(() => LocationOptions, ref _locationOptions, value); }

        public NameDto NewZeroStockLocation { get => _newZeroStockLocation; set => SetProperty(() => NewZeroStockLocation, ref _newZeroStockLocation, value); }

        public InventoryLocationType? NewZeroStockLocationType { get => _newZeroStockLocationType; set => SetProperty(() => NewZeroStockLocationType, ref _newZeroStockLocationType, value); }

        /// <summary>
        /// Adding is allowed only for an entry not already in the list; what counts as a duplicate
        /// depends on whether types or locations are being picked.
        /// </summary>
        public DelegateCommand AddZeroStockLocationCommand => GetCommand<DelegateCommand>(() => AddZeroStockLocationCommand, AddZeroStockLocation, CanAddZeroStockLocation);

        public DelegateCommand RemoveZeroStockLocationCommand => GetCommand<DelegateCommand, InventoryCountSheetRuleZeroStockLocationViewModel>(() => RemoveZeroStockLocationCommand, RemoveZeroStockLocation);

        private bool CanAddZeroStockLocation()
        {
            if (PicksLocationTypes)
            {
                // When types are picked, duplicates are matched by location type.
                return NewZeroStockLocationType != null && ZeroStockLocations?.Any(x => x.LocationType == NewZeroStockLocationType) != true;
            }

            // Otherwise a location with an id is required and matched by that id, so the same
            // location cannot appear twice.
            return NewZeroStockLocation?.Id != null && ZeroStockLocations?.Any(x => x.InventoryLocationId == NewZeroStockLocation.Id) != true;
        }

        private void AddZeroStockLocation()
        {
            if (!CanAddZeroStockLocation()) return;

            _model.ZeroStockLocations ??= new System.Collections.Generic.List<InventoryCountSheetRuleZeroStockLocationDto>();
            // Index is the count before adding, so new entries go to the end: with entries at 0
            // and 1 the new one gets 2. For types only the type is stored; for locations, the id
            // and name.
            _model.ZeroStockLocations.Add(PicksLocationTypes
                                              ? new InventoryCountSheetRuleZeroStockLocationDto
                                              {
                                                  LocationType = NewZeroStockLocationType,
                                                  Index = _model.ZeroStockLocations.Count
                                              }
                                              : new InventoryCountSheetRuleZeroStockLocationDto
                                              {
                                                  InventoryLocationId = NewZeroStockLocation.Id,
                                                  LocationName = NewZeroStockLocation.Name,
                                                  Index = _model.ZeroStockLocations.Count
                                              });
            RebuildZeroStockLocations();
            NewZeroStockLocation = null;
            NewZeroStockLocationType = null;
            MarkDirty();
        }

        private void RemoveZeroStockLocation(InventoryCountSheetRuleZeroStockLocationViewModel row)
        {
            if (row == null || _model?.ZeroStockLocations == null) return;

            _model.ZeroStockLocations.Remove(row.Model);
            // Indexes are renumbered from 0 after a removal so they stay contiguous: removing the
            // entry at 1 from 0, 1, 2 leaves 0 and 1.
            var index = 0;
            foreach (var location in _model.ZeroStockLocations)
            {
                location.Index = index++;
            }
            RebuildZeroStockLocations();
            MarkDirty();
        }

        private void RebuildZeroStockLocations()
        {
            // Rows follow Index order, and refreshing can-execute lets the add button see the
            // changed list.
            ZeroStockLocations = new ObservableRangeCollection<InventoryCountSheetRuleZeroStockLocationViewModel>((_model?.ZeroStockLocations ?? new System.Collections.Generic.List<InventoryCountSheetRuleZeroStockLocationDto>()).OrderBy(x => x.Index).Select(x => new InventoryCountSheetRuleZeroStockLocationViewModel(x)));
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Raises every property that depends on the handling, scope, chosen locations or fallback,
        /// including IsConfigurationComplete. It also refreshes command states, since CanPreview
        /// reads IsConfigurationComplete.
        /// </summary>
        private void RaiseZeroStockShape()
        {
            RaisePropertyChanged(() => CountsZeroStockSomewhere);
            RaisePropertyChanged(() => UsesItemDefaultLocation);
            RaisePropertyChanged(() => PicksSpecificLocations);
            RaisePropertyChanged(() => PicksLocationTypes);
            RaisePropertyChanged(() => CanChooseZeroStockTaskShape);
            RaisePropertyChanged(() => CanProduceSearchRows);
            RaisePropertyChanged(() => ZeroStockLocationScopes);
            RaisePropertyChanged(() => ChoosesSearchArea);
            RaisePropertyChanged(() => SearchesWarehouseWideByFallback);
            RaisePropertyChanged(() => UsesOneSelectedLocation);
            RaisePropertyChanged(() => TheOneZeroStockLocation);
            RaisePropertyChanged(() => ZeroStockValidationMessage);
            RaisePropertyChanged(() => HasZeroStockValidationMessage);
            RaisePropertyChanged(() => IsConfigurationComplete);
            RaisePropertyChanged(() => SheetLayoutSummary);
            RaisePropertyChanged(() => PreviewStages);
            RaisePropertyChanged(() => PreviewExplanation);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called at the end of initialization. It announces every schedule and zero-stock
        /// property, rebuilds both row lists from the model, and lets each weekday toggle re-read
        /// the mask, so the screen matches the rule that was loaded.
        /// </summary>
        private void RaiseCalendarAndZeroStockShape()
        {
            RaiseScheduleShape();
            RaisePropertyChanged(() => ActiveDayInterval);
            RaisePropertyChanged(() => ScheduleStartDate);
            RaisePropertyChanged(() => ZeroStockHandling);
            RaisePropertyChanged(() => ZeroStockLocationScope);
            RaisePropertyChanged(() => ZeroStockDefaultPriority);
            RaisePropertyChanged(() => ZeroStockTaskShape);
            RaisePropertyChanged(() => ZeroStockSearchPlacement);
            RaiseZeroStockShape();
            RebuildSkippedDates();
            RebuildZeroStockLocations();
            foreach (var weekday in ActiveWeekdays)
            {
                weekday.Refresh();
            }
        }

        /// <summary>
        /// The scope choices offered depend on the handling; the list is built on each read and
        /// raised by RaiseZeroStockShape.
        /// </summary>
        public IList<InventoryCountZeroStockLocationScope> ZeroStockLocationScopes => _zeroStockLocationScopeOptions.For(ZeroStockHandling);

        protected override bool DefaultValidationMode => false;

        /// <summary>
        /// Helpers supplied by the constructor, used to create the draft, to decide which
        /// dimensions select locations, to list the zero-stock scope choices and to convert the
        /// weekday mask.
        /// </summary>
        private readonly SheetRuleDraft _sheetRuleDraft;
        private readonly SheetRuleValueScope _sheetRuleValueScope;
        private readonly ZeroStockLocationDisplay _zeroStockLocationDisplay;
        private readonly ZeroStockLocationScopeOptions _zeroStockLocationScopeOptions;
        private readonly InventoryCountWeekdaysHelper _weekdaysHelper;

        /// <summary>
        /// Loading runs in a fixed order: users, then warehouses and the warehouse default, then
        /// candidate values, then zero-stock location options. Only after all of them is the clean
        /// baseline taken, so nothing loaded counts as an edit.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var users = await _userService.SearchDtoByName(string.Empty, loadInternal: true, onlyActive: false);
            Users = new ObservableRangeCollection<UserListItemDto>(users);
            RaisePropertyChanged(() => AssignedUser); // the rule's user was already chosen before the users had loaded

            var warehouses = await _warehouseService.GetAll(false);
            Warehouses = new ObservableRangeCollection<NameDto>(warehouses);
            DefaultTheWarehouseForANewRule();           // before values load, or candidates load twice — once for the wrong warehouse
            RaisePropertyChanged(() => Warehouse);      // the warehouse list has loaded and the default was only just decided

            // Awaited here, unlike the calls from the setters, so the selected values exist before
            // the baseline fingerprint includes them.
            await LoadAvailableValuesAsync();

            // Locations for the zero-stock pickers use an empty filter, unlike the dimension
            // values, which are limited to the rule's warehouse.
            var locations = await _inventoryLocationService.Search(new InventoryLocationFilter());
            LocationOptions = new ObservableRangeCollection<NameDto>(locations.Select(x => new NameDto
            {
                Id = x.Id,
                Name = x.Name
            }));

            // Properties read straight from the loaded model are announced and the row lists built
            // before the baseline is taken.
            RaiseCalendarAndZeroStockShape();
            // From here on, MarkDirty compares against this baseline.
            TakeCleanBaseline();

            // A rule with an id is previewed straight away; a new one has no id to preview.
            if (_model?.Id != null)
            {
                await PreviewAsync();
            }

            return true;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // fields are validated as soon as they are edited
            ValidationManager.Enabled = true;
        }

        /// <summary>
        /// A rule passed in the view parameters under "InputParameter" replaces the current model;
        /// without it the model stays as constructed.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<InventoryCountSheetRuleDto>("InputParameter"))
            {
                _model = ViewParams.Get<InventoryCountSheetRuleDto>("InputParameter");
            }
        }

        // a rule without a warehouse starts in the current user's warehouse
        private void DefaultTheWarehouseForANewRule()
        {
            if (_model == null) return;

            // The helper is given the saved id, the current user's warehouse and the loaded ids to
            // choose from. The result is written to the model directly, which raises nothing, so
            // InitializeInternal raises Warehouse afterwards.
            _model.WarehouseId = _warehouseDefault.Choose(
                savedWarehouseId: _model.WarehouseId,
                usersWarehouseId: _securityManager?.CurrentUser?.WarehouseId,
                availableWarehouseIds: Warehouses?.Select(x => x.Id));
        }

        /// <summary>
        /// Fetches the candidates for a dimension and reduces each to an id and name pair, so every
        /// dimension feeds the same picker.
        /// </summary>
        private async Task<IList<NameDto>> LoadValuesForDimensionAsync(InventoryCountSheetRuleDimension dimension)
        {
            switch (dimension)
            {
                case InventoryCountSheetRuleDimension.Location:
                case InventoryCountSheetRuleDimension.LocationType:
                    // Location and location-type rules both list the locations of the rule's
                    // warehouse; without a warehouse, an empty list comes back rather than every
                    // location.
                    if (_model?.WarehouseId == null)
                    {
                        return new System.Collections.Generic.List<NameDto>();
                    }
                    var locations = await _inventoryLocationService.Search(new InventoryLocationFilter { WarehouseId = _model.WarehouseId });
                    return locations.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                case InventoryCountSheetRuleDimension.Item:
                    // products only
                    var items = await _itemService.Search(new SellingItemFilter
                    {
                        Types = new System.Collections.Generic.List<ItemType> { ItemType.Product },
                        Take = ItemOptionsLimit
                    });
                    // At most ItemOptionsLimit products, 2000 here, are asked for.
                    return items.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                case InventoryCountSheetRuleDimension.Category:
                    var categories = await _categoryService.GetAll(false, false);
                    return categories.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                case InventoryCountSheetRuleDimension.Brand:
                    var brands = await _brandService.GetAll();
                    return brands.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                case InventoryCountSheetRuleDimension.ItemClass:
                    var classes = await _itemClassService.GetAll();
                    return classes.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                case InventoryCountSheetRuleDimension.Department:
                    var departments = await _departmentService.GetAll();
                    return departments.Select(x => new NameDto { Id = x.Id, Name = x.Name }).ToList();

                // None, and any dimension not handled above, gets no candidates.
                default:
                    return new System.Collections.Generic.List<NameDto>();
            }
        }

        /// <summary>
        /// Preview needs the gate's consent, given whether the rule is saved and whether it has
        /// unsaved changes, plus a complete configuration.
        /// </summary>
        private bool CanPreview() => _actionGate.CanPreview(isSaved: _model?.Id != null, _hasUnsavedChanges) && IsConfigurationComplete;

        // shared by preview and generate, so the two agree on whether the rule is complete enough to run
        public bool IsConfigurationComplete => ZeroStockValidationMessage == null && ScheduleValidationMessage == null;

        // whoever is trying to close the page is asked before anything is thrown away
        private async Task<bool> CancelDialogAsync(BaseDialogContent dialog)
        {
            // Without unsaved changes the dialog closes at once; otherwise the guard's answer
            // decides.
            if (HasUnsavedChanges)
            {
                var choice = _unsavedChangesGuard.Ask();
                // Cancel keeps the dialog open and returns false.
                if (choice == UnsavedChangesChoice.Cancel)
                {
                    return false;
                }
                if (choice == UnsavedChangesChoice.Save)
                {
                    // Save closes the dialog only if the save succeeds, so a failed check leaves
                    // it open.
                    return await SaveDialogAsync(dialog);
                }
            }

            // Any other answer, or no unsaved changes at all, closes the dialog with a null
            // result, so the caller gets no rule back.
            dialog?.DialogContainer.SetResult(null);
            return true;
        }

        /// <summary>
        /// Loads the candidate values of the chosen dimension and keeps the stored picks visible and
        /// selected. Only the newest load publishes, so a slow load for an earlier dimension or
        /// warehouse cannot overwrite a later one.
        /// </summary>
        private async Task LoadAvailableValuesAsync()
        {
            // A new token supersedes any load still in flight, and that older load's result is
            // discarded after its await.
            var token = _valueLoadGate.Begin();
            var loaded = await LoadValuesForDimensionAsync(Dimension);
            if (!_valueLoadGate.MayPublish(token)) return;

            // The stored picks come from the model, which the Dimension and Warehouse setters may
            // have just emptied.
            var stored = _model?.Values ?? new List<NameDto>();
            var options = _valueOptionsMerge.Merge(loaded, stored);
            // Picks are matched by Id. For example, with stored ids 5 and 9 and options 3, 5 and
            // 9, AvailableValues flags 5 and 9 as chosen, and SelectedValues holds the option
            // objects for 5 and 9 rather than the stored ones.
            var storedIds = new HashSet<long?>(stored.Select(x => x.Id));

            // The fields are set directly instead of through properties, so the raises below are
            // what update the bindings.
            _valueOptions = new ObservableRangeCollection<NameDto>(options);
            _availableValues = new ObservableRangeCollection<SheetRuleValueSelectionViewModel>(options.Select(x => new SheetRuleValueSelectionViewModel(x, storedIds.Contains(x.Id))));
            _selectedValues = new ObservableRangeCollection<NameDto>(options.Where(x => storedIds.Contains(x.Id)));
            // The grid adds and removes its picks in this collection, which raises no property of
            // this class, so chips, validation and dirty state are refreshed as RemoveSelectedValue does.
            _selectedValues.CollectionChanged += (_, _) => { RaiseChipsChanged(); ValidateEditedField(nameof(SelectedValues)); MarkDirty(); };
            RaisePropertyChanged(() => ValueOptions);
            RaisePropertyChanged(() => AvailableValues);
            RaisePropertyChanged(() => SelectedValues);
            RaiseChipsChanged();
        }

        // counts what the saved rule would select; only a saved rule has an id to preview
        private async Task PreviewAsync()
        {
            if (_model?.Id == null) return;

            // The result goes through the Preview setter, which refreshes the figures, stages and
            // explanation.
            Preview = await _automationService.PreviewSheetRule(_model.Id.Value).ShowLoading(Wait);
        }

        // runs the saved rule now and reports the outcome of the run
        private async Task GenerateNowAsync()
        {
            if (_model?.Id == null) return;

            var result = await _automationService.GenerateNowSheetRule(_model.Id.Value).ShowLoading(Wait);
            // A missing result counts as failed, and because || short-circuits, the status is
            // never read on null.
            var failed = result == null || result.Status == InventoryCountRunStatus.Failed;
            // Severity follows the outcome: failed gives Error, any other status but Completed
            // gives Warning, and Completed gives Info.
            _messageDialog.Show(new InventoryCountAutomationRunDescriber().Describe(result),
                failed ? MessageType.Error : result.Status != InventoryCountRunStatus.Completed ? MessageType.Warning : MessageType.Info);
        }

        /// <summary>
        /// The chosen values are written to the rule first, then every missing field is marked and
        /// the ordered checks run; the rule is saved and the dialog closes with it.
        /// </summary>
        private async Task<bool> SaveDialogAsync(BaseDialogContent dialog)
        {
            // The grid edits SelectedValues, so the model's Values are replaced with them before
            // anything is checked or saved.
            _model.Values = SelectedValues?.ToList() ?? new List<NameDto>();
            // A repeat left on its first choice never went through its setter, so its frequency is filled here.
            if (_model.Frequency == InventoryCountRuleFrequency.None) SyncLegacyFrequency();
            // Field rules run first and mark every missing field; the ordered checks run only when
            // none is left, and they stop at the first problem.
            if (!MarkEveryMissingField() || !Validate()) return false;

            // The service returns the stored id, which a new rule takes on here, so later preview
            // and generate calls can use it.
            _model.Id = await _sheetRuleService.SaveSheetRule(_model).ShowLoading(Wait);
            // The saved state becomes the new baseline, which clears HasUnsavedChanges.
            TakeCleanBaseline();

            // The dialog result is the saved rule itself.
            dialog?.DialogContainer.SetResult(_model);
            return true;
        }

        private void RemoveSelectedValue(NameDto value)
        {
            // Nothing happens when there is no value, no selection, or no match.
            if (value == null || SelectedValues == null) return;

            // The match is by Id, so a chip object that is not the same instance as the selected
            // one still removes it.
            var existing = SelectedValues.FirstOrDefault(x => x.Id == value.Id);
            if (existing == null) return;

            SelectedValues.Remove(existing);
            RaiseChipsChanged();
            ValidateEditedField(nameof(SelectedValues));
            MarkDirty();
        }

        /// <summary>
        /// All four chip properties derive from SelectedValues, whose contents change without
        /// raising them.
        /// </summary>
        private void RaiseChipsChanged()
        {
            RaisePropertyChanged(() => SelectedValueChips);
            RaisePropertyChanged(() => SelectedValueOverflowLabel);
            RaisePropertyChanged(() => HasSelectedValueOverflow);
            RaisePropertyChanged(() => HasSelectedValues);
        }

        private void OnAnyPropertyChanged(string propertyName)
        {
            // A null or empty name, which announces every property, and the names in _notAnEdit
            // are not treated as edits.
            if (string.IsNullOrEmpty(propertyName) || _notAnEdit.Contains(propertyName)) return;

            // Validation runs only for properties with a rule, while MarkDirty runs for every name
            // that gets this far.
            ValidateEditedField(propertyName);
            MarkDirty();
        }

        private void ValidateEditedField(string propertyName)
        {
            // Names without a rule attribute, such as ScheduleSummary, are skipped.
            if (!_validatedProperties.TryGetValue(propertyName, out var property)) return;

            // Validates just this property, then reports its error state so that field's error
            // display updates.
            ValidationManager.Validate(property, this);
            OnErrorChanged(propertyName);
        }

        private void MarkDirty()
        {
            // Before the first baseline, that is during loading, edits are not tracked.
            if (_savedFingerprint == null) return;

            // HasUnsavedChanges is set to the comparison's result each time, so it can return to
            // false when the rule matches the baseline again.
            HasUnsavedChanges = _dirtyState.IsDirty(_savedFingerprint, _model, SelectedValues);
        }

        // records the current state as the clean baseline that later edits are compared against
        private void TakeCleanBaseline()
        {
            _savedFingerprint = _dirtyState.Fingerprint(_model, SelectedValues);
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Generating needs the gate's consent, given whether the rule is saved, whether it has
        /// unsaved changes and whether it is paused.
        /// </summary>
        private bool CanGenerateNow() => _actionGate.CanGenerate(isSaved: _model?.Id != null, _hasUnsavedChanges, isPaused: IsPaused);

        private async Task<bool> OpenPreviewListAsync(CycleCountPreviewFigure figure)
        {
            // Only a figure that can open, and only for a rule with an id, opens a list; otherwise
            // false is returned and no dialog is shown.
            if (figure == null || !figure.CanOpen || _model?.Id == null) return false;

            // The rule id and the chosen list reach the opened page through ViewParams under
            // "InventoryCountPreviewRows".
            ViewParams["InventoryCountPreviewRows"] = new ScheduledRuleCountPreviewRowsContract
            {
                InventoryCountSheetRuleId = _model.Id.Value,
                List = figure.List
            };

            // the expected-items list opens as count sheets, every other list as rows
            var page = figure.List == CycleCountPreviewList.ItemsExpected
                           ? typeof(ScheduledRuleSheetsPreviewDialog)
                           : typeof(CycleCountPreviewRowsDialog);
            // The chosen page opens in a dialog titled with the figure's label and given no input
            // value.
            await new DialogControl<object>(page).ShowDialog((object)null, figure.Label);
            return true;
        }

        // turns validation on and reports every missing field at once
        private bool MarkEveryMissingField()
        {
            // Validation is switched on before the rules run, so fields the user never touched
            // also show their errors.
            ValidationManager.Enabled = true;
            // base.Validate runs every rule of the view model, while this class's own Validate
            // holds the ordered message checks below.
            base.Validate();
            RaiseErrorsChanged();
            return !HasErrors;
        }

        /// <summary>
        /// Ordered checks that stop at the first failure and show one message: a missing warehouse
        /// or frequency is an error, and the remaining gaps are warnings.
        /// </summary>
        private bool Validate()
        {
            if (_model.WarehouseId == null)
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleWarehouseRequired, MessageType.Error);
                return false;
            }
            if (_model.Frequency == InventoryCountRuleFrequency.None)
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleFrequencyRequired, MessageType.Error);
                return false;
            }
            if (string.IsNullOrWhiteSpace(_model.Name))
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleNameRequired, MessageType.Warning);
                return false;
            }
            if (_model.Dimension == InventoryCountSheetRuleDimension.None)
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleDimensionRequired, MessageType.Warning);
                return false;
            }
            // An empty selection passes only when IncludeNoValueAssigned is on.
            if (_model.Values.Count == 0 && !_model.IncludeNoValueAssigned)
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleValuesRequired, MessageType.Warning);
                return false;
            }
            if (_model.RunTime == null)
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleRunTimeRequired, MessageType.Warning);
                return false;
            }
            // Each day check applies only to its own repeat: weekly needs 1 to 7 and monthly needs
            // 1 to 31, so a monthly rule with day 0 or 32 is stopped here.
            if (IsWeekly && (_model.RunDayOfWeek == null || _model.RunDayOfWeek < 1 || _model.RunDayOfWeek > 7))
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleDayOfWeekRequired, MessageType.Warning);
                return false;
            }
            if (IsMonthly && (_model.RunDayOfMonth == null || _model.RunDayOfMonth < 1 || _model.RunDayOfMonth > 31))
            {
                _messageDialog.Show(Dictionary.v_inventoryCountSheetRuleDayOfMonthRequired, MessageType.Warning);
                return false;
            }

            return true;
        }
    }
}
