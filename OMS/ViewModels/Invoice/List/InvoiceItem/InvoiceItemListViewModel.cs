/*
 * Runs a filtered, paged search over invoice lines and shows each result as an
 * InvoiceItemListItemViewModel. Before each search, ApplySearchParams copies the filter inputs
 * into Filter: customer, warehouse, the item picker, description, invoice number, date range,
 * view-all and the external type and status lists. Company settings loaded in InitializeInternal
 * decide whether store-type warehouses are left out of the warehouse lookup and whether customer
 * display names are shown. The customer and warehouse lookups page their results, replacing the
 * collection when Skip is 0 and appending otherwise. AttachEvents subscribes to user-setting
 * changes and AddInvoice messages, and DestroyInternal removes the settings handler and unlinks
 * the item picker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.Invoice.List.InvoiceItem
{
    public class InvoiceItemListViewModel : ListViewModel<InvoiceItemListDto, InvoiceItemFilter, InvoiceItemListItemViewModel>
    {
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly UserSettings _userSettings;
        
        /// <summary>
        /// Weak link to the containing view model; ActionAfterLoad and each row's Selected setter
        /// call RaiseCanExecuteChanged on it when it is set.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        
        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        /// <summary>
        /// ExternalItemTypes and ExternalStatuses reach Filter only when they hold at least one
        /// entry; an empty or null list leaves the matching Filter property as it was.
        /// </summary>
        public IList<ItemType> ExternalItemTypes { get; set; }
        /// <summary>
        /// Copied into Filter.ExcludeNotLandedCostItems on every search.
        /// </summary>
        public bool ExcludeNotLandedCostItems { get; set; }
        public IList<InvoiceType> ExternalStatuses { get; set; }

        #region field

        private bool _selectAll;
        private string _invoiceNumber;
        private string _itemDescription;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;

        #endregion

        #region Props

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        /// <summary>
        /// Read-only; the field is recomputed in ActionAfterLoad and reset in ClearFilter, each of
        /// which raises the change itself.
        /// </summary>
        public bool SelectAll => _selectAll;
        public SearchItemViewModel SearchItemViewModel { get; }
        public string InvoiceOrderNumber
        {
            get => _invoiceNumber;
            set
            {
                _invoiceNumber = value;
                RaisePropertyChanged(() => InvoiceOrderNumber);
            }
        }
        public string ItemDescription
        {
            get => _itemDescription;
            set
            {
                _itemDescription = value;
                RaisePropertyChanged(() => ItemDescription);
            }
        }
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }
        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);
            }
        }

        public override string NoItemsMessage => Resources.Dictionary.l_invoiceItemsNotFound;
        /// <summary>
        /// Take value of 100 given to the base list view model.
        /// </summary>
        protected override long Take => 100;
        public bool ShowCustomerDisplayName { get; set; }
        public bool DateRangeRequired { get; set; }
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            // The value lives in the shared UserSettings; skipPropertyRaise suppresses the
            // notification here because UserSettings_PropertyChanged raises ViewAll whenever the
            // settings object reports any change.
            set => this.SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value, skipPropertyRaise: true);
        }
        /// <summary>
        /// Set from company settings during initialization and passed as excludeWarehouseTypeStore
        /// to every warehouse search.
        /// </summary>
        protected bool  ExcludeWarehouseTypeStores { get; set; } 
        #endregion


        #region Constructor
        public InvoiceItemListViewModel(
            InvoiceItemService invoiceItemService,
            NavigationManager navigationManager, 
            CustomerService customerService, 
            Messenger messenger, 
            ViewParams viewParams, 
            SearchItemViewModel searchItemViewModel, 
            WarehouseService warehouseService, 
            CompanySettingsProvider companySettingsProvider, 
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            UserSettings userSettings) : base(viewParams,
            invoiceItemService,
            navigationManager, messenger)
        {

            _customerService = customerService;
            _warehouseService = warehouseService;
            _userSettings = userSettings;
            _companySettingsProvider = companySettingsProvider;
            SearchItemViewModel = searchItemViewModel;
            // Links the item picker back to this list; DestroyInternal clears this link again.
            SearchItemViewModel.ParentViewModel =this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel  = this;
            // Start as empty lists, so ApplySearchParams leaves the status and item-type filters
            // alone until a caller fills them.
            ExternalItemTypes = new List<ItemType>();
            ExternalStatuses = new List<InvoiceType>();
        }

        #endregion

        #region Overrides of ListViewModel<InvoiceItemListDto,InvoiceItemFilter,InvoiceItemListItemViewModel>

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Date-range validation is on only when DateRangeRequired is true, so that flag must
            // be set before Initialize runs.
            ListFilterDateRange.DisabledValidation = !DateRangeRequired;
            await ListFilterDateRange.Initialize();
            var settings = await _companySettingsProvider.Get();
            // The setting states whether stores should be shown, so it is inverted to get the
            // exclude flag.
            ExcludeWarehouseTypeStores = !settings.ShowWarehouseTypeStoreInStoreDropdown;
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            // ShowCustomerDisplayName is a plain auto-property, so bindings are told about the
            // change by hand.
            RaisePropertyChanged(() => ShowCustomerDisplayName);

            return true;
        }

        protected override IEnumerable<InvoiceItemListItemViewModel> MapSearchResultToItems(IEnumerable<InvoiceItemListDto> items)
        {
            // LINQ Select is deferred, so each enumeration of the result resolves new row view
            // models from the container.
            return items.Select(x =>
            {
                var result = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceItemListItemViewModel>();
                // Row initialization is started but not awaited, so the row can be returned before
                // it finishes.
                result.Initialize().Forget();
                result.ParentViewModel = this;
                result.Model = x;

                return result;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // An empty selection leaves the customer, warehouse or item id null in Filter.
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.ItemDescription = ItemDescription;
            Filter.OrderNumber = InvoiceOrderNumber;
            Filter.RequiredOrderDate = DateRangeRequired;
            // With no range chosen, the null-conditional chain leaves both dates null.
            Filter.OrderDateFrom =  ListFilterDateRange?.DateRange?.StartDate;
            Filter.OrderDateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ViewAll = ViewAll;
            Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;
            // Example: an empty ExternalStatuses list skips this assignment, so
            // Filter.InvoiceStatuses keeps the value it had before this call.
            if (ExternalStatuses != null && ExternalStatuses.Count > 0)
            {
                Filter.InvoiceStatuses = ExternalStatuses;
            }
            if (ExternalItemTypes != null && ExternalItemTypes.Count > 0)
            {
                Filter.ItemTypes = ExternalItemTypes;
            }
        }

        /// <summary>
        /// Resets every filter input, clears the select-all flag, then runs Search(true) so the
        /// list reflects the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            SelectedCustomer = null;
            SelectedWarehouse = null;
            ItemDescription = null;
            InvoiceOrderNumber = null;
            ListFilterDateRange?.Clear();
            // SelectAll has no setter, so the field is reset directly and the change is raised by
            // name.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            await Search(true);
        }

        protected override Task<bool> InitColumnPicker()
        {
          // No column picker is built for this list; it just reports success.
          return Task.FromResult(true);
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // An empty property name subscribes to every property change on the settings object.
            PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            // Any AddInvoice message reloads the whole list.
            Messenger.Register<long?>(EventMessageTypes.AddInvoice, AddedInvoice, this);
        }

        protected override void DestroyInternal()
        {
            PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
            SearchItemViewModel.ParentViewModel = null;
            base.DestroyInternal();
        }

        protected override Task ActionAfterLoad(bool concat)
        {
            base.ActionAfterLoad(concat);
            if (!concat)
            {
                // Example: three rows that are all selected give true; zero rows give false,
                // because All on an empty sequence returns true and the Count check catches that.
                // Appended pages (concat true) leave the flag unchanged.
                _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
                RaisePropertyChanged(() => SelectAll);
            }
            
            // Lets the container re-evaluate commands that depend on this list's rows.
            ParentViewModel?.RaiseCanExecuteChanged();

            return Task.CompletedTask;
        }

        #endregion

        #region Methods
        private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => ViewAll);
        }
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, true, showDisplayName: ShowCustomerDisplayName);

            // Skip 0 marks a fresh lookup, so the list is replaced; a later page, for example with
            // Skip 20, is appended.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                
                // Appending relies on Customers having been created by an earlier call with Skip
                // 0.
                Customers.AddRange(customers);
            }
            // Reports whether this page returned any customers.
            return customers.Any();
        }
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // Only the name part of the lookup filter goes to the warehouse service.
            var warehouses = await _warehouseService.Search(filter.GetNameFilter(), excludeWarehouseTypeStore: ExcludeWarehouseTypeStores);
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                // As with customers, appending relies on an earlier call with Skip 0 having
                // created Warehouses.
                Warehouses.AddRange(warehouses);
            }
            return warehouses.Any();
        }
        
        /// <summary>
        /// The invoice id in the message is not used; any added invoice triggers a refresh.
        /// </summary>
        private void AddedInvoice(long? model)
        {
            RefreshData().Forget();
        }
        
        #endregion
    }
}
