using DevExpress.Mvvm.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.User;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Navigation;
using OMS.Domain.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.View.Core.Models;

namespace OMS.ViewModels.PickOrder.DetailPanels
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// ViewModel for the detailed information panel displayed in the PickOrder quick view.
    /// </summary>
    public class PickOrderQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<PickOrderModel>
    {
        private readonly PickOrderService _pickOrderService;
        private readonly LocationTagsController _locationTagsController;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PickOrderPrintService _pickOrderPrintService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly MessageDialog _messageDialog;
        private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
        private readonly OMS.Remote.Services.User.UserService _userService;

        private ObservableRangeCollection<UserListItemDto> _users;
        private ObservableRangeCollection<UserListItemDto> _checkers;
        private ObservableRangeCollection<PickOrderQuickViewDetailedPanelItemViewModel> _orderItems;

        // Running timer — ticks every 60s while Picker or Checker is running so
        // PickerElapsed / CheckerElapsed update without external refresh. It starts when the
        // loaded order has an open clock and stops when no clock is running any more or when
        // the VM data is cleared.
        private DispatcherTimer _runningTimer;

        // True while the VM is loading Model.PickUsers / CheckUsers from the backend.
        // Suppresses the inline INotifyCollectionChanged-driven save path so we don't echo
        // backend state back at it.
        private bool _suppressInlineSaves;

        // Per-order progress snapshot fetched through the pick order service on InitData.
        // Null until the backend returns; the KPI getters fall back to computations against
        // the loaded OrderItems collection.
        private PickOrderProgressModel _progress;

        public LocationTagsPanelViewModel LocationTags { get; } = new LocationTagsPanelViewModel();

        public PickOrderQuickViewDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ISendNotificationManager sendNotificationManager,
            PickOrderService pickOrderService,
            ITransactionNavigationHelper transactionNavigationHelper,
            DynamicDictionaryService dynamicDictionaryService,
            NavigationExplorer navigationExplorer,
            CompanySettingsProvider companySettingsProvider,
            PickOrderPrintService pickOrderPrintService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            MessageDialog messageDialog,
            ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            OMS.Remote.Services.User.UserService userService,
            AttachFilesListViewModel attachFilesListViewModel,
            LocationTagsController locationTagsController) : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _sendNotificationManager = sendNotificationManager;
            _pickOrderService = pickOrderService;
            _locationTagsController = locationTagsController;
            _transactionNavigationHelper = transactionNavigationHelper;
            _dynamicDictionaryService = dynamicDictionaryService;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _messageDialog = messageDialog;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _userService = userService;
            _pickOrderPrintService = pickOrderPrintService;
        }

        public SimpleAsyncDelegateCommand OpenPickOrderCommand =>
            GetAsyncCommand(() => OpenPickOrderCommand, OpenPickOrder);

        public DelegateCommand OpenShipOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenShipOrderCommand, OpenShipOrder);

        public SimpleAsyncDelegateCommand SaveOrderNotesCommand => GetAsyncCommand(() => SaveOrderNotesCommand, SaveOrderNotes);

        public DelegateCommand AddNewUserCommand => GetCommand<DelegateCommand, string>(() => AddNewUserCommand, AddNewUser);

        #region Header

        /// <summary>
        /// Order number rendered in the Title row.
        /// </summary>
        public string TitleNumber => (Model as NumberDto)?.Number;

        /// <summary>
        /// Area and cases feature gates. UseCases / ShowUnitPerCaseColumn /
        /// ShowNumOfCasesColumn are populated in InitData (company settings + form-builder
        /// settings); ShowArea is set there once the area dictionary is loaded.
        /// </summary>
        public bool ShowArea { get; set; }

        public bool UseCases { get; set; }

        public bool ShowUnitPerCaseColumn { get; set; }

        public bool ShowNumOfCasesColumn { get; set; }

        // Dictionary name of the pick order area dictionary. Null until InitData finds
        // a PickOrderArea dictionary that has items.
        public string AreaDictionaryName { get; set; }

        #endregion

        #region Users

        public ObservableRangeCollection<UserListItemDto> Users
        {
            get => _users;
            private set
            {
                _users = value;
                RaisePropertyChanged(nameof(Users));
            }
        }

        public ObservableRangeCollection<UserListItemDto> Checkers
        {
            get => _checkers;
            private set
            {
                _checkers = value;
                RaisePropertyChanged(nameof(Checkers));
            }
        }

        #endregion

        #region Order Items

        public ObservableRangeCollection<PickOrderQuickViewDetailedPanelItemViewModel> OrderItems
        {
            get => _orderItems;
            private set
            {
                _orderItems = value;
                RaisePropertyChanged(nameof(OrderItems));
            }
        }

        #endregion

        #region Order Properties

        [RequiredRule]
        public DateTime? Date => Model?.Date;

        public ObservableCollection<UserListItemDto> PickUsers
        {
            get => Model?.PickUsers;
            set
            {
                DetachCollection(Model.PickUsers, OnPickUsersCollectionChanged);
                Model.PickUsers = value;
                AttachCollection(value, OnPickUsersCollectionChanged);
                OnPickUsersCollectionChanged(value, null);
            }
        }

        public ObservableCollection<UserListItemDto> CheckUsers
        {
            get => Model?.CheckUsers;
            set
            {
                DetachCollection(Model.CheckUsers, OnCheckUsersCollectionChanged);
                Model.CheckUsers = value;
                AttachCollection(value, OnCheckUsersCollectionChanged);
                OnCheckUsersCollectionChanged(value, null);
            }
        }

        public bool IsQcRequired => Model?.IsQcRequired ?? false;

        public string WarehouseName => Model?.Warehouse?.Name;

        public DateTime? PickerStartTime => Model?.PickerStartTime;

        public DateTime? PickerEndTime => Model?.PickerEndTime;

        public DateTime? CheckerStartTime => Model?.CheckerStartTime;

        public DateTime? CheckerEndTime => Model?.CheckerEndTime;

        // "Assigned" chip state — true once at least one picker is in the order, false otherwise.
        public bool IsPickerAssigned => Model?.PickUsers != null && Model.PickUsers.Count > 0;

        public bool IsCheckerAssigned => Model?.CheckUsers != null && Model.CheckUsers.Count > 0;

        // "Running" = a start with no matching end.
        public bool IsPickerRunning => PickerStartTime.HasValue && !PickerEndTime.HasValue;

        public bool IsCheckerRunning => CheckerStartTime.HasValue && !CheckerEndTime.HasValue;

        // Elapsed = (end ?? now) − start. Null when start hasn't been recorded. Negative
        // durations (end before start) clamp to zero.
        public TimeSpan? PickerElapsed => GetElapsed(PickerStartTime, PickerEndTime);

        public TimeSpan? CheckerElapsed => GetElapsed(CheckerStartTime, CheckerEndTime);

        // Single user name, or a count phrase when several users are assigned.
        public string PickerNamesText => FormatUserSummary(Model?.PickUsers, "Picker", "Pickers");

        public string CheckerNamesText => FormatUserSummary(Model?.CheckUsers, "Checker", "Checkers");

        public ObservableCollection<OrderNoteModel> Notes => Model?.Notes;

        // Order-level summary values surfaced through PickOrderModel.
        public decimal ShoSummaryTotalQty => Model?.ShoSummaryTotalQty ?? 0;

        public decimal ShoSummaryPickedQty => Model?.ShoSummaryPickedQty ?? 0;

        public decimal ShoSummaryTotalPallets => Model?.ShoSummaryTotalPallets ?? 0;

        // Total cases reads from a dedicated field so the full order's case count is shown
        // rather than a sum over the loaded OrderItems.
        public decimal TotalCases => Model?.TotalCases ?? 0;

        // Weight is company-setting dependent (lb vs kg) — the view renders alongside a unit-of-measure suffix.
        public decimal ShoSummaryTotalWeight => Model?.ShoSummaryTotalWeight ?? 0;

        public string WeightUnitOfMeasureAbbreviation { get; set; }

        // Sum of Order Qty across the non-header rows of the loaded OrderItems collection.
        public decimal TotalPickQty =>
            OrderItems?
                .Where(x => !x.IsHeader)
                .Sum(x => x.Model.PickOrderQty ?? 0m) ?? 0m;

        /// <summary>
        /// Sum of PickedQty across the loaded OrderItems collection — feeds the PICKED KPI
        /// tile on the header pick-status card. Mirrors TotalPickQty (same header-row
        /// guard) so counts stay consistent with what the user sees in the lines grid.
        /// </summary>
        public decimal TotalQtyPicked =>
            OrderItems?
                .Where(x => !x.IsHeader)
                .Sum(x => x.Model.PickedQty ?? 0m) ?? 0m;

        // SKU count = number of non-header lines in the loaded OrderItems collection.
        public decimal TotalSku =>
            OrderItems?.Count(x => !x.IsHeader) ?? 0;

        /// <summary>
        /// Non-header items in the loaded page — every KPI aggregation below skips header
        /// rows because they're structural group markers with no pick/check semantics.
        /// </summary>
        private IEnumerable<PickOrderQuickViewDetailedPanelItemViewModel> NonHeaderItems =>
            OrderItems?.Where(x => !x.IsHeader) ?? Enumerable.Empty<PickOrderQuickViewDetailedPanelItemViewModel>();

        // KPI counts. Prefer the backend's progress snapshot when it's loaded; the fallback
        // branches keep the tiles populated before progress lands.

        public int LinesTotal =>
            _progress?.TotalLineCount ?? NonHeaderItems.Count();

        public int LinesPickedCount =>
            NonHeaderItems.Count(x => x.LineStatus == PickOrderQuickViewLineStatus.Done);

        public int LinesPartialCount =>
            NonHeaderItems.Count(x => x.LineStatus == PickOrderQuickViewLineStatus.Partial);

        public int LinesNotFoundCount =>
            NonHeaderItems.Count(x => x.LineStatus == PickOrderQuickViewLineStatus.NotFound);

        public int LinesAttentionCount =>
            NonHeaderItems.Count(x => x.AttentionNeeded);

        // Flagged count mirrors the line attention count.
        public int LinesFlaggedCount => LinesAttentionCount;

        /// <summary>
        /// Lines still flagged for attention are not counted as done in the fallback, even when the
        /// picker marked them finished.
        /// </summary>
        public int LinesDoneForPickerCount =>
            _progress?.PickerPickedLineCount
            ?? NonHeaderItems.Count(x => !x.AttentionNeeded && x.IsPickerDone);

        public decimal PickedQtySum =>
            NonHeaderItems
                .Where(x => x.LineStatus == PickOrderQuickViewLineStatus.Done)
                .Sum(x => x.Model.PickedQty ?? 0m);

        public decimal PartialQtySum =>
            NonHeaderItems
                .Where(x => x.LineStatus == PickOrderQuickViewLineStatus.Partial)
                .Sum(x => x.Model.PickedQty ?? 0m);

        // Picker/Checker total vs. progress.
        public decimal PickerProgressTotalQty =>
            _progress?.PickOrderTotalQty
            ?? NonHeaderItems.Sum(x => (decimal)(x.Model.PickOrderQty ?? 0m));

        public decimal PickerProgressDoneQty =>
            _progress?.PickOrderItemsQty
            ?? NonHeaderItems.Sum(x => (decimal)(x.Model.PickedQty ?? 0m));

        public int CheckerVerifiedCount =>
            _progress?.CheckerVerifiedLineCount
            ?? NonHeaderItems.Count(x => x.Verified);

        /// <summary>
        /// The result is clamped to zero, so a verified count above the total shows 0 remaining
        /// instead of a negative number. Example: 10 lines with 4 verified leaves 6.
        /// </summary>
        public int CheckerRemainingCount =>
            Math.Max(0, LinesTotal - CheckerVerifiedCount);

        /// <summary>
        /// The order-level flag or any single flagged line is enough to turn this on.
        /// </summary>
        public bool HasAttention =>
            (Model?.AttentionNeeded ?? false) || NonHeaderItems.Any(x => x.AttentionNeeded);

        /// <summary>
        /// Lines needing attention.
        /// </summary>
        public IList<PickOrderQuickViewDetailedPanelItemViewModel> LineAttentionItems =>
            NonHeaderItems.Where(x => x.AttentionNeeded).ToList();

        // Compute (end ?? now) − start, clamping negative durations to zero so corrupt rows
        // don't render as "-1h 23m". Returns null when the start hasn't been recorded.
        private static TimeSpan? GetElapsed(DateTime? start, DateTime? end)
        {
            if (!start.HasValue)
                return null;
            // A running clock (end null) measures to the local DateTime.Now. Start 09:00 and end
            // 10:30 gives 1h30m; start 10:00 and end 09:00 gives zero.
            var elapsed = (end ?? DateTime.Now) - start.Value;
            return elapsed < TimeSpan.Zero ? TimeSpan.Zero : elapsed;
        }

        // List-description fallback for the summary footer when many users are assigned —
        // names get too long for the footer, so fall back to a count phrase.
        private static string FormatUserSummary(ICollection<UserListItemDto> users, string singularLabel, string pluralLabel)
        {
            if (users == null || users.Count == 0)
                return null;
            if (users.Count == 1)
                return users.First().Name;
            // Two or more users give e.g. "3 Pickers"; singularLabel is not used.
            return $"{users.Count} {pluralLabel}";
        }

        #endregion

        #region Collection change-tracking

        // To make this view's chips / KPI tiles reflect user edits without a reload, we
        // subscribe to PickUsers / CheckUsers CollectionChanged on InitData and raise the
        // matching RaisePropertyChanged from the handler.
        private void AttachCollection(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)
        {
            if (collection != null)
                collection.CollectionChanged += handler;
        }

        private void DetachCollection(INotifyCollectionChanged collection, NotifyCollectionChangedEventHandler handler)
        {
            if (collection != null)
                collection.CollectionChanged -= handler;
        }

        private void OnPickUsersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every Add / Remove on the bound collection propagates to the backend
            // immediately. The _suppressInlineSaves guard skips this during loading so we
            // don't echo backend state back.
            RaisePickerSummaryChanged();
            // The save runs fire-and-forget. When several edits come quickly, each call sends the
            // whole current list, so the backend should end with the latest state, although the
            // calls are not ordered against each other.
            SavePickersInlineAsync().Forget();
        }

        private void OnCheckUsersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaiseCheckerSummaryChanged();
            SaveCheckersInlineAsync().Forget();
        }

        private void RaisePickerSummaryChanged()
        {
            RaisePropertyChanged(nameof(PickerNamesText));
            RaisePropertyChanged(nameof(IsPickerAssigned));
        }

        private void RaiseCheckerSummaryChanged()
        {
            RaisePropertyChanged(nameof(CheckerNamesText));
            RaisePropertyChanged(nameof(IsCheckerAssigned));
        }

        /// <summary>
        /// Fires whenever the picker list mutates (Add / Remove). Calls
        /// <see cref="PickOrderService.AssignPickers"/> to replace the backend's picker
        /// assignment. Suppressed during loading.
        /// </summary>
        private async Task SavePickersInlineAsync()
        {
            // Saving replaces the assignment as a whole. Users with no Id are skipped, and an
            // empty or null list sends an empty id list, which clears every picker on the order.
            if (_suppressInlineSaves || Model?.Id == null)
                return;
            var ids = Model.PickUsers?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList() ?? new List<long>();
            // The service takes a list of order ids; only the current order is passed here.
            await _pickOrderService.AssignPickers(new List<long> { Model.Id.Value }, ids);
        }

        private async Task SaveCheckersInlineAsync()
        {
            if (_suppressInlineSaves || Model?.Id == null)
                return;
            var ids = Model.CheckUsers?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList() ?? new List<long>();
            await _pickOrderService.AssignCheckers(new List<long> { Model.Id.Value }, ids);
        }

        private async Task SaveQcRequiredInlineAsync()
        {
            if (_suppressInlineSaves || Model?.Id == null)
                return;
            await _pickOrderService.UpdateQcRequired(new UpdateQcRequiredModel
            {
                PickOrderIds = new List<long> { Model.Id.Value },
                IsQcRequired = Model.IsQcRequired
            });
        }

        private async Task SaveDateInlineAsync()
        {
            // A cleared date (no value) is not sent, so the stored date stays as it was.
            if (_suppressInlineSaves || Model?.Id == null || !Model.Date.HasValue)
                return;
            await _pickOrderService.UpdatePickDate(Model.Id.Value, Model.Date.Value);
        }

        #endregion

        #region Running timer lifecycle

        // Start/stop helpers — idempotent so callers don't have to guard. The timer fires
        // every 60s; each tick fires PropertyChanged for the elapsed props so any open
        // chip widget updates without an external refresh. Stops itself when nothing's
        // running.
        private void StartRunningTimer()
        {
            // A second start is ignored, so at most one timer and one Tick subscription exist at a
            // time.
            if (_runningTimer != null)
                return;
            // Elapsed values are shown to the minute, so a 60-second tick is enough for the chips
            // to stay current.
            _runningTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(60) };
            _runningTimer.Tick += OnRunningTimerTick;
            _runningTimer.Start();
        }

        private void StopRunningTimer()
        {
            if (_runningTimer == null)
                return;
            _runningTimer.Stop();
            // The handler is removed before the reference is dropped, so a stopped timer can no
            // longer raise property changes on this VM.
            _runningTimer.Tick -= OnRunningTimerTick;
            _runningTimer = null;
        }

        private void OnRunningTimerTick(object sender, EventArgs e)
        {
            if (IsPickerRunning)
                RaisePropertyChanged(nameof(PickerElapsed));
            if (IsCheckerRunning)
                RaisePropertyChanged(nameof(CheckerElapsed));

            // The stop check runs after the final raise, so the last elapsed value is pushed to
            // the view before the timer stops.
            if (!IsPickerRunning && !IsCheckerRunning)
                StopRunningTimer();
        }

        #endregion

        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
        }

        protected override OMS.Shared.Common.Enums.Storage.StorageSourceType AttachmentsSourceType => OMS.Shared.Common.Enums.Storage.StorageSourceType.PickOrder;

        protected override long? AttachmentsSourceId => (Model as BaseDto)?.Id;

        /// <summary>
        /// The pick order <see cref="ReloadView"/> shows.
        /// </summary>
        public long? PickOrderId { get; set; }

        /// <summary>
        /// Loads the panel for <see cref="PickOrderId"/>, as showing it with that id does.
        /// </summary>
        public Task ReloadView()
        {
            return InitData(PickOrderId);
        }

        protected override async Task InitData(object param)
        {
            // CompanySettings provides the global UseCases flag for pick orders.
            var companySettings = await _companySettingsProvider.Get();
            // Cases are used only when both the customer-level and the pick-order-level company
            // settings are on.
            UseCases = companySettings.CustomerUseCases && companySettings.PickOrderEnableCases;

            // The FormBuilder flags decide whether the UnitPerCase / NumOfCases columns
            // should be visible at all.
            ShowUnitPerCaseColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.TabularData) == true;
            ShowNumOfCasesColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.TabularData) == true;
            // With no configured unit the weight is labelled in pounds.
            WeightUnitOfMeasureAbbreviation = companySettings.PackageWeightUnitOfMeasure?.Abbreviation ?? "lb";

            // The area dictionary drives the Area combo's content and the ShowArea flag.
            var pickOrderAreaDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);
            // The Area column shows only when the dictionary exists and has at least one item;
            // otherwise ShowArea keeps its earlier value.
            if (pickOrderAreaDictionary?.Items?.Count > 0)
            {
                ShowArea = true;
                AreaDictionaryName = pickOrderAreaDictionary.Name;
            }

            if (param is long)
            {
                var id = (long)param;

                // Load the order with suppression on, so the CollectionChanged handlers
                // registered below don't echo the loaded state back at the backend through
                // the Assign{Pickers,Checkers} calls.
                _suppressInlineSaves = true;
                try
                {
                    // The order and its progress snapshot load in parallel; a null or empty
                    // progress result leaves _progress null, so the KPI getters use their
                    // OrderItems fallbacks.
                    var getTask = _pickOrderService.Get(id);
                    var progressTask = _pickOrderService.LoadPickOrderProgress(new List<long> { id }, null);
                    await Task.WhenAll(getTask, progressTask);
                    var model = getTask.Result;
                    _progress = progressTask.Result?.FirstOrDefault();

                    // Handlers attach while _suppressInlineSaves is still true, so any change made
                    // to these collections before the finally block resets the flag is not saved.
                    AttachCollection(model?.PickUsers, OnPickUsersCollectionChanged);
                    AttachCollection(model?.CheckUsers, OnCheckUsersCollectionChanged);

                    var items = new List<PickOrderQuickViewDetailedPanelItemViewModel>();
                    // Sequential non-header counter. Each non-header row increments by one
                    // starting from 1; headers keep the current count.
                    var lineCount = 0;
                    // model is dereferenced here without a null check, so a null result from Get
                    // stops the load at this point; the finally block still clears the suppression
                    // flag.
                    foreach (var item in model.Items)
                    {
                        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PickOrderQuickViewDetailedPanelItemViewModel>();
                        viewModel.Model = item;
                        viewModel.ParentViewModel = this;
                        if (!viewModel.IsHeader)
                            lineCount++;
                        // Header rows take the current count without adding to it. For rows
                        // header, line, line, header, line the numbers are 0, 1, 2, 2, 3.
                        viewModel.LineNumber = lineCount;
                        // Item initialization is started and not awaited, so rows can show before
                        // their own data has finished loading.
                        viewModel.Initialize().Forget();

                        items.Add(viewModel);
                    }

                    // OrderItems is assigned before Model, so KPI getters raised by the Model
                    // change already see the new lines.
                    OrderItems = new ObservableRangeCollection<PickOrderQuickViewDetailedPanelItemViewModel>(items);

                    // Setting Model also sets AttachmentsSourceId, which SyncAttachments and
                    // InitLocationTags below read, so both must come after this line.
                    Model = model;

                    // Re-fetch attachments for this order now that AttachmentsSourceId is set.
                    SyncAttachments().Forget();

                    // Fetch the active picker and checker user lists.
                    var usersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Picker });
                    var checkersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Checker });
                    await Task.WhenAll(usersTask, checkersTask);
                    Users = new ObservableRangeCollection<UserListItemDto>(usersTask.Result);
                    Checkers = new ObservableRangeCollection<UserListItemDto>(checkersTask.Result);

                    // Each active-user change reloads both option lists. The handler is async
                    // void, so an exception thrown while loading is not observed by the caller.
                    Messenger.Register<bool>(EventMessageTypes.UserWorkingChanged, OnUserAbsenceChanged, this);

                    // Start the running timer if the loaded order already has an open clock.
                    if (IsPickerRunning || IsCheckerRunning)
                        StartRunningTimer();

                    InitLocationTags().Forget();
                }
                finally
                {
                    // The flag clears even when loading throws, so later user edits still save.
                    _suppressInlineSaves = false;
                }
            }
        }

        private async void OnUserAbsenceChanged(bool a)
        {
            var loadUsersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Picker });
            var loadCheckersTask = _userService.LoadActiveByCompanyRoles(new[] { UserCompanyRole.Checker });

            await Task.WhenAll(loadUsersTask, loadCheckersTask);

            Users = new ObservableRangeCollection<UserListItemDto>(loadUsersTask.Result);
            Checkers = new ObservableRangeCollection<UserListItemDto>(loadCheckersTask.Result);
        }

        protected override void ClearDataInternal()
        {
            // Subscription cleanup: drop our CollectionChanged handlers before nulling Model.
            StopRunningTimer();
            // Handlers must come off the current collections before Model is cleared; afterwards
            // the references are gone and the old collections would keep calling into this VM.
            DetachCollection(Model?.PickUsers, OnPickUsersCollectionChanged);
            DetachCollection(Model?.CheckUsers, OnCheckUsersCollectionChanged);

            // Clearing the snapshot keeps a later order from showing this order's progress
            // figures.
            _progress = null;
            Model = null;
        }

        protected override async Task Save()
        {
            // There is nothing to write here, because pickers, checkers, QC and date are saved as
            // they change.
            if (Model == null || !Model.Id.HasValue)
                return;

            // Field edits and PickUsers / CheckUsers mutations save inline.
        }

        #region Commands

        private async Task OpenPickOrder()
        {
            var result = await _navigationExplorer.ShowPickOrderViewModel(Model.Id);
            // Other panels are told to reload only when the pick order view returns a
            // cache-refresh output.
            if (result.HasOutputValue && (result as IOutputParams<OpenPanelsCacheRefreshParam>) != null)
            {
                var param = ((IOutputParams<OpenPanelsCacheRefreshParam>)result).GetOutputResult<OpenPanelsCacheRefreshParam>();

                Messenger.Send(EventMessageTypes.TransactionReloaded, param);
            }
        }

        public void OpenShipOrder(NameDto model)
        {
            if (model == null || model.Id == null)
                return;
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, (long)model.Id).Forget();
        }

        private async Task SaveOrderNotes()
        {
            await _navigationExplorer.ShowOrderNotes(Model.Id, Model.Type, Model.InCustomerReferenceNumber, OrderNoteOperation.NoOperation);
        }

        private void AddNewUser(string name)
        {
            Wait(true);
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            // The dialog result is read without a null check, so closing the dialog without a user
            // depends on what GetOutputResult returns.
            var output = _navigationExplorer.ShowUserEditDialog();
            var user = output.GetOutputResult<UserModel>();

            var addedUser = new UserListItemDto
            {
                Id = user.Id,
                Name = user.Name,
                Email = user.Email
            };

            // The new user goes into the options pool and is assigned as a picker; the
            // PickUsers CollectionChanged handler saves the assignment.
            Users.Insert(0, addedUser);
            PickUsers.Add(addedUser);

            Wait(false);
        }

        private Task InitLocationTags() =>
            _locationTagsController.Load(LocationTags, (Model as BaseDto)?.Id, BusinessObjectType.PickOrder);

        #endregion

        #region Print Report

        /// <summary>
        /// Report commands that use this check stay disabled until the order lines have loaded.
        /// </summary>
        private bool CanCreateReports() => OrderItems != null;

        public SimpleAsyncDelegateCommand PrintGroupedLabelsCommand => GetAsyncCommand(() => PrintGroupedLabelsCommand, PrintGroupedLabels, CanCreateReports);

        public SimpleAsyncDelegateCommand PrintSoPoAddressLabelCommand => GetAsyncCommand(() => PrintSoPoAddressLabelCommand, PrintSoPoAddressLabel);

        public SimpleAsyncDelegateCommand PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport, CanCreateReports);

        public SimpleAsyncDelegateCommand QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport, CanCreateReports);

        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport, () => Model != null);

        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReport, CanCreateReports);

        public DelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReport, CanCreateReports);

        private async Task PrintGroupedLabels()
        {
            MessageBoxResult result = await _messageDialog.ShowYesNoDialog(ResourceMessages.m_PrintPallets, Prompts.m_AAANAME, Dictionary.m_Yes, Dictionary.m_No);
            var isPrintPallets = result == MessageBoxResult.Yes;
            // Each ship order is cast to AAANAMEModel; the Yes or No answer decides whether
            // pallets print.
            await _shipOrderLabelPrintHelper.PrintGroupedLabel(Model.ShipOrders.Select(x => (AAANAMEModel)x).ToList(), isPrintPallets);
        }

        private async Task PrintSoPoAddressLabel()
        {
            try
            {
                // The header template file is chosen per warehouse by its Id.
                var headerPath =
                    Path.Combine(Path.GetDirectoryName(Application.ResourceAssembly.Location), "Files", $"oh_{Model.Warehouse.Id}.txt");
                var fromFile = await LoadFilesService.LoadCommonFromFile(false, headerPath);
                // Any Chinese text in the warehouse or shipping fields sends printing down the
                // Asia label path with its own per-warehouse header file.
                bool containsChinese = StringHelpers.ContainsChinese(Model.Warehouse.Name) ||
                                       StringHelpers.ContainsChinese(Model.ShippingName) ||
                                       StringHelpers.ContainsChinese(Model.ShippingAddress) ||
                                       StringHelpers.ContainsChinese(Model.ShippingAddress2)||
                                       StringHelpers.ContainsChinese(Model.ShippingCity)||
                                       StringHelpers.ContainsChinese(Model.ShippingState);
                MessageBoxResult result = await _messageDialog.ShowConfirmation(LabelPrintingHelper.GetPrintDescription(containsChinese),
                    Prompts.m_AAANAME,
                    (int)MessageBoxButton.OKCancel,
                    Dictionary.m_Ok, Dictionary.m_Cancel);
                if (result == MessageBoxResult.OK)
                {
                    var message = new ZebraLabelPrintMessageBox(_sendNotificationManager);

                    if (containsChinese == true)
                    {
                        headerPath =
                            Path.Combine(Path.GetDirectoryName(Application.ResourceAssembly.Location), "Files",
                                $"oh_china_{Model.Warehouse.Id}.txt");
                        fromFile = await LoadFilesService.LoadCommonFromFile(false, headerPath);
                        var asiaPrintResult = LabelPrintingHelper.PrintAsiaLabel(new[] { "N", "a", "m", "e", " ", "C", "o", "l", "l", "a", "p", "s", "e" }, Model, fromFile);

                        // A null result shows no print message.
                        if (asiaPrintResult != null)
                        {
                            message = new ZebraLabelPrintMessageBox(_sendNotificationManager);
                            message.SendResultMessage = false;
                            message.ShowZebraLabelPrintingResults(asiaPrintResult);
                        }
                    }
                    else
                    {
                        LabelPrintContext context = new LabelPrintContext();
                        var printer = new Printer(_companySettingsProvider,context);
                        // Non-Chinese labels are sent as ZPL through a printer built on the
                        // company settings.
                        var isPrinted = await printer.PrintPickOrderZpl<PickOrderModel, PickOrderItemModel>(Model);
                        message.SendResultMessage = false;
                        message.ShowZebraLabelPrintingResults(isPrinted);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in this method, not only a file load, is reported as a file-load
                // error.
                _sendNotificationManager.Error($"{ResourceMessages.m_ErrorFileLoadFailed}!");
            }
        }

        private async Task PrintReport() => await PrintReportInternal(false);

        private async Task QuickPrintReport() => await PrintReportInternal(true);

        private async Task PrintReportInternal(bool quickPrint)
        {
            // Once the picker or checker has started, the marker report with QC status is used;
            // before that the plain order report is printed.
            var isStartedReport = (Model.PickerStartTime.HasValue || Model.CheckerStartTime.HasValue);

            if (isStartedReport)
            {
                await _pickOrderPrintService.PrintReport(
                    new MarkerBaseOrderReportParam<PickOrderModel, PickOrderItemModel, Marker, OrderQCStatusAttribute>()
                    {
                        Model = Model,
                        Items = Model.Items,
                        QuickPrint = quickPrint
                    }, false);
            }
            else
            {
                await _pickOrderPrintService.PrintReport(
                    new BaseOrderReportParam<PickOrderModel, PickOrderItemModel>()
                    {
                        Model = Model,
                        Items = Model.Items,
                        QuickPrint = quickPrint
                    }, false);
            }
        }

        private async Task EmailReport()
        {
            await _pickOrderPrintService.EmailReport(new BaseOrderReportParam<PickOrderModel, PickOrderItemModel>()
            {
                Model = Model,
                Items = Model.Items
            });
        }

        private async Task SaveReport() => await SaveReportInternal(false);

        private async Task QuickSaveReport() => await SaveReportInternal(true);

        private async Task SaveReportInternal(bool quickSave)
        {
            await _pickOrderPrintService.SaveReport(new BaseOrderReportParam<PickOrderModel, PickOrderItemModel>()
            {
                Model = Model,
                Items = Model?.Items,
                QuickSave = quickSave
            }, false);
        }

        #endregion

    }
}
