/*
 * Drives a user-task list screen that shows tasks in one of three display modes: groups (one child
 * view model per task type), a paged filtered grid, or a calendar. InitializeInternal loads users,
 * statuses, groups and task types. After that, LoadInternal and RefreshDataInternal send each
 * reload either to the base list pipeline (filter and scheduler modes) or to the per-group
 * refresh. ApplySearchParams turns the shared selection state (statuses, types, assigned users,
 * text fields, due-date range) into the Filter used by the base search, and MapSearchResultToItems
 * turns results into grid rows or calendar appointments, depending on the mode. Reload,
 * collection-reload and entity-modified messages trigger a full refresh until DestroyInternal
 * unregisters them.
 */
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Models.UserTask;
using OMS.Extensions;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.UserTask;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.UserTask.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.UserTask.List
{
    /// <summary>
    /// The overrides below plug into the base list class's initialize, load, refresh and search
    /// steps; Filter, ViewParams and Messenger come from that base class.
    /// </summary>
    public class UserTaskListViewModel : ListViewModel<UserTaskListItemModel, UserTaskFilter, UserTaskListItemViewModel>, IListViewModelWithStatuses, ISelectableBaseViewModel
    {
        /// <summary>
        /// Services received in the constructor; none of these fields is reassigned afterwards.
        /// </summary>
        private readonly UserTaskService _userTaskService;
        private readonly UserTaskAlertProvider _userTaskAlertProvider;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly UserTaskTypeService _userTaskTypeService;
        private readonly UserService _userService;
        private readonly SecurityManager _securityManager;

        /// <summary>
        /// Groups is the starting mode, so until ChangeDisplayModeCommand switches it, LoadInternal
        /// and RefreshDataInternal take the per-group path.
        /// </summary>
        private UserTasksDisplayMode _displayMode = UserTasksDisplayMode.Groups;
        private DateTime _schedulerDate;
        /// <summary>
        /// Month is the default view, so a scheduler search covers the whole month plus a six-day
        /// margin on each side (see ApplySearchParams).
        /// </summary>
        private ViewType _selectedSchedulerType = ViewType.Month;
        /// <summary>
        /// Holds the single calendar resource with Id 1; every appointment built in
        /// MapSearchResultToItems points at that Id.
        /// </summary>
        private List<AppointmentsBaseResource> _appointmentsResources;
        /// <summary>
        /// Written only in scheduler mode by MapSearchResultToItems; in other modes it keeps the
        /// last calendar result.
        /// </summary>
        private List<UserTaskAppointmentModel> _appointments;
        private ObservableRangeCollection<UserTaskGroupViewModel> _groups;

        /// <summary>
        /// Null until InitStatuses runs, which fills it with All and New before anything else adds
        /// to it.
        /// </summary>
        private List<UserTaskStatus> _selectedStatuses;
        private List<UserTaskEntityType> _selectedTypes;
        private string _globalSearch;
        private ObservableRangeCollection<StatusViewModel<UserTaskStatus>> _allStatuses;
        private ObservableRangeCollection<SelectableViewModel<AvailableTaskTypeModel>> _allTypes;
        /// <summary>
        /// Both group-type lists are rebuilt by InitTypes on every call; the selected list starts
        /// empty, and ChangeGroupsVisibility shows every group while it is empty.
        /// </summary>
        private List<AvailableTaskTypeModel> _availableGroupTypes;
        private List<AvailableTaskTypeModel> _selectedGroupTypes;
        private ObservableRangeCollection<UserDto> _users;

        /// <summary>
        /// Both flags are recomputed by CheckSelection; for them, no selection counts the same as
        /// everything selected.
        /// </summary>
        private bool _allStatusesSelected;
        private bool _allTypesSelected = true;
        private string _itemNumberFilter;
        private string _itemNameFilter;
        private string _itemDescriptionFilter;
        private Shared.Common.DateRange.DateRange _dueDateRange;
        private bool _viewAll;
        private ObservableRangeCollection<UserDto> _assignedUsers;

        #region Commands

        /// <summary>
        /// The command parameter must be a UserTasksDisplayMode; it is passed straight to
        /// ChangeDisplayMode.
        /// </summary>
        public DelegateCommand ChangeDisplayModeCommand
        {
            get
            {
                return GetCommand(() => ChangeDisplayModeCommand, (UserTasksDisplayMode displayMode) => ChangeDisplayMode(displayMode));
            }
        }

        public DelegateCommand OpenUserTaskEditCommand
        {
            get
            {
                // Takes the routed event args of a calendar interaction; the task id is read from
                // them in OpenUserTaskEdit.
                return GetCommand(() => OpenUserTaskEditCommand, (RoutedEventArgs args) => OpenUserTaskEdit(args));
            }
        }

        public DelegateCommand OpenUserTaskByIdCommand
        {
            get
            {
                // Takes a nullable task id; a null id opens nothing.
                return GetCommand(() => OpenUserTaskByIdCommand, (long? id) => OpenUserTaskById(id));
            }
        }

        public DelegateCommand OpenItemCommand
        {
            get
            {
                // Takes the row model of the clicked task item and opens the related entity
                // through OpenItem.
                return GetCommand(() => OpenItemCommand, (UserTaskListItemModel model) => OpenItem(model));
            }
        }

        #endregion

        /// <summary>
        /// The same UserTaskService instance goes to the base class for searching and is also kept
        /// here for the GetAvailableTypes counter queries.
        /// </summary>
        public UserTaskListViewModel(
            UserTaskService userTaskService,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Utils.Helpers.Messenger.Messenger messenger,
            UserTaskAlertProvider userTaskAlertProvider,
            NavigationExplorer navigationExplorer,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserTaskTypeService userTaskTypeService,
            UserService userService,
            SecurityManager securityManager) : base(viewParams, userTaskService, navigationManager, messenger)
        {
            _userTaskService = userTaskService;
            _userTaskAlertProvider = userTaskAlertProvider;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _userTaskTypeService = userTaskTypeService;
            _userService = userService;
            _securityManager = securityManager;
        }

        #region Properties

        public UserTasksDisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                // Setting the mode alone does not reload anything; ChangeDisplayMode pairs it with
                // RefreshData.
                _displayMode = value;
                RaisePropertyChanged(() => DisplayMode);
            }
        }

        public ViewType SelectedSchedulerType
        {
            get
            {
                return _selectedSchedulerType;
            }
            set
            {
                // Read by ApplySearchParams to pick the due-date window; changing it does not
                // start a search on its own.
                _selectedSchedulerType = value;
                RaisePropertyChanged(() => SelectedSchedulerType);
            }
        }
        public DateTime SchedulerDate
        {
            get
            {
                return _schedulerDate;
            }
            set
            {
                // Anchors the scheduler's due-date window; InitializeInternal sets it to today at
                // midnight.
                _schedulerDate = value;
                RaisePropertyChanged(() => SchedulerDate);
            }
        }
        public List<AppointmentsBaseResource> AppointmentsResources
        {
            get
            {
                return _appointmentsResources;
            }
            set
            {
                _appointmentsResources = value;
                RaisePropertyChanged(() => AppointmentsResources);
            }
        }
        /// <summary>
        /// Has no setter; MapSearchResultToItems assigns the backing field and raises the change
        /// notification itself.
        /// </summary>
        public List<UserTaskAppointmentModel> Appointments
        {
            get
            {
                return _appointments;
            }
        }

        public ObservableRangeCollection<UserTaskGroupViewModel> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }
        public ObservableRangeCollection<StatusViewModel<UserTaskStatus>> AllStatuses
        {
            get
            {
                return _allStatuses;
            }
            set
            {
                _allStatuses = value;
                RaisePropertyChanged(() => AllStatuses);
            }
        }
        public bool ViewAll
        {
            get
            {
                return _viewAll;
            }
            set { _viewAll = value; RaisePropertyChanged(() => ViewAll); }
        }
        public bool CanUnselectAllStatuses
        {
            get
            {
                // True as soon as one status is selected, and false while AllStatuses is still
                // null; it only updates in the view when CheckSelection raises it.
                return AllStatuses?.Any(x => x.Selected) ?? false;
            }
        }
        /// <summary>
        /// True when every status is selected or none is; in both cases ApplySearchParams sends an
        /// empty status list instead of SelectedStatuses.
        /// </summary>
        public bool AllStatusesSelected
        {
            get
            {
                return _allStatusesSelected;
            }
            set
            {
                _allStatusesSelected = value;
                RaisePropertyChanged(() => AllStatusesSelected);
            }
        }
        public List<UserTaskStatus> SelectedStatuses
        {
            get
            {
                return _selectedStatuses;
            }
            set
            {
                _selectedStatuses = value;
                RaisePropertyChanged(() => SelectedStatuses);
            }
        }

        /// <summary>
        /// Backed by _allTypes; InitTypes replaces the whole collection, while RefreshCounters
        /// updates it in place and appends to it.
        /// </summary>
        public ObservableRangeCollection<SelectableViewModel<AvailableTaskTypeModel>> AvailableTypes
        {
            get
            {
                return _allTypes;
            }
            set
            {
                _allTypes = value;
                RaisePropertyChanged(() => AvailableTypes);
            }
        }
        public List<AvailableTaskTypeModel> AvailableGroupTypes
        {
            get
            {
                return _availableGroupTypes;
            }
        }
        public List<AvailableTaskTypeModel> SelectedGroupTypes
        {
            get
            {
                return _selectedGroupTypes;
            }
        }
        public bool CanUnselectAllTypes
        {
            get
            {
                // True when at least one type is selected, false while AvailableTypes is null;
                // refreshed only through CheckSelection.
                return AvailableTypes?.Any(x => x.Selected) ?? false;
            }
        }
        public bool AllTypesSelected
        {
            get
            {
                return _allTypesSelected;
            }
            set
            {
                _allTypesSelected = value;
                RaisePropertyChanged(() => AllTypesSelected);
            }
        }
        public List<UserTaskEntityType> SelectedTypes
        {
            get
            {
                return _selectedTypes;
            }
        }

        public string GlobalSearch
        {
            get
            {
                return _globalSearch;
            }
            set { _globalSearch = value; RaisePropertyChanged(() => GlobalSearch); }
        }
        public string ItemNumberFilter
        {
            get
            {
                return _itemNumberFilter;
            }
            set { _itemNumberFilter = value; RaisePropertyChanged(() => ItemNumberFilter); }
        }
        public string ItemNameFilter
        {
            get
            {
                return _itemNameFilter;
            }
            set { _itemNameFilter = value; RaisePropertyChanged(() => ItemNameFilter); }
        }
        public string ItemDescriptionFilter
        {
            get
            {
                return _itemDescriptionFilter;
            }
            set { _itemDescriptionFilter = value; RaisePropertyChanged(() => ItemDescriptionFilter); }
        }
        public Shared.Common.DateRange.DateRange DueDateRange
        {
            get
            {
                return _dueDateRange;
            }
            set { _dueDateRange = value; RaisePropertyChanged(() => DueDateRange); }
        }
        public ObservableRangeCollection<UserDto> Users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }
        public ObservableRangeCollection<UserDto> AssignedUsers
        {
            get
            {
                return _assignedUsers;
            }
            set
            {
                _assignedUsers = value;
                RaisePropertyChanged(() => AssignedUsers);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Recomputes the aggregate flags after a checkbox changes. For example, with two of five
        /// statuses ticked, AllStatusesSelected becomes false and SelectedStatuses holds those two;
        /// with none ticked, AllStatusesSelected becomes true, so the next search is not limited by
        /// status. Both collections must already exist, or the All calls throw.
        /// </summary>
        public void CheckSelection()
        {
            AllStatusesSelected = AllStatuses.All(x => x.Selected) || AllStatuses.Count(x => x.Selected) == 0;

            SelectedStatuses = AllStatuses.Where(x => x.Selected).Select(x => x.Value)
                .ToList();

            RaisePropertyChanged(() => CanUnselectAllStatuses);

            // Types get the same all-or-none rule, but no selected-type list is built here;
            // ApplySearchParams reads the ticked types straight from AvailableTypes.
            AllTypesSelected = AvailableTypes.All(x => x.Selected) || AvailableTypes.Count(x => x.Selected) == 0;

            RaisePropertyChanged(() => CanUnselectAllTypes);
        }

        public void SelectionChanged()
        {
            CheckSelection();
        }

        /// <summary>
        /// Nothing is recalculated when an item changes; the method returns an already completed
        /// task.
        /// </summary>
        public Task ItemChanged()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Most entity types map one-to-one to a BusinessObjectType and are opened by TaskItemId.
        /// Purchase order requests instead open the purchase order list, and any other entity type
        /// opens nothing.
        /// </summary>
        public void OpenItem(UserTaskListItemModel model)
        {
            switch (model.EntityType)
            {
                case UserTaskEntityType.BusinessTransaction:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.BusinessTransaction, model.TaskItemId);
                    return;
                case UserTaskEntityType.BusinessTransactionInternal:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.BusinessTransactionInternal, model.TaskItemId);
                    return;
                case UserTaskEntityType.Product:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.Product, model.TaskItemId);
                    return;
                case UserTaskEntityType.RawMaterial:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.RawMaterial, model.TaskItemId);
                    return;
                case UserTaskEntityType.RecipeProduct:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.RecipeProduct, model.TaskItemId);
                    return;
                case UserTaskEntityType.RecipeRawMaterial:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.RecipeRawMaterial, model.TaskItemId);

                    return;
                case UserTaskEntityType.PurchaseOrderRequests:

                    // These three ViewParams keys are written before ShowPurchaseOrders is called.
                    // They choose the all-orders tab, the request bucket, and a request filter
                    // whose RequestNumber is the task item's name, not its id.
                    ViewParams["SelectedTab"] = PurchaseOrderListTab.AllPurchaseOrders;
                    ViewParams["SelectedBucket"] = PurchaseOrderBucket.Request;
                    ViewParams["InputFilterParams"] = new PurchaseOrderRequestFilter()
                    {
                        RequestNumber = model.TaskItemName,
                    };
                    _navigationExplorer.ShowPurchaseOrders();
                    return;
                case UserTaskEntityType.Recipe:
                    _transactionNavigationHelper.OpenTransaction(
                        Shared.Common.Enums.BusinessObjectType.Recipe, model.TaskItemId);
                    return;
                default:
                    return;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// In filter and scheduler modes the base pipeline loads the list. In groups mode the task
        /// types are fetched again, and each existing group gets the current statuses, search text,
        /// due range and assignees before refreshing. Groups are refreshed one after another and
        /// are not rebuilt here, unlike in RefreshDataInternal.
        /// </summary>
        protected override async Task LoadInternal(bool concat = false, bool isSearch = false,
            bool forceLoader = false)
        {
            if (DisplayMode == UserTasksDisplayMode.Filter ||
                DisplayMode == UserTasksDisplayMode.Scheduler)
            {
                await base.LoadInternal(concat, isSearch, forceLoader);
            }
            else
            {
                await InitTypes();

                // Groups is never null at this point after initialization, because
                // InitializeInternal sets it to an empty collection first and InitGroups replaces
                // it with a new collection, never with null.
                foreach (UserTaskGroupViewModel group in Groups)
                {
                    group.SetFilterParamsInternal(SelectedStatuses, GlobalSearch, DueDateRange, AssignedUsers);
                    await group.RefreshData();
                }
            }
        }

        /// <summary>
        /// A refresh in groups mode rebuilds every group from the task-type list through
        /// InitGroups, which destroys the previous group view models.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            if (DisplayMode == UserTasksDisplayMode.Filter ||
                DisplayMode == UserTasksDisplayMode.Scheduler)
            {
                await base.RefreshDataInternal(externalRefresh);
            }

            // This is a separate check rather than an else branch, but only groups mode gets past
            // it, so the two branches never both run.
            if (DisplayMode == UserTasksDisplayMode.Groups)
            {
                await InitTypes();
                await InitGroups();
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Created before anything else so that LoadInternal, ChangeGroupsVisibility and
            // DestroyInternal never meet a null Groups, even if a later step fails.
            Groups = new ObservableRangeCollection<UserTaskGroupViewModel>();

            // All three message types lead to the same full refresh; DestroyInternal removes these
            // registrations.
            Messenger.Register<bool>(Utils.Helpers.Messenger.EventMessageTypes.ReloadTask,
                RefreshEventData, this);
            Messenger.Register<bool>(Utils.Helpers.Messenger.EventMessageTypes.ReloadCollectionAndSetFocus,
                RefreshEventData, this);
            Messenger.Register<bool>(Utils.Helpers.Messenger.EventMessageTypes.EntityModified,
                RefreshEventData, this);

            // Every user is fetched in one request (Skip 0, Take int.MaxValue) to fill the
            // assignee picker.
            var users = await _userService.SearchDto(new UserFilter()
            {
                Skip = 0,
                Take = int.MaxValue
            });

            Users = new ObservableRangeCollection<UserDto>(users);
            // Only Name is set on this row at the top. A null-Id entry in AssignedUsers is what
            // ApplySearchParams turns into FilterByUnassignedUser, and InitTypes leaves it out of
            // AssignedUserIds.
            Users.Insert(0, new UserDto()
            {
                Name = "Unassigned",
            });

            var currentUserId = _securityManager.CurrentUser?.Id;
            // By default only the current user is assigned. With no current user, currentUserId is
            // null, and the comparison matches entries whose Id is null, such as the Unassigned
            // row.
            AssignedUsers = new ObservableRangeCollection<UserDto>(Users.Where(x => x.Id == currentUserId));

            // Statuses are built before base initialization, so SelectedStatuses already exists
            // when the input parameters below add to it.
            InitStatuses();
            await base.InitializeInternal();

            if (ViewParams.HasValue<UserTaskListInputModel>("InputParameter"))
            {
                UserTaskListInputModel inputParams = ViewParams.Get<UserTaskListInputModel>("InputParameter");

                // Written to the backing field, so no change notification is raised here. The
                // added status is appended to All and New without removing duplicates, so an input
                // status of New appears twice.
                _globalSearch = inputParams.Name;
                SelectedStatuses.Add(inputParams.Status);
            }

            // Groups are built once here regardless of the current mode, so switching to groups
            // later starts from a populated collection.
            await InitGroups();

            // The calendar starts on today's date with the time cut off, which is the anchor
            // ApplySearchParams uses for the week or month window.
            SchedulerDate = DateTime.Now.Date;
            AppointmentsResources = new List<AppointmentsBaseResource>()
            {
                new AppointmentsBaseResource()
                {
                    Id = 1,
                    Name = string.Empty,
                }
            };
            // Types are loaded last, after base initialization. InitTypes copies the assigned-user
            // ids into Filter only when Filter is not null.
            await InitTypes();

            RaisePropertyChanged();

            return true;
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, then overwritten here. Statuses and Types
            // start empty on every call, so values from an earlier search never carry over.
            base.ApplySearchParams();

            Filter.Statuses = new List<UserTaskStatus>();
            Filter.Types = new List<UserTaskEntityType>();
            Filter.ViewAll = ViewAll;

            if (!AllStatusesSelected)
            {
                Filter.Statuses = SelectedStatuses;
            }

            // Only filter and scheduler modes send type, text, due-date and assignee criteria;
            // groups mode sends only statuses and ViewAll on top of the base parameters.
            if (DisplayMode == UserTasksDisplayMode.Filter ||
                DisplayMode == UserTasksDisplayMode.Scheduler)
            {
                // Every ticked type must have an Id, because Id!.Value throws on a null id.
                Filter.TypeIds = AvailableTypes?.Where(x => x.Selected).Select(x => x.Value.Id!.Value).ToList();
                Filter.Number = ItemNumberFilter;
                Filter.Name = ItemNameFilter;
                Filter.Description = ItemDescriptionFilter;
                Filter.DueDateFrom = DueDateRange?.StartDate;
                Filter.DueDateTo = DueDateRange?.EndDate;
                // For example, AssignedUsers holding the user with Id 7 and the Unassigned row
                // gives AssignedUserIds [7] and FilterByUnassignedUser true; an empty
                // AssignedUsers gives an empty id list and false.
                Filter.AssignedUserIds = AssignedUsers?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
                Filter.FilterByUnassignedUser = AssignedUsers?.Any(x => x.Id == null) ?? false;
            }

            if (DisplayMode == UserTasksDisplayMode.Filter)
            {
                Filter.DueDateFrom = DueDateRange?.StartDate;
                Filter.DueDateTo = DueDateRange?.EndDate;
            }

            // Scheduler mode replaces any user-chosen due range with a window built around
            // SchedulerDate. Views other than WorkWeek and Month keep the DueDateRange values set
            // above.
            if (DisplayMode == UserTasksDisplayMode.Scheduler)
            {
                DateTime schedulerDate = SchedulerDate;

                if (SelectedSchedulerType == ViewType.WorkWeek)
                {
                    // The window runs from the start of the week (using Sunday as the first day)
                    // to one second before the same time seven days later, so it covers seven full
                    // days even in the work-week view.
                    DateTime weekStart = schedulerDate.StartOfWeek(DayOfWeek.Sunday);
                    DateTime weekEnd = weekStart.AddDays(7).AddSeconds(-1);

                    Filter.DueDateFrom = weekStart;
                    Filter.DueDateTo = weekEnd;
                }

                if (SelectedSchedulerType == ViewType.Month)
                {
                    // The window runs from the first of the month minus six days to the month's
                    // last second plus six days. For a 31-day month that is 6 + 31 + 6 = 43 days,
                    // which also takes in tasks on neighbouring days shown at the edges of the
                    // month grid.
                    DateTime monthStart = new DateTime(schedulerDate.Year, schedulerDate.Month, 1);
                    DateTime monthEnd = monthStart.AddMonths(1).AddSeconds(-1);

                    Filter.DueDateFrom = monthStart.AddDays(-6);
                    Filter.DueDateTo = monthEnd.AddDays(6);
                }

                // The calendar asks for every task in its window without paging; the other modes
                // take 50 rows at a time.
                Filter.Take = int.MaxValue;
            }
            else
            {
                Filter.Take = 50;
            }
        }

        protected override async Task ClearFilter()
        {
            // Resets go through the backing fields, each followed by its own notification, before
            // the single search at the end.
            _itemNameFilter = null;
            RaisePropertyChanged(() => ItemNameFilter);
            _itemNumberFilter = null;
            RaisePropertyChanged(() => ItemNumberFilter);
            _itemDescriptionFilter = null;
            RaisePropertyChanged(() => ItemDescriptionFilter);
            _dueDateRange = null;
            RaisePropertyChanged(() => DueDateRange);
            var currentUserId = _securityManager.CurrentUser?.Id;
            // Assignees go back to just the current user, the same default as in
            // InitializeInternal.
            _assignedUsers = new ObservableRangeCollection<UserDto>(Users.Where(x => x.Id == currentUserId));
            RaisePropertyChanged(() => AssignedUsers);
            _allStatusesSelected = false;
            RaisePropertyChanged(() => AllStatusesSelected);
            // After a clear only New is selected, whereas InitStatuses selects both All and New;
            // AllStatusesSelected is set false to match.
            _selectedStatuses = new List<UserTaskStatus>() {UserTaskStatus.New};
            RaisePropertyChanged(() => SelectedStatuses);

            // Each status checkbox is set to match, so only New remains ticked in the view.
            foreach (StatusViewModel<UserTaskStatus> status in _allStatuses)
            {
                if (status.Value == UserTaskStatus.New)
                {
                    status.SetSelection(true);
                }
                else
                {
                    status.SetSelection(false);
                }
            }

            // All type checkboxes are cleared; by the all-or-none rule that still counts as all
            // types selected.
            _allTypesSelected = true;
            RaisePropertyChanged(() => AllTypesSelected);
            _selectedTypes = new List<UserTaskEntityType>();
            RaisePropertyChanged(() => SelectedTypes);

            foreach (SelectableViewModel<AvailableTaskTypeModel> type in _allTypes)
            {
                type.SetSelectionInternal(false);
            }

            // The cleared criteria take effect only through this search, which runs
            // ApplySearchParams again.
            await Search(true);
        }

        /// <summary>
        /// Groups are destroyed before the messenger registration is removed and the base teardown
        /// runs. Without the Unregister call, ReloadTask messages would keep refreshing this
        /// instance after it is destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            // Groups can still be null if the view model is destroyed before InitializeInternal
            // has run.
            if (Groups != null)
            {
                foreach (UserTaskGroupViewModel userTaskGroupViewModel in Groups)
                {
                    userTaskGroupViewModel.Destroy();
                }
            }

            Messenger.Unregister(this);

            base.DestroyInternal();
        }

        protected override Task ActionAfterLoad(bool concat)
        {
            // Each time this step runs, the alert provider is told that user tasks were viewed;
            // the concat flag is not used.
            _userTaskAlertProvider.UserTasksViewed();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Merges fresh per-type counts into the existing type list instead of replacing it, so
        /// existing selections stay. For example, existing A(3) and B(1) with a server answer of
        /// A(5) and C(2) end up as A 5, B 0, and a new entry C 2. Types missing from the answer are
        /// kept with a zero count, not removed.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            IList<AvailableTaskTypeModel> availableTypes = await _userTaskService.GetAvailableTypes(Filter);

            if (AvailableTypes == null)
            {
                AvailableTypes = new ObservableRangeCollection<SelectableViewModel<AvailableTaskTypeModel>>();
            }

            foreach (SelectableViewModel<AvailableTaskTypeModel> availableType in AvailableTypes)
            {
                AvailableTaskTypeModel type = availableTypes.FirstOrDefault(x => x.Id == availableType.Value.Id);
                availableType.Counter = type?.Count ?? 0;
            }

            List<SelectableViewModel<AvailableTaskTypeModel>> newTypes = new List<SelectableViewModel<AvailableTaskTypeModel>>();

            foreach (AvailableTaskTypeModel availableTaskTypeModel in availableTypes)
            {
                // A type counts as new only when no existing entry has the same Id.
                if (AvailableTypes.FirstOrDefault(x => x.Value.Id == availableTaskTypeModel.Id) == null)
                {
                    // New entries are parented to this view model and seeded with their count,
                    // like the ones InitTypes builds.
                    SelectableViewModel<AvailableTaskTypeModel> type =
                        DependencyLocatorBase.Resolve<SelectableViewModel<AvailableTaskTypeModel>>();

                    type.ParentViewModel = this;
                    type.Value = availableTaskTypeModel;
                    type.Counter = availableTaskTypeModel.Count;
                    newTypes.Add(type);
                }
            }

            // All new types are appended in one AddRange call.
            if (newTypes.Count > 0)
            {
                AvailableTypes.AddRange(newTypes);
            }

        }

        protected override void ShowEditDialog()
        {
            // Opens the edit screen without writing ViewParams["Id"], unlike OpenUserTaskById and
            // OpenUserTaskEdit.
            _navigationExplorer.ShowUserTaskEdit();
        }

        #endregion

        #region Privates

        /// <summary>
        /// Builds one status view model for each UserTaskStatus value, including All. All and New
        /// are pre-selected, and _selectedStatuses is set to the same two values so the list and
        /// the checkboxes agree.
        /// </summary>
        private void InitStatuses()
        {
            AllStatuses = new ObservableRangeCollection<StatusViewModel<UserTaskStatus>>();

            foreach (UserTaskStatus status in Enum.GetValues(typeof(UserTaskStatus)).Cast<UserTaskStatus>().ToList())
            {
                StatusViewModel<UserTaskStatus> newStatus = new StatusViewModel<UserTaskStatus>
                {
                    ParentViewModel = this,
                    IsNotNeedRefresh = true,
                    Value = status
                };

                newStatus.SetSelection(EnumEx.IsIn(status, UserTaskStatus.All, UserTaskStatus.New));

                AllStatuses.Add(newStatus);
            }

            _selectedStatuses = new List<UserTaskStatus>() {UserTaskStatus.All, UserTaskStatus.New};
            RaisePropertyChanged(() => SelectedStatuses);
        }

        /// <summary>
        /// Rebuilds the type lists from scratch from one GetAvailableTypes call, so earlier
        /// selection objects are discarded. AssignedUserIds is set on Filter first so the counts
        /// reflect the chosen assignees; the Unassigned row is left out because its Id has no
        /// value.
        /// </summary>
        private async Task InitTypes()
        {
            _selectedGroupTypes = new List<AvailableTaskTypeModel>();
            RaisePropertyChanged(() => SelectedGroupTypes);
            AvailableTypes = new ObservableRangeCollection<SelectableViewModel<AvailableTaskTypeModel>>();
            _availableGroupTypes = new List<AvailableTaskTypeModel>();

            if (Filter != null)
            {
                Filter.AssignedUserIds = AssignedUsers?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            }

            IList<AvailableTaskTypeModel> types = await _userTaskService.GetAvailableTypes(Filter);

            _availableGroupTypes.AddRange(types);
            RaisePropertyChanged(() => AvailableGroupTypes);

            // Each available type gets a new selectable entry whose counter is the type's Count
            // from the server.
            foreach (AvailableTaskTypeModel type in types)
            {
                AvailableTypes.Add(
                    new SelectableViewModel<AvailableTaskTypeModel>()
                    {
                        ParentViewModel = this,
                        Value = type,
                        Counter = type.Count,
                        IsNotNeedRefresh = false,
                    });
            }
        }

        /// <summary>
        /// Builds one group per task type returned by GetAll, skipping the Internal and General
        /// entity types. Each group is initialized, given the current filter values and refreshed
        /// in turn, so there is one awaited round trip per type.
        /// </summary>
        private async Task InitGroups()
        {
            IList<UserTaskTypeDto> taskTypes = await _userTaskTypeService.GetAll();

            List<UserTaskGroupViewModel> groups = new List<UserTaskGroupViewModel>();

            foreach (UserTaskTypeDto taskType in taskTypes)
            {
                if (taskType.EntityType == UserTaskEntityType.Internal ||
                    taskType.EntityType == UserTaskEntityType.General)
                {
                    continue;
                }

                UserTaskGroupViewModel groupVm = DependencyLocatorBase.DependencyContainer.Resolve<UserTaskGroupViewModel>();

                groupVm.Type = taskType.EntityType;
                groupVm.Name = taskType.Name;
                groupVm.TypeId = taskType.Id;
                groupVm.ParentViewModel = this;

                await groupVm.Initialize();
                groupVm.SetFilterParamsInternal(SelectedStatuses, GlobalSearch, DueDateRange, AssignedUsers);
                await groupVm.RefreshData();

                groups.Add(groupVm);
            }

            // The new collection is published before the old groups are destroyed, so Groups never
            // points at destroyed instances.
            ObservableRangeCollection<UserTaskGroupViewModel> previousGroups = Groups;

            Groups = new ObservableRangeCollection<UserTaskGroupViewModel>(groups);

            if (previousGroups != null)
            {
                foreach (UserTaskGroupViewModel previousGroup in previousGroups)
                {
                    previousGroup.Destroy();
                }
            }
        }

        /// <summary>
        /// Loads the list again for the chosen mode: the groups, the filtered list or the calendar.
        /// </summary>
        private void ChangeDisplayMode(UserTasksDisplayMode displayMode)
        {
            DisplayMode = displayMode;
            // The reload is started without being awaited, so the command returns before the data
            // arrives.
            RefreshData().Forget();
        }

        /// <summary>
        /// The message payload is ignored; every registered message type causes the same full
        /// refresh.
        /// </summary>
        private async Task RefreshEventData(bool flag)
        {
            await RefreshData();
        }

        private UserTaskListItemViewModel MapItemModel(UserTaskListItemModel model)
        {
            // Each row gets its own view model resolved from the container and parented to this
            // list.
            UserTaskListItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UserTaskListItemViewModel>();

            viewModel.Initialize().Forget();

            viewModel.Model = model;
            viewModel.ParentViewModel = this;

            return viewModel;
        }

        /// <summary>
        /// Schedule mode builds the calendar's appointments from scratch, one all-day entry per task
        /// on its due date, on the one resource (Id 1) set at initialization, and returns no grid
        /// items; the other modes map the rows.
        /// </summary>
        protected override IEnumerable<UserTaskListItemViewModel> MapSearchResultToItems(IEnumerable<UserTaskListItemModel> items)
        {
            if (DisplayMode != UserTasksDisplayMode.Scheduler)
            {
                // Select is lazy, so MapItemModel creates new row view models every time the
                // returned sequence is enumerated.
                return items.Select(MapItemModel);
            }

            // Tasks without a due date are left out of the calendar. For example, ten results with
            // three undated tasks give seven appointments, each starting and ending on its due
            // date and sorted by that date.
            _appointments = items.Where(x => x.DueDate != null).Select(x => new UserTaskAppointmentModel
            {
                Id = x.Id,
                AllDay = true,
                ResourceId = 1,
                StartTime = x.DueDate!.Value,
                EndTime = x.DueDate!.Value,
                TaskModel = x,
                TaskId = x.Id,
                TaskName = x.Name,
                TaskDescription = x.Description,
                IsOverdue = x.IsOverdue
            }).OrderBy(x => x.StartTime).ToList();
            RaisePropertyChanged(() => Appointments);

            // Scheduler mode returns an empty list, so the grid holds no rows while the calendar
            // shows Appointments.
            return new List<UserTaskListItemViewModel>();
        }

        private void OpenUserTaskEdit(RoutedEventArgs args)
        {
            // When no appointment id can be read from the event args, nothing opens.
            long? id = args.GetAppointmentId();

            if (id == null)
            {
                return;
            }

            // The edit screen gets the task id through the shared "Id" key, written before
            // navigation.
            ViewParams["Id"] = id;
            _navigationExplorer.ShowUserTaskEdit();
        }

        private void OpenUserTaskById(long? id)
        {
            if (id == null)
            {
                return;
            }

            // Same hand-off as OpenUserTaskEdit, but the id comes directly from the command
            // parameter.
            ViewParams["Id"] = id;
            _navigationExplorer.ShowUserTaskEdit();
        }

        /// <summary>
        /// With no selected group types, every group is shown. Otherwise a group is hidden unless
        /// its TypeId matches the Id of a selected type; for example, with selected ids 2 and 5, a
        /// group with TypeId 3 is hidden and one with TypeId 5 is shown.
        /// </summary>
        private void ChangeGroupsVisibility()
        {
            if (Groups == null ||
                Groups.Count == 0)
            {
                return;
            }

            if (SelectedGroupTypes == null ||
                SelectedGroupTypes.Count == 0)
            {
                foreach (UserTaskGroupViewModel group in Groups)
                {
                    group.IsHidden = false;
                }

                return;
            }

            foreach (UserTaskGroupViewModel group in Groups)
            {
                group.IsHidden = SelectedGroupTypes.All(x => x.Id != group.TypeId);
            }
        }

        #endregion
    }
}
