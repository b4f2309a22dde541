/*
 * Lists container load order item rows in pages of 100. Each search builds its filter from the
 * vendor, item, bill, reference, container and status fields, plus ExternalItemTypes and
 * ExcludeNotLandedCostItems, which are set from outside. Every result model is wrapped in an item
 * view model resolved from the container and linked back to this list. Edit opens the owning load
 * order and New opens a blank one, both through the navigation helper. After each load, SelectAll
 * is recomputed for fresh result sets and the parent view model re-checks its commands. A paged
 * vendor lookup feeds the vendor picker.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Filter.ContainerLoadOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ContainerLoadTracking.List
{
    public class ContainerLoadOrderOrderItemListViewModel : ListViewModel<ContainerLoadOrderItemListItemModel,
        ContainerLoadOrderItemFilter, ContainerLoadOrderItemListItemViewModel>
    {
        /// <summary>
        /// Held weakly, so the getter returns null once the parent is gone or when it was never
        /// set.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;

        /// <summary>
        /// SelectAll has no setter. Only ClearFilter and ActionAfterLoad change this field, and
        /// each raises the SelectAll notice itself.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Page size passed to the base list for each load.
        /// </summary>
        protected override long Take => 100;

        private VendorListDto _selectedVendor;

        private string _billNumber;
        private string _referenceNumber;
        /// <summary>
        /// Copied into the filter only when the list is non-empty. ClearFilter does not reset it.
        /// </summary>
        public IList<ItemType> ExternalItemTypes { get; set; }
        /// <summary>
        /// Copied into the filter on every search. ClearFilter leaves it unchanged.
        /// </summary>
        public bool ExcludeNotLandedCostItems { get; set; }

        private ObservableRangeCollection<VendorListDto> _vendors;
        private ContainerLoadOrderStatus? _status;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly VendorService _vendorService;
        private string _containerNumber;

        public ContainerLoadOrderOrderItemListViewModel(
            ViewParams viewParams,
            ContainerLoadOrderService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SearchItemViewModel searchItemViewModel,
            VendorService vendorService,
            ITransactionNavigationHelper transactionNavigationHelper) : base(
            viewParams, service, navigationManager, messenger)
        {
            SearchItemViewModel = searchItemViewModel;
            _vendorService = vendorService;
            // The item search view model points back to this list. DestroyInternal clears that
            // link before teardown.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(
            () => SearchVendorsByNameCommand, SearchVendorsByName);

        public bool SelectAll => _selectAll;

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                _selectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);
            }
        }

        public SearchItemViewModel SearchItemViewModel { get; }

        public SellingItemModel SelectedItem { get; set; }

        public string BillNumber
        {
            get => _billNumber;
            set
            {
                _billNumber = value;
                RaisePropertyChanged(() => BillNumber);
            }
        }

        public ContainerLoadOrderStatus? Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public string ReferenceNumber
        {
            get => _referenceNumber;
            set
            {
                _referenceNumber = value;
                RaisePropertyChanged(() => ReferenceNumber);
            }
        }

        public string ContainerNumber
        {
            get => _containerNumber;
            set
            {
                _containerNumber = value;
                RaisePropertyChanged(() => ContainerNumber);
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

        protected override IEnumerable<ContainerLoadOrderItemListItemViewModel>
            MapSearchResultToItems(IEnumerable<ContainerLoadOrderItemListItemModel> items)
        {
            // Select is lazy, so every enumeration of the result resolves new view models.
            // Initialize is started without being awaited, and ParentViewModel and Model are
            // assigned while it may still be running.
            return items.Select(x =>
            {
                var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<ContainerLoadOrderItemListItemViewModel>();
                itemVm.Initialize().Forget();
                itemVm.ParentViewModel = this;
                itemVm.Model = x;
                return itemVm;
            });
        }

        protected override void EditModel()
        {
            // The id is null when no row is selected, and it is passed to the helper as null.
            var transactionType = BusinessObjectType.ContainerLoadOrder;
            // Edit opens the load order that owns the selected row, not the row's own id.
            _transactionNavigationHelper.OpenTransaction(transactionType, SelectedModel?.ContainerLoadOrderId);
        }

        protected override Task NewModel()
        {
            var transactionType = BusinessObjectType.ContainerLoadOrder;
            // A null id asks the helper to open a new load order.
            _transactionNavigationHelper.OpenTransaction(transactionType, null);
            return Task.CompletedTask;
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, so the assignments below overwrite any
            // matching filter fields.
            base.ApplySearchParams();
            Filter.VendorId = SelectedVendor?.Id;
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.BillNumber = BillNumber;
            Filter.ReferenceNumber = ReferenceNumber;
            Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;
            // A new list is created for every search, so it holds at most one status. When Status
            // is unset, the list is left empty.
            Filter.Statuses = new List<ContainerLoadOrderStatus>();
            Filter.ContainerNumber = ContainerNumber;
            if (Status.HasValue)
                Filter.Statuses.Add(Status.Value);
            // When ExternalItemTypes is null or empty, Filter.ItemTypes keeps whatever value it
            // already had.
            if (ExternalItemTypes != null && ExternalItemTypes.Count > 0)
                Filter.ItemTypes = ExternalItemTypes;
        }

        protected override async Task ClearFilter()
        {
            // Resets the user-entered criteria and SelectAll, then runs a new search.
            // ExternalItemTypes and ExcludeNotLandedCostItems stay as they are.
            SearchItemViewModel.Clear();
            SelectedVendor = null;
            BillNumber = null;
            ReferenceNumber = null;
            Status = null;
            ContainerNumber = null;

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await Search(true);
        }

        protected override void DestroyInternal()
        {
            // Breaks the item search view model's link back to this list before the base teardown
            // runs.
            SearchItemViewModel.ParentViewModel = null;
            base.DestroyInternal();
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);
            // SelectAll is recomputed only when the load replaces the rows. Appending a further
            // page leaves it unchanged.
            if (!concat)
            {
                // All returns true for an empty list, so the count check keeps SelectAll false
                // when there are no rows. Three rows all selected give true; zero rows give false.
                _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
                RaisePropertyChanged(() => SelectAll);
            }

            // Runs after every load, whether it replaced or appended rows, so the parent's
            // commands track the current rows.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Looks up active vendors by the name filter taken from the picker's search filter.
            var res = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(
                filter.GetNameFilter(), ActiveState.Active, null));
            // A Skip of 0 means a first page, which replaces the collection. Later pages are
            // appended to the existing one.
            if (filter.Skip == 0)
                Vendors = new ObservableRangeCollection<VendorListDto>(res);
            else
                Vendors.AddRange(res);
            // Reports whether this page returned any vendor.
            return res.Any();
        }
    }
}
