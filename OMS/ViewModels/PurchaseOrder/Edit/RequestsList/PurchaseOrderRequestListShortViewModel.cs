/*
 * Drives a list of purchase order requests, shown while IsVisible is true, from which the user
 * picks requests to pull into the parent purchase order. ApplySearchParams copies the filter state
 * (item name, user, vendor, order date range and the parent's warehouse and drop-ship data) into
 * Filter. LoadInternal then runs the search and, when opened from an order line, drops requests
 * whose details are fully used by that line, before refreshing the rows and the select-all state.
 * Apply passes the chosen rows to the parent with a merge decision. Both Apply and Skip hide the
 * list and complete the parent's pre-save task. ParentViewModel must be set before a search,
 * because the filter reads the parent's drop-ship flag.
 */
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.Core.Providers;
using OMS.ViewModels.Core.Base;
using OMS.View.Core.UserControls.Base;
using OMS.Remote.Services.Orders.PurchaseOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Vendor;
using PurchaseOrderViewModel = OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderViewModel;

namespace OMS.ViewModels.PurchaseOrder.Edit.RequestsList
{
    using Dictionary = OMS.Resources.Dictionary;
    public class PurchaseOrderRequestListShortViewModel : ListViewModel<PurchaseOrderRequestListItemShortModel,
        PurchaseOrderRequestQuickSearchFilter, PurchaseOrderRequestListItemShortViewModel>
    {
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly VendorService _vendorService;
        /// <summary>
        /// This is filled only from the parent's selected order line when FromItem is set, and both
        /// clear methods reset it. It becomes the search query.
        /// </summary>
        private string _itemName;
        private bool _isVisible;
        private bool _fromItem;
        /// <summary>
        /// CheckSelectAll recomputes this after each load, and both clear methods reset it to
        /// false. The public property has no setter.
        /// </summary>
        private bool _selectAll;
        private ObservableRangeCollection<UserModel> _users;
        private UserModel _selectedUser;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        /// <summary>
        /// The default range has no start and ends at the close of today. ClearFilter sets it to
        /// null, which leaves both date bounds of the filter empty.
        /// </summary>
        private DateRange _poDateRange;
        private bool _canSkip;
        private readonly MessageDialog _messageDialog;
        private WeakReferenceEx<PurchaseOrderViewModel> _parentViewModel;

        public PurchaseOrderRequestListShortViewModel(ViewParams viewParams,
            PurchaseOrderRequestService service,
            NavigationManager navigationManager, Messenger messenger,
            MessageDialog messageDialog,
            SecurityManager securityManager,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            VendorService vendorService) : base(viewParams, service, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _securityManager = securityManager;
            _userService = userService;
            // This starts as an empty list, so the filter gets an empty exclusion list until a
            // caller assigns one.
            ExceptPoRequestIds = [];
            _companySettingsProvider = companySettingsProvider;
            _vendorService = vendorService;
        }

        /// <summary>
        /// Apply is enabled only while at least one row is selected. CheckSelectAll triggers the
        /// re-check of this condition.
        /// </summary>
        public DelegateCommand ApplyCommand =>
            GetCommand(() => ApplyCommand, Apply, CanApply);

        public DelegateCommand SkipCommand =>
            GetCommand(() => SkipCommand, Skip);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
            GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public bool SelectAll => _selectAll;

        public bool FromItem
        {
            get => _fromItem;
            set
            {
                _fromItem = value;
                // Turning FromItem on copies the name of the item on the parent's selected order
                // line into ItemName, which becomes the search query. Turning it off leaves the
                // last name in place.
                if (_fromItem && ParentViewModel.SelectedOrderItem != null)
                {
                    _itemName = ParentViewModel.SelectedOrderItem?.SelectedItem?.Name;
                    RaisePropertyChanged(() => ItemName);
                }
            }
        }

        public IList<long> ExceptPoRequestIds { get; set; }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public PurchaseOrderViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PurchaseOrderViewModel>(value);
        }

        public string ItemName => _itemName;

        public ObservableRangeCollection<UserModel> Users
        {
            get => _users;
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }

