/*
 * Lists sale orders in pages of 100 through the landed-cost service and filters them by number,
 * date range, item, customer, warehouse, brands, categories and ViewAll. Before each search,
 * ApplySearchParams copies the bound filter properties into Filter. Initialization reads company
 * settings to decide whether brand and category lists are loaded and whether customer lookups
 * return display names. The warehouse and customer lookup commands page results into their
 * collections. A LandedCostInvoiceAdded message triggers a new search. Each completed load
 * recomputes SelectAll on a fresh page and asks the parent to re-evaluate its commands.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder
{
    public class LandedCostAddSaleOrderListViewModel : ListViewModel<OMS.Models.Shared.SaleOrder.LandedCost.LandedCostSaleOrderListItemDto, LandedCostSaleOrderFilter, LandedCostAddSaleOrderListItemViewModel>
    {
        #region Members
        
        /// <summary>
        /// SelectAll has no setter; only ClearFilter and ActionAfterLoad write this field, and each
        /// raises the notification itself.
        /// </summary>
        private bool _selectAll;
        private string _saleOrderNumber;
        private DateRange _saleOrderDateRange;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private System.Collections.ObjectModel.ObservableCollection<BrandDto> _brands;
        private System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto> _categories;
        private System.Collections.ObjectModel.ObservableCollection<BrandDto> _selectedBrands;
        private System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto> _selectedCategories;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly UserSettings _userSettings;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerService _customerService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// The parent is held weakly, so the list does not keep the parent alive; ParentViewModel
        /// returns null once the parent is gone.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        
        #endregion
        
        #region Constructors
        
        public LandedCostAddSaleOrderListViewModel(
            LandedCostService landedCostService,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            SearchItemViewModel searchItemViewModel,
            BrandService brandService,
            CategoryService categoryService,
            CompanySettingsProvider companySettingsProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserSettings userSettings,
            WarehouseService warehouseService,
            CustomerService customerService) : base(viewParams, landedCostService, navigationManager, messenger)
        {
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _userSettings = userSettings;
            _warehouseService = warehouseService;
            _customerService = customerService;
            
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.IsNotNeedRefresh = true;
            // This back-reference is removed in DestroyInternal before the base teardown runs.
            SearchItemViewModel.ParentViewModel = this;
        }
        
        #endregion
        
        #region Commands
        
        /// <summary>
        /// The command parameter is a sale order id; a null id is ignored in OpenSaleOrder.
        /// </summary>
        public DelegateCommand OpenSaleOrderCommand => GetCommand<DelegateCommand, long?>(() => OpenSaleOrderCommand, OpenSaleOrder);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
        
        #endregion
        
        #region Properties
        
        public override string NoItemsMessage => OMS.Resources.Dictionary.l_ordersNotFound;
        public BaseViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value); }
        public bool SelectAll => _selectAll;
        public SearchItemViewModel SearchItemViewModel { get; }
        public string SaleOrderNumber { get => _saleOrderNumber; set { _saleOrderNumber = value; RaisePropertyChanged(() => SaleOrderNumber); } }
        public DateRange SaleOrderDateRange { get => _saleOrderDateRange; set { _saleOrderDateRange = value; RaisePropertyChanged(() => SaleOrderDateRange); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }
        public System.Collections.ObjectModel.ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }
        public System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }
        public System.Collections.ObjectModel.ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }
        public System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }
        public bool UseBrands { get; set; }
        public bool UseCategories { get; set; }
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }
        /// <summary>
        /// Reads and writes _userSettings.ViewAll rather than a field, so the value belongs to the
        /// injected UserSettings instance.
        /// </summary>
        public bool ViewAll { get => _userSettings.ViewAll; set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value); }
        /// <summary>
        /// Each page requests 100 sale orders.
        /// </summary>
        protected override long Take => 100;
        public bool ShowCustomerDisplayName { get; set; }
        #endregion
        
        #region Methods override
        
        protected override IEnumerable<LandedCostAddSaleOrderListItemViewModel> MapSearchResultToItems(IEnumerable<OMS.Models.Shared.SaleOrder.LandedCost.LandedCostSaleOrderListItemDto> items)
        {
            // The Select is deferred, so each enumeration resolves and initializes a new set of
            // row view models.
            return items.Select(x =>
            {
                var result = DependencyLocatorBase.DependencyContainer.Resolve<LandedCostAddSaleOrderListItemViewModel>();
                // The parent is set before the model, so the row can already reach this list when
                // Model is assigned.
                result.ParentViewModel = this;
                result.Model = x;

                // Initialize is not awaited, so a row can be returned before its initialization
                // has finished.
                result.Initialize().Forget();

                return result;
            });
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();
            
            UseBrands = companySettings.VendorUseBrands;
            // UseBrands and UseCategories are auto-properties, so the change notification has to
            // be raised by hand.
            RaisePropertyChanged(() => UseBrands);
            
            UseCategories = companySettings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories);

            // SearchCustomersByName reads this flag to ask for customer display names.
            ShowCustomerDisplayName = companySettings.ShowCustomerDisplayNameOnOrders;
            
            // When brands are not used, Brands is never assigned and stays null; the same holds
            // for Categories.
            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new System.Collections.ObjectModel.ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAll(false, false);
                Categories = new System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto>(categories);
            }

            return true;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Each empty or unselected UI value becomes null in the filter.
            Filter.SaleOrderNumber = SaleOrderNumber;
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.CustomerId = SelectedCustomer?.Id;
            // Entries with a null Id are dropped; for example, brands with Ids 3, null and 7 give
            // [3, 7]. A null SelectedBrands gives a null list, while an empty collection gives an
            // empty list.
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ViewAll = ViewAll;
            
            // The two date bounds are always set together; a null or empty range clears both.
            if (SaleOrderDateRange is not null && !SaleOrderDateRange.IsEmpty)
            {
                Filter.SaleOrderDateFrom = SaleOrderDateRange.StartDate;
                Filter.SaleOrderDateTo = SaleOrderDateRange.EndDate;
            }
            else
            {
                Filter.SaleOrderDateFrom = Filter.SaleOrderDateTo = null;
            }
        }

        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            SaleOrderNumber = null;
            SaleOrderDateRange = null;
            
            SelectedCustomer = null;

            // Clearing uses new empty collections rather than null, so the next search sends empty
            // id lists.
            SelectedBrands = new System.Collections.ObjectModel.ObservableCollection<BrandDto>();
            SelectedCategories = new System.Collections.ObjectModel.ObservableCollection<OMS.Models.Shared.Base.NameDescriptionDto>();
            SelectedWarehouse = null;

            // The field is written directly because SelectAll has no setter.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await Search(true);
        }

        /// <summary>
        /// This list has no column picker; the method simply reports success.
        /// </summary>
        protected override Task<bool> InitColumnPicker()
        {
            return Task.FromResult(true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // The handler is registered with this instance as its owner, and it ignores the id it
            // receives.
            Messenger.Register<long>(EventMessageTypes.LandedCostInvoiceAdded, UpdateSaleOrder, this);
        }

        protected override void DestroyInternal()
        {
            // The search child's back-reference is cleared before the base teardown so it no
            // longer points at this list.
            SearchItemViewModel.ParentViewModel = null;
            
            base.DestroyInternal();
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);

            // SelectAll is recomputed only on a fresh load, not when a page is appended. An empty
            // list gives false, because All is true for no items but Count > 0 is false.
            if(!concat)
            {
                _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
                RaisePropertyChanged(() => SelectAll);
            }

            // Runs after every load, including appended pages, so the parent's commands reflect
            // the current rows.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        #endregion

        #region Event handlers

        private void UpdateSaleOrder(long id)
        {
            // The search is started and not awaited.
            Search().Forget();
        }
        
        #endregion
        
        #region Methods

        private void OpenSaleOrder(long? saleOrderId)
        {
            if(saleOrderId == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, saleOrderId);
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var whsr = await _warehouseService.Search(filter.GetNameFilter());
            
            var res = whsr.ToArray();
            
            // A Skip of 0 starts a new lookup and replaces the collection; any other Skip appends
            // the next page. The method returns whether the page had any results.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(res);
            }
            else
            {
                Warehouses.AddRange(res);
            }

            return res.Any();
        }
        
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Customer display names are requested only when company settings turned
            // ShowCustomerDisplayNameOnOrders on during initialization.
            var res = await _customerService.SearchCustomersByName(filter, returnCustomerDisplayName: ShowCustomerDisplayName);
            
            // Paging follows the same rule as SearchWarehouses: Skip 0 replaces the collection,
            // later pages append.
            if (filter.Skip == 0)
            {
                Customers =
                    new OMS.Utils.ObservableRangeCollection<OMS.Models.Shared.Customer.CustomerShortDto>(res);
            }
            else
            {
                Customers.AddRange(res);
            }

            return res.Any();
        }
        
        #endregion
    }
}
