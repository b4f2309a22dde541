/*
 * Backs the searchable list of item shipping orders. The view binds filter inputs (customer,
 * vendor, order number, date range, brands, categories and the view-all flag), and
 * ApplySearchParams copies them into Filter. Three lookup commands fill the combo lists page by
 * page from the remote services. InitializeInternal sets the quick-view panel up, subscribes to
 * user-settings changes and uses company settings to decide which brand and category lists load;
 * DestroyInternal undoes the subscription and tears the panel down. Other commands open a row's
 * linked document or its customer quick view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;

namespace OMS.ViewModels.ItemShippingOrder
{
    public partial class ItemShippingOrderListViewModel : ListViewModel<ItemShippingOrderListItemModel, ItemShippingOrderFilter, ItemShippingOrderListItemModel>
    {
        private readonly ItemShippingOrderService _itemShippingOrderService;
        private readonly CustomerService _customerService;
        private readonly VendorService _vendorService;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Holds the ViewAll flag itself; this view model keeps no copy, so changes made through
        /// other holders of the same settings object reach the view via
        /// UserSettings_PropertyChanged.
        /// </summary>
        private readonly UserSettings _userSettings;
        private readonly TransactionNavigationHelper _transactionNavigationHelper;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;

        public ItemShippingOrderListViewModel(
            ViewParams viewParams,
            ItemShippingOrderService service,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            CustomerService customerService,
            VendorService vendorService,
            NavigationManager navigationManager,
            UserSettings userSettings,
            TransactionNavigationHelper transactionNavigationHelper,
            BrandService brandService,
            CategoryService categoryService,
            CompanySettingsProvider companySettingsProvider,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel
            ) : base(viewParams, service, navigationManager, messenger)
        {
            // The same instance goes to the base list as its search service; it is kept here typed
            // so that SearchShort can be called for the number lookup.
            _itemShippingOrderService = service;
            _customerService = customerService;
            _vendorService = vendorService;
            _userSettings = userSettings;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _brandService = brandService;
            _categoryService = categoryService;
            // Declared further down with the other state; read only once, in InitializeInternal.
            _companySettingsProvider = companySettingsProvider;

            // Injected ready-made, initialized in InitializeInternal and destroyed and set to null
            // in DestroyInternal.
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        }

        /// <summary>
        /// The parameter is the linked document's name model; a null model or one without an Id
        /// does nothing.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand =>
            GetCommand<DelegateCommand, Shared.Common.Models.INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        /// <summary>
        /// Each lookup command returns whether any rows came back, and a filter with Skip 0
        /// restarts its list instead of appending to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemShippingInfosByNumberCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemShippingInfosByNumberCommand, SearchItemShippingInfosByNumber);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public DelegateCommand SearchCommand =>
            GetCommand(() => SearchCommand, () => Search(false));

        public DelegateCommand ShowCustomerQuickViewCommand =>
            GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// No backing field: reads and writes go straight to _userSettings through SetProperty.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
        }

        public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(() => DateRange); } }

        public NumberModel ItemShippingInfo { get => _itemShippingInfo; set { _itemShippingInfo = value; RaisePropertyChanged(() => ItemShippingInfo); } }

        public ObservableRangeCollection<NumberModel> ItemShippingInfos
        {
            get => _itemShippingInfos;
            set
            {
                _itemShippingInfos = value;
                RaisePropertyChanged(() => ItemShippingInfos);
            }
        }

        public Models.Shared.Customer.CustomerShortDto Customer { get => _customer; set { _customer = value; RaisePropertyChanged(() => Customer); } }

        public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public Models.Shared.Vendor.VendorListDto Vendor { get => _vendor; set { _vendor = value; RaisePropertyChanged(() => Vendor); } }

        public ObservableRangeCollection<Models.Shared.Vendor.VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public override string NoItemsMessage => OMS.Resources.Dictionary.l_itemShippingNotFound;

        public ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        public ObservableCollection<Models.Shared.Base.NameDescriptionDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }

        public ObservableCollection<Models.Shared.Base.NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

        /// <summary>
        /// Plain auto properties, so InitializeInternal raises their change notices itself right
        /// after setting them.
        /// </summary>
        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        private DateRange _dateRange;
        private NumberModel _itemShippingInfo;
        private ObservableRangeCollection<NumberModel> _itemShippingInfos;
        private Models.Shared.Customer.CustomerShortDto _customer;
        private ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> _customers;
        private Models.Shared.Vendor.VendorListDto _vendor;
        private ObservableRangeCollection<Models.Shared.Vendor.VendorListDto> _vendors;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> _brands;
        private ObservableCollection<Models.Shared.Base.NameDescriptionDto> _categories;
        private ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto> _selectedBrands;
        private ObservableCollection<Models.Shared.Base.NameDescriptionDto> _selectedCategories;

        protected override void ShowEditDialog()

        {
            _navigationExplorer.ShowItemShippingOrder();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await CustomerQuickViewDetailedPanel.Initialize();
            await base.InitializeInternal();

            // String.Empty subscribes to every property of the settings object; the handler is
            // removed again in DestroyInternal.
            PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            // When a company flag is off, the matching lookup list is never loaded and Brands or
            // Categories stays null.
            var compSettings = await _companySettingsProvider.Get();
            UseBrands = compSettings.VendorUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = compSettings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories);
            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAll();
                Categories = new ObservableCollection<Models.Shared.Base.NameDescriptionDto>(categories);
            }
            // Refreshed last, once the two flags and the lookup lists are in place.
            ColumnSelector?.Refresh();
            return true;
        }

        protected override IEnumerable<ItemShippingOrderListItemModel> MapSearchResultToItems(IEnumerable<ItemShippingOrderListItemModel> items)
        {
            // The search already returns list item models, so they pass through unchanged.
            return items;
        }

        protected override void ApplySearchParams()
        {
            // An empty selection yields a null id, so that criterion is left unset rather than
            // matched against zero.
            Filter.CustomerId = Customer?.Id;
            // Reads the field directly; it holds the same value as ItemShippingInfo.
            Filter.ItemShippingOrderId = _itemShippingInfo?.Id;
            Filter.VendorId = Vendor?.Id;
            Filter.ViewAll = ViewAll;
            Filter.DateFrom = DateRange?.StartDate;
            Filter.DateTo = DateRange?.EndDate;
            // Entries without an Id are dropped: brands with Ids 3, null and 7 give [3, 7]. A null
            // selection gives a null list, while after ClearFilter it is an empty list.
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        /// <summary>
        /// Clears each filter input through its property, so the view shows it cleared before the
        /// refresh below.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // Each clear goes through the property setter so its change notice fires.
            Customer = null;
            Vendor = null;
            DateRange = null;
            ItemShippingInfo = null;
            SelectedBrands = new ObservableCollection<Models.Shared.Dictionaries.Brand.BrandDto>();
            SelectedCategories = new ObservableCollection<Models.Shared.Base.NameDescriptionDto>();

            RaisePropertyChanged();
            await RefreshData();
        }

        protected override void DestroyInternal()
        {
            // The weak subscription is removed first, so a settings change during teardown no
            // longer reaches this instance.
            PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            base.DestroyInternal();

            // Setting the panel to null after Destroy makes a second call skip it.
            if (CustomerQuickViewDetailedPanel != null)
            {
                CustomerQuickViewDetailedPanel.Destroy();
                CustomerQuickViewDetailedPanel = null;
            }
        }

        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any settings change is relayed as a ViewAll change, because this view model only
            // mirrors that one value.
            RaisePropertyChanged(() => ViewAll);
        }

        /// <summary>
        /// Skip 0 starts a new search and replaces the list; a later page adds nothing, since the
        /// service does not page. The result tells the caller whether more rows came, so empty
        /// stops paging.
        /// </summary>
        private async Task<bool> SearchItemShippingInfosByNumber(SearchFilterModel filter)
        {
            // Only the search text goes to the service, so every page would get the same rows;
            // a later page therefore reports that no more rows came.
            if (filter.Skip != 0)
            {
                return false;
            }

            // SearchShort gets only the search text, never the paging values.
            var numbers = await _itemShippingOrderService.SearchShort(filter.Search);
            ItemShippingInfos = new ObservableRangeCollection<NumberModel>(numbers);

            return numbers.Any();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter);
            // A later page appends to the existing collection, so it relies on a first page with
            // Skip 0 having created Customers.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The name filter is narrowed to active vendors; the remaining arguments are fixed
            // values passed as shown.
            var vendors = await _vendorService.SearchVendors(
                Models.Shared.Filter.Vendor.VendorBaseFilter.FromNameFilter(
                    filter.GetNameFilter(), ActiveState.Active, null, null, false, false));
            // Same paging rule as the customer lookup: Skip 0 replaces Vendors, any other Skip
            // appends to the list already loaded.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<Models.Shared.Vendor.VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private void ShowCustomerQuickView()
        {
            // With no selected row, or a row without a customer, nothing is shown.
            if (SelectedModel?.CustomerId == null)
            {
                return;
            }

            CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId.Value);
        }

        private void OpenLinkedDocument(Shared.Common.Models.INameModel model)
        {
            if (model?.Id == null)
            {
                return;
            }
            // The document's business object type and Id pick the target; the two trailing
            // arguments are passed as null.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }
    }
}