        public UserModel SelectedUser
        {
            get => _selectedUser;
            set
            {
                _selectedUser = value;
                RaisePropertyChanged(() => SelectedUser);
            }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

        public DateRange PoDateRange => _poDateRange;

        public bool CanSkip { get => _canSkip; set { _canSkip = value; RaisePropertyChanged(() => CanSkip); } }

        public override string NoItemsMessage => Dictionary.l_purchaseOrderRequestsNotFound;

        /// <summary>
        /// Initialization does not load rows by itself, so a search has to be started separately.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        /// <summary>
        /// This is set only for users whose roles include the just-creator role and stays null for
        /// everyone else. ClearFilterExternal restores SelectedUser to this value.
        /// </summary>
        public UserModel DefaultUser { get; set; }

        /// <summary>
        /// How many requests the last search found, before the per-line filter.
        /// </summary>
        public int TotalCount
        {
            get => _totalCount;
            private set => SetProperty(() => TotalCount, ref _totalCount, value);
        }

        private int _totalCount;

        /// <summary>
        /// The search has finished, so its busy indicator goes away.
        /// </summary>
        private void UpdateVisibilityOfProgressBar() => Wait(false);

        /// <summary>
        /// The empty-list message shows when the search left no rows.
        /// </summary>
        private void UpdateVisibilityOfNoItemsFound() => NoItems = Items.Count == 0;

        /// <summary>
        /// Unlike ClearFilter, this resets without running a search. It restores the default user
        /// instead of clearing the user, and it resets the date range to end at the close of today
        /// instead of nulling it.
        /// </summary>
        public void ClearFilterExternal()
        {
            _itemName = null;
            RaisePropertyChanged(nameof(ItemName));

            _selectedUser = DefaultUser;
            RaisePropertyChanged(nameof(SelectedUser));

            _selectedVendor = null;
            RaisePropertyChanged(nameof(SelectedVendor));

            // Today's midnight plus one day minus one second gives 23:59:59 today, so orders dated
            // at any time today fall inside the range.
            _poDateRange = new DateRange(null, DateTime.Today.AddDays(1).AddSeconds(-1));
            RaisePropertyChanged(nameof(PoDateRange));

            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
        }

        public void SetSelectedVendorInternal(VendorListDto value)
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }


