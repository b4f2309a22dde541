/*
 * Drives a settings screen that maps daily transaction types to settings per store, for either
 * customers or vendors, with one tab per store plus a default tab. Initialization loads the stores
 * that have settings from the setting service and wraps each in a child tab view model. Selecting
 * a tab reloads that tab's settings, fills in an empty setting for every expected type that is
 * missing, and sorts them. The shared selection fields (store, customer, item class) reflect the
 * current tab, and picking a store either switches to its existing tab or attaches it to a new
 * tab. Search commands feed paged pick lists, and the delete commands remove settings and then
 * rebuild every tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.View.Core.Extensions;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings
{
    /// <summary>
    /// Parent view model: each child tab gets a ParentViewModel reference back to it, and Save and
    /// CanSave simply forward to the selected tab.
    /// </summary>
    public class DailyTransactionTypeSettingsViewModel:ValidationViewModel
    {
        /// <summary>
        /// Placeholder name given to the unsaved tab that AddStore creates before a real store is
        /// chosen.
        /// </summary>
        public const string SelectStore = "Select store";

        private ObservableCollection<DailyTransactionTypeSettingsWarehouseViewModel> _tabWarehouse;
        private DailyTransactionTypeSettingsWarehouseViewModel _tabSelectedWarehouse;
        private ObservableCollection<WarehouseDto> _warehouse;
        private ObservableCollection<CustomerShortDto> _customers;
        private WarehouseDto _selectedWarehouse;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<SellingItemModel> _items;
        private bool _isEnabledSelectWarehouse;
        private bool _isEnableDefault;
        private ObservableRangeCollection<ItemClassDto> _itemClasses;
        private ItemClassDto _selectedItemClass;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        /// <summary>
        /// Transaction types that get an item setting row on a customer tab; GetItemTypes returns
        /// this list whenever CustomerType is not Vendor.
        /// </summary>
        private readonly IList<DailyTransactionType> _customerTransactionTypes = new List<DailyTransactionType>
        {
            DailyTransactionType.Order
            ,DailyTransactionType.PreOrder
            ,DailyTransactionType.Invoice
            ,DailyTransactionType.Delivery
            ,DailyTransactionType.SalesCreditTransaction
            ,DailyTransactionType.GiftCard
            ,DailyTransactionType.WarehouseAdjustment
            ,DailyTransactionType.TransferToWarehouse
            ,DailyTransactionType.Buyback
            ,DailyTransactionType.OmniPayment
            ,DailyTransactionType.OmniBuyback
            ,DailyTransactionType.OmniPayout
            ,DailyTransactionType.OmniRepay
            ,DailyTransactionType.VoucherPayment
            ,DailyTransactionType.VoucherRemoveCredit
            ,DailyTransactionType.MultiVoucherIssue
            ,DailyTransactionType.MultiVoucherPayment
        };
        /// <summary>
        /// Item setting types for a vendor tab.
        /// </summary>
        private readonly IList<DailyTransactionType> _vendorTransactionType = new List<DailyTransactionType>
        {
            DailyTransactionType.PurchaseOrder
            ,DailyTransactionType.PurchaseInvoice
        };
        /// <summary>
        /// Chart-of-account types for non-vendor tabs; SetWarehouseTabInternal also uses the chosen
        /// list to split loaded settings into item and chart-of-account rows.
        /// </summary>
        private readonly IList<DailyTransactionType> _chartOfAccountTypes = new List<DailyTransactionType>
        {
            DailyTransactionType.OmniIncomeTransaction
            ,DailyTransactionType.OmniExpenseTransaction
        };

        /// <summary>
        /// Chart-of-account types used instead of _chartOfAccountTypes when CustomerType is Vendor.
        /// </summary>
        private readonly IList<DailyTransactionType> _adjustmentsChartOfAccountTypes = new List<DailyTransactionType>
        {
            DailyTransactionType.AdjustmentDifferenceIncreased
            ,DailyTransactionType.AdjustmentDifferenceDecreased
            ,DailyTransactionType.AdjustmentAutomatic
            ,DailyTransactionType.TransferToWarehouseAdjustment
        };

        private readonly DailyTransactionTypeSettingService _transactionTypeSettingService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemService _itemService;
        private readonly CustomerService _customerService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemClassService _itemClassService;
        private readonly ChartOfAccountService _chartOfAccountService;

        /// <summary>
        /// Only stores the services; no data is loaded until InitializeInternal runs.
        /// </summary>
        public DailyTransactionTypeSettingsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            DailyTransactionTypeSettingService transactionTypeSettingService, WarehouseService warehouseService, ItemService itemService
            , MessageDialog messageDialog, IValidationManager validationManager, CustomerService customerService, ItemClassService itemClassService
            , ChartOfAccountService chartOfAccountService) : 
            base(validationManager, navigationManager, messenger, viewParams)
        {
            _transactionTypeSettingService = transactionTypeSettingService;
            _warehouseService = warehouseService;
            _itemService = itemService;
            _messageDialog = messageDialog;
            _customerService = customerService;
            _itemClassService = itemClassService;
            _chartOfAccountService = chartOfAccountService;
        }

        public ObservableCollection<DailyTransactionTypeSettingsWarehouseViewModel> TabWarehouses
        {
            get => _tabWarehouse;
            set => SetProperty(() => TabWarehouses, ref _tabWarehouse, value);
        }
        /// <summary>
        /// The setter starts a tab load without awaiting it. The backing field is still set
        /// synchronously, before the first await in SetWarehouseTab, so the getter returns the new
        /// tab at once while its settings are still loading.
        /// </summary>
        public DailyTransactionTypeSettingsWarehouseViewModel TabSelectedWarehouse
        {
            get => _tabSelectedWarehouse;
            set => SetWarehouseTab(value).Forget();
        }
        public ObservableCollection<WarehouseDto> Warehouses
        {
            get => _warehouse;
            set => SetProperty(() => Warehouses, ref _warehouse, value);
        }
        public ObservableCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }
        /// <summary>
        /// False when no tab is selected.
        /// </summary>
        public bool IsDefault => _tabSelectedWarehouse?.Default ?? false;
        public CustomerType CustomerType { get; set; }

        /// <summary>
        /// Validation of the store choice is switched off while the selected tab is the default
        /// one, because a default tab has no store.
        /// </summary>
        [RequiredRule("Set store or check default", IsDisableValidationProperty = nameof(IsDefault))]
        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            // Goes through SetWarehouse, which may switch or add tabs before the field is written,
            // so the getter can briefly return the old value.
            set => SetWarehouse(value).Forget();
        }

        /// <summary>
        /// Required only on customer screens (ShowCustomer).
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(ShowCustomer)
        )]
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value);
        }
        public ObservableRangeCollection<ItemClassDto> ItemClasses
        {
            get => _itemClasses;
            set => SetProperty(() => ItemClasses, ref _itemClasses, value);
        }

        public ItemClassDto SelectedItemClass
        {
            get => _selectedItemClass;
            set => SetProperty(() => SelectedItemClass, ref _selectedItemClass, value);
        }
        public bool ShowCustomer => CustomerType == CustomerType.Customer;
        public bool IsEnabledSelectWarehouse
        {
            get => _isEnabledSelectWarehouse;
            set => SetProperty(() => IsEnabledSelectWarehouse, ref _isEnabledSelectWarehouse, value);
        }
        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value);
        }
        public bool IsEnableDefault
        {
            get => _isEnableDefault;
            set => SetProperty(() => IsEnableDefault, ref _isEnableDefault, value);
        }
        /// <summary>
        /// Each search command replaces its pick list when Skip is 0 and appends to it otherwise;
        /// the returned bool reports whether this page brought any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemClassByNameCommand => GetAsyncCommand(() => SearchItemClassByNameCommand, SearchItemClassByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);
        public SimpleAsyncDelegateCommand AddNewStoreCommand => GetAsyncCommand(() => AddNewStoreCommand, AddNewStore);
        /// <summary>
        /// Enabled only when a tab is selected and that tab's own SaveCommand can run.
        /// </summary>
        public DelegateCommand SaveCommand => GetCommand<BaseChildControl>(() => SaveCommand, Save, CanSave);
        public AsyncDelegateCommand<long?> DeleteByWarehouseCommand => GetAsyncCommand(() => DeleteByWarehouseCommand, DeleteByWarehouse);
        public SimpleAsyncDelegateCommand DeleteDefaultCommand => GetAsyncCommand(() => DeleteDefaultCommand, DeleteDefault);
        /// <summary>
        /// Clears the store choice without going through SetWarehouse, so no tab is switched or
        /// added; it only notifies the view.
        /// </summary>
        public void CleareWarehouse()
        {
            _selectedWarehouse = null;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
        /// <summary>
        /// Relies on CanSave having found a selected tab; with no tab this would dereference null.
        /// </summary>
        private void Save(BaseChildControl childControl)
        {
            TabSelectedWarehouse.SaveCommand.Execute(childControl);
        }
        private bool CanSave(BaseChildControl childControl)
        {
            return TabSelectedWarehouse?.SaveCommand?.CanExecute(childControl) ?? false;
        }

        /// <summary>
        /// The caller passes the customer type under "InputModel"; without it the screen works as a
        /// customer screen.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            CustomerType = ViewParams.HasValue<CustomerType>("InputModel") ? ViewParams.Get<CustomerType>("InputModel") : CustomerType.Customer;
        }

        /// <summary>
        /// Rebuilds every tab from the server; TabWarehouses is cleared first so the view drops the
        /// old tabs before the new collection arrives.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            TabWarehouses = null;
            var warehouseList = await _transactionTypeSettingService.LoadWarehousesWithSettings(CustomerType);
            var warehouseViewModels = warehouseList.Select(x =>
                {
                    // Tabs come from the dependency container, and each gets the back-reference
                    // that its own commands use.
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingsWarehouseViewModel>();
                    viewModel.Warehouse = x;
                    viewModel.Id = x.Id;
                    viewModel.Default = x.IsDefault;
                    viewModel.ParentViewModel = this;
                    return viewModel;
                })
                .ToList();
            TabWarehouses = new ObservableCollection<DailyTransactionTypeSettingsWarehouseViewModel>(warehouseViewModels);

            // Descending order on a bool puts true first, so the default tab is chosen if one
            // exists. For example, [StoreA, Default, StoreB] selects Default. With no tabs this
            // selects null, which clears the selection fields.
            TabSelectedWarehouse = TabWarehouses.OrderByDescending(x => x.Default).FirstOrDefault();
            // The default checkbox can be used only while no default setting exists yet.
            IsEnableDefault = !warehouseList.Any(x => x.IsDefault);
            if (!warehouseViewModels.Any())
            {
                // An empty screen always starts with one placeholder tab.
                await AddStore(null);
            }
            return await base.InitializeInternal();
        }
        /// <summary>
        /// Writes the field before loading so bindings see the new tab immediately;
        /// SetWarehouseTabInternal then does the actual loading.
        /// </summary>
        private async Task<bool> SetWarehouseTab(DailyTransactionTypeSettingsWarehouseViewModel warehouse)
        {
             SetProperty(() => TabSelectedWarehouse, ref _tabSelectedWarehouse, warehouse);
            await SetWarehouseTabInternal(warehouse);
            return true;
        }
        /// <summary>
        /// Either attaches a store to the current tab or jumps to the tab that already has it. A
        /// tab matches if it is saved with the same Id, or if both the tab and the store are
        /// default. If nothing matches and the current tab is the default tab, a new placeholder
        /// tab is requested first so the default tab's store is not overwritten.
        /// </summary>
        private async Task<bool> SetWarehouse(WarehouseDto dto)
        {
            if(dto!=null)
            {
                if(!TabWarehouses.Any(x=>(x.Id.HasValue && dto.Id==x.Id) || (x.Default && dto.IsDefault)))
                {
                    if(TabSelectedWarehouse.Default)
                    {
                        await AddNewStore();
                    }
                    // The store is attached to whichever tab is selected once AddNewStore has
                    // finished.
                    TabSelectedWarehouse.Warehouse = dto;
                }
                else
                {
                    // A store that already has a tab switches to that tab instead of creating a
                    // second one; the tab already chosen (whose load sets this store) is left as it is.
                    var warehouseTab = TabWarehouses.First(x => (x.Id.HasValue && dto.Id == x.Id) || (x.Default && dto.IsDefault));
                    if(warehouseTab!=null && warehouseTab!=TabSelectedWarehouse)
                    {
                        await SetWarehouseTab(warehouseTab);
                    }
                }
            }
            // SetWarehouseTabInternal assigns this property itself and so re-enters this method
            // with the tab's own store. That store matches the already selected tab, so the else
            // branch does nothing and only the field is written.
            SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, dto);
            return true;
        }
        private async Task AddNewStore()
        {
            await AddStore(null);
        }
        /// <summary>
        /// With a null model, at most one unsaved non-default tab is allowed: if one already
        /// exists, nothing is added. The new tab has no Id, so selecting it takes the unsaved
        /// branch of SetWarehouseTabInternal, which clears the choices and unlocks the store
        /// picker.
        /// </summary>
        private Task<bool> AddStore(WarehouseDto model)
        {
            if(model==null)
            {
                if (TabWarehouses.Any(x => !x.Id.HasValue && !x.Default))
                {
                    return Task.FromResult(true);
                }
            }

            if(model==null)
            {
                model = new WarehouseDto { Name = SelectStore };
            }

            var warehouseViewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingsWarehouseViewModel>();
            warehouseViewModel.Warehouse = model;
            warehouseViewModel.ParentViewModel = this;

            TabWarehouses.Add(warehouseViewModel);
            return SetWarehouseTab(warehouseViewModel);
        }
        /// <summary>
        /// Vendor screens get only purchase types; every other customer type gets the customer
        /// list.
        /// </summary>
        private IList<DailyTransactionType> GetItemTypes()
        {
            if (CustomerType==CustomerType.Vendor)
            {
                return _vendorTransactionType;
            }
            return _customerTransactionTypes;
        }
        private IList<DailyTransactionType> GetChartOfAccountTypes()
        {
            if(CustomerType == CustomerType.Vendor)
            {
                return _adjustmentsChartOfAccountTypes;
            }
            return _chartOfAccountTypes;
        }
        /// <summary>
        /// Builds the rows shown for a tab. It starts from the rows the tab already holds in
        /// memory. For a saved tab (it has an Id) or the default tab, those rows are replaced by
        /// settings freshly loaded from the service. Missing types are then added as empty rows,
        /// the rows are sorted, and they are written back to the tab as new collections.
        /// </summary>
        private async Task<bool> SetWarehouseTabInternal(DailyTransactionTypeSettingsWarehouseViewModel warehouseTab)
        {
            SetProperty(() => TabSelectedWarehouse, ref _tabSelectedWarehouse, warehouseTab);

            var chartOfAccountTypes = GetChartOfAccountTypes();
            var itemTypes = GetItemTypes();
            List<DailyTransactionTypeSettingItemViewModel> itemSettingsVM = warehouseTab?.Settings?.ToList()
                ?? new List<DailyTransactionTypeSettingItemViewModel>();
            List<DailyTransactionTypeSettingChartOfAccountViewModel> chartOfAccountSettingsVM = warehouseTab?.ChartOfAccountsSettings?.ToList()
                ?? new List<DailyTransactionTypeSettingChartOfAccountViewModel>();
            // A null tab takes the else branch, because both null-conditional checks fail.
            if (warehouseTab?.Id != null || warehouseTab?.Default == true)
            {
                // The default tab has no Id, so it loads with a null warehouse id.
                var settings = await _transactionTypeSettingService.LoadByWarehouse(warehouseTab?.Id, CustomerType);

                // Any loaded type not in the chart-of-account list becomes an item row, even one
                // that is not in the item type list.
                var itemSettings = settings.Where(x => !chartOfAccountTypes.Contains(x.TransactionType)).ToList();
                var chartOfAccountSettings = settings.Where(x => chartOfAccountTypes.Contains(x.TransactionType)).ToList();
                MapSettings(out itemSettingsVM, out chartOfAccountSettingsVM, itemSettings, chartOfAccountSettings);

                SelectedWarehouse = warehouseTab.Warehouse;
                // A value already held by the tab wins; otherwise the first loaded setting that
                // has a customer supplies it.
                SelectedCustomer = warehouseTab.Customer
                    ?? settings.FirstOrDefault(x => x.Customer != null)?.Customer;
                SelectedItemClass = warehouseTab.ItemClass
                    ?? settings.FirstOrDefault(x => x.ItemClass!=null)?.ItemClass;
                // Saved and default tabs keep their store fixed; only unsaved tabs allow picking
                // one.
                IsEnabledSelectWarehouse = false;

            }
            else
            {
                SelectedWarehouse = null;
                SelectedCustomer = null;
                SelectedItemClass = null;
                IsEnabledSelectWarehouse = true;
            }

            // Adds the missing rows in place, to the same lists that are sorted below.
            CreateDefaultValues(itemTypes, chartOfAccountTypes
            , itemSettingsVM,
            chartOfAccountSettingsVM);

            // Rows sort by the transaction type's OrderAttribute. When the lookup yields null, the
            // key is null, and the default comparer places null before any value. OrderBy is
            // stable, so rows with equal keys keep their order: loaded rows first, then added rows
            // in list order.
            itemSettingsVM = itemSettingsVM.OrderBy(x =>
                AttributeHelper.GetAttributes<OrderAttribute>(x.Model.TransactionType)?.Order)
                .ToList();
            chartOfAccountSettingsVM = chartOfAccountSettingsVM.OrderBy(x =>
                AttributeHelper.GetAttributes<OrderAttribute>(x.Model.TransactionType)?.Order)
                .ToList();
            // For a null tab the lists are built and then discarded.
            if(warehouseTab != null)
            {
                warehouseTab.Settings = new ObservableCollection<DailyTransactionTypeSettingItemViewModel>(itemSettingsVM);
                warehouseTab.ChartOfAccountsSettings = new ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel>(chartOfAccountSettingsVM);
            }
          
            return true;
        }
        /// <summary>
        /// Wraps each loaded setting, one to one, in a row view model from the container, keeping
        /// the input order.
        /// </summary>
        private static void MapSettings(out List<DailyTransactionTypeSettingItemViewModel> itemSettingsVM, out List<DailyTransactionTypeSettingChartOfAccountViewModel> chartOfAccountSettingsVM, List<DailyTransactionTypeSettingDto> itemSettings, List<DailyTransactionTypeSettingDto> chartOfAccounts)
        {
            itemSettingsVM = itemSettings.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingItemViewModel>();
                viewModel.Model = x;
                return viewModel;
            })
            .ToList();
            chartOfAccountSettingsVM = chartOfAccounts.Select(x =>
                {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingChartOfAccountViewModel>();
                    viewModel.Model = x;
                    return viewModel;
                })
                .ToList();
        }
        /// <summary>
        /// Adds one empty setting per expected type that has no row yet. For example, a vendor tab
        /// whose only saved row is PurchaseOrder gains a PurchaseInvoice row, and each vendor
        /// chart-of-account type with no saved row gains one too. Rows that already exist,
        /// including duplicates, are left untouched.
        /// </summary>
        private void CreateDefaultValues(IList<DailyTransactionType> typeList, IList<DailyTransactionType> chartOfAccountTypes, List<DailyTransactionTypeSettingItemViewModel> itemSettingsVM, List<DailyTransactionTypeSettingChartOfAccountViewModel> chartOfAccountSettingsVM)
        {
            foreach (var transactionType in typeList)
            {
                if (itemSettingsVM.FirstOrDefault(x => x.Model.TransactionType == transactionType) == null)
                {
                    var model = new DailyTransactionTypeSettingDto { TransactionType = transactionType };
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingItemViewModel>();
                    viewModel.Model = model;
                    itemSettingsVM.Add(viewModel);
                }
            }
            foreach (var transactionType in chartOfAccountTypes)
            {
                if (chartOfAccountSettingsVM.FirstOrDefault(x => x.Model.TransactionType == transactionType) == null)
                {
                    var model = new DailyTransactionTypeSettingDto { TransactionType = transactionType };
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingChartOfAccountViewModel>();
                    viewModel.Model = model;
                    chartOfAccountSettingsVM.Add(viewModel);
                }
            }
        }
        /// <summary>
        /// Leaves out stores that already have a saved tab, so a store can't be offered twice. The
        /// filter is applied to the page that was already fetched, so it can shorten that page.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {         
            var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
            var exists = TabWarehouses.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            items = items.Where(x => !exists.Contains(x.Id.Value)).ToArray();
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }
            return items.Any();
        }
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {          
            // Referrers are excluded from the customer pick list.
            var items = await _customerService.SearchCustomersByName(filter, false, excludeReferrer: true);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }
            return items.Any();
        }
        private async Task<bool> SearchItemClassByName(SearchFilterModel filter)
        {
            // Maps the generic search filter onto the item class filter field by field.
            var filterModel = new ItemClassesFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };
            var items = await _itemClassService.Search(filterModel);
            if (filter.Skip == 0)
            {
                ItemClasses = new ObservableRangeCollection<ItemClassDto>(items);
            }
            else
            {
                ItemClasses.AddRange(items);
            }
            return items.Any();
        }
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // Limits the item search to point-of-sale units of measure and includes assembly
            // items.
            var filterModel = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
               UomType=UnitOfMeasureBusinessObjectType.PointOfSale
               ,IncludeAssemblyItems=true
            };
            var items = await _itemService.Search(filterModel);
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                Items.AddRange(items);
            }
            return items.Any();
        }
        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            var items = await _chartOfAccountService.SearchByName(accountName);
            if (accountName.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(items);
            }
            else
            {
                ChartOfAccounts.AddRange(items);
            }
            return items.Any();
        }
        /// <summary>
        /// A refresh repeats full initialization, which drops any unsaved placeholder tab.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await Initialize();
        }
        /// <summary>
        /// After confirmation, a store's settings are deleted only if some other tab is a default
        /// tab. For example, with tabs Default (no Id) and StoreA (Id 5), deleting 5 finds Default
        /// among the rest and goes ahead. Passing null leaves out every tab without an Id, the
        /// default tab among them, so the warning is shown instead.
        /// </summary>
        private async Task<bool> DeleteByWarehouse(long? id)
        {
            if(ConfirmDelete())
            {
                if(TabWarehouses.Where(x=> x.Id != id).Any(x=>x.Default))
                {
                    if (await _transactionTypeSettingService.DeleteByWarehouse(id, CustomerType))
                    {
                        // All tabs are rebuilt after a successful delete. A failed delete returns
                        // false with no message.
                        await Initialize();
                        return true;
                    }
                }
                else
                {
                    _messageDialog.ShowWarning("At least one default setting must exist", button: System.Windows.MessageBoxButton.OK);
                }          
            }
            return false;
        }
        /// <summary>
        /// Deletes the default settings (null warehouse id) after confirmation, with no check on
        /// the remaining tabs.
        /// </summary>
        private async Task<bool> DeleteDefault()
        {
            if(ConfirmDelete(defaultStore: true))
            {
                if (await _transactionTypeSettingService.DeleteByWarehouse(null, CustomerType))
                {
                    await Initialize();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only an explicit Yes counts as confirmation; any other result cancels.
        /// </summary>
        private bool ConfirmDelete(bool defaultStore = false)
        {
            var message = defaultStore ? "Are you sure you want to delete default sync setting?" : "Are you sure you want to delete Store sync setting?";
            return _messageDialog.Show(message, MessageType.Question,
                System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }
    }
}