        protected override async Task<bool> InitializeInternal()
        {
            // This is set ahead of base.InitializeInternal, so the default end-of-today bound
            // exists before base initialization runs.
            _poDateRange = new DateRange(null, DateTime.Today.AddDays(1).AddSeconds(-1));
            RaisePropertyChanged(() => PoDateRange);
            
            var result = await base.InitializeInternal();
            CanLoad = true;
            // A fresh filter object is created after the base call, replacing whatever Filter held
            // before.
            Filter = new PurchaseOrderRequestQuickSearchFilter();            
            // A user limited to their own requests gets themselves as the default and selected
            // user, which narrows the search to their own id. Comparing with == true treats a null
            // role list as having no roles.
            if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.PurchaseOrderRequestJustCreater) == true)
            {
                var userId = _securityManager.CurrentUser.Id.Value;
                var user = await _userService.Get(userId);
                DefaultUser = user;
                SelectedUser = DefaultUser;
            }

            InitFilterParams();
            
           
            return result;
        }

        protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
        {
            var result = await Service.Search(Filter);
            TotalCount = result.Count;
            // When opened from an order line, requests whose detail items are already fully used
            // by that line are dropped. For example, if 5 requests are found and 2 are fully used,
            // 3 rows remain while TotalCount stays 5.
            if(FromItem && ParentViewModel.SelectedOrderItem != null)
                result = result.Where((PurchaseOrderRequestListItemShortModel x) => !x.IsFullyUsedPurchaseOrderRequestDetailItem(ParentViewModel.SelectedOrderItem.Id)).ToList();
            // With concat the new rows are appended to the current ones; otherwise the current
            // rows are replaced.
            if (concat)
            {
                var listItemModels = MapSearchResultToItems(result);
                Items.AddRange(listItemModels);
            }
            else
            {
                // An empty result just clears the list; the progress bar, no-items state and
                // select-all check after it are still updated.
                if (result.Count == 0)
                {
                    Items.Clear();
                }
                else
                {
                    var listItemModels = MapSearchResultToItems(result);
                    Items.ReplaceRange(listItemModels);
                }
            }

            UpdateVisibilityOfProgressBar();
            UpdateVisibilityOfNoItemsFound();
            // This runs the override below, which recomputes the select-all state and command
            // availability.
            ActionAfterLoad(concat);
        }

        protected override IEnumerable<PurchaseOrderRequestListItemShortViewModel> MapSearchResultToItems(
            IEnumerable<PurchaseOrderRequestListItemShortModel> items)
        { 
            // Each row gets this list as its owner, together with the value FromItem has at the
            // time of mapping.
            return items.Select(item => new  PurchaseOrderRequestListItemShortViewModel(item, this, FromItem)).ToList();
        }

        /// <summary>
        /// Copies the on-screen filter values into Filter after the base class has applied its own
        /// parameters.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Query = ItemName;
            Filter.ExceptPoRequestIds = ExceptPoRequestIds;

            Filter.IsDropShip = ParentViewModel.IsDropShip;
            if (ParentViewModel != null)
            {
                // The warehouse id defaults to 0 when the parent has no warehouse selected. The
                // parent order's id is sent only for drop-ship orders.
                Filter.WarehouseId = ParentViewModel.SelectedWarehouse?.Id ?? 0;
                if (Filter.IsDropShip)
                {
                    Filter.DropShipPurchaseOrderId = ParentViewModel.Model.Id;
                }
            }

            Filter.UserId = SelectedUser?.Id;
            Filter.VendorId = SelectedVendor?.Id;

            // A null range leaves both date bounds unset.
            Filter.PODateFrom = PoDateRange?.StartDate;
            Filter.PODateTo = PoDateRange?.EndDate;
        }

        /// <summary>
        /// Clears the filters and immediately runs a fresh search. The selected user is cleared
        /// only for users allowed to see every user's requests, so a restricted user keeps their
        /// own user filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _itemName = null;
            RaisePropertyChanged(nameof(ItemName));

            if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.PurchaseOrderRequestAllUsers) == true)
            {
                _selectedUser = null;
                RaisePropertyChanged(nameof(SelectedUser));
            }

            _selectedVendor = null;
            RaisePropertyChanged(nameof(SelectedVendor));

            _poDateRange = null;
            RaisePropertyChanged(nameof(PoDateRange));

            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            await Search(true);
        }

        /// <summary>
        /// Cancelling only hides the list. Unlike Skip, it does not complete the parent's pre-save
        /// task.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            IsVisible = false;
        }

        private async void Apply()
        {
            // Collects the selected row view models themselves, which are passed whole to the
            // parent.
            var selectedRequestIds = Items.Where(c => c.Selected).Select(c => c).ToArray();

            // The list is hidden before any merge question is asked.
            _isVisible = false;
            RaisePropertyChanged(() => IsVisible);

            var isMerge = true;

            // For an order that is no longer New, the user is asked whether to merge requests into
            // one line. For a New order, the company setting decides without asking.
            if (ParentViewModel.PurchaseOrderStatus != PurchaseOrderStatus.New)
            {
                isMerge = _messageDialog.Show(
                              Dictionary.m_mergeRequestInOneLine, MessageType.Question, MessageBoxButton.YesNo
                              ) ==
                          MessageBoxResult.Yes;
            }
            else
            {
                var allowMergeRequestsSettings =
                    await _companySettingsProvider.Get();

                isMerge = allowMergeRequestsSettings.MergePurchaseOrderRequestsToPurchaseOrder;
            }

            await ParentViewModel.ApplyFromRequests(selectedRequestIds, isMerge);
            // Completes the parent's pending pre-save wait with true, if one exists.
            ParentViewModel.PreSaveActionTaskCompletion?.SetResult(true);

            // Reloads the list after the parent has applied the chosen rows.
            await RefreshData();
        }

        /// <summary>
        /// Hides the list and lets the parent's pre-save wait continue with true, without applying
        /// anything.
        /// </summary>
        private void Skip()
        {
            _isVisible = false;
            RaisePropertyChanged(() => IsVisible);
            ParentViewModel.PreSaveActionTaskCompletion?.SetResult(true);
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);
            CheckSelectAll();
        }

        /// <summary>
        /// An empty list gives false; otherwise the result is true when any row is selected.
        /// </summary>
        private bool CanApply()
        {
            if (Items.Count > 0)
                return Items.Any(c => c.Selected);

            return false;
        }

        public void CheckSelectAll()
        {
            // All() returns true on an empty list, so select-all reads as checked when there are
            // no rows.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var nameFilter = filter.GetNameFilter();

            var searchResult = await _userService.Search(new UserFilter
            {
                Name = nameFilter.Name,
                Skip = nameFilter.Skip,
                Take = nameFilter.Take
            });

            // A Skip of 0 starts a new user list, and any other value appends a further page. The
            // method returns true when the fetched page was not empty.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(searchResult);
            }
            else
            {
                Users.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Uses the same paging scheme as the user search, but converts the name filter into a
            // vendor filter first.
            var names = await _vendorService.SearchVendors(
                OMS.Models.Shared.Filter.Vendor.VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(names);
            }
            else
            {
                Vendors.AddRange(names);
            }

            return names.Any();
        }
    }
}
