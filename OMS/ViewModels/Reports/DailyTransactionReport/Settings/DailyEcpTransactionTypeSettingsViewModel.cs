/*
 * Edits the daily transaction type settings for ECP customers, one tab per customer plus an
 * optional default tab. InitializeInternal loads the customers that have settings, wraps each in a
 * tab view model and selects one; selecting a tab runs SetCustomerTabInternal, which loads that
 * tab's saved settings, splits them into item and chart-of-account settings, adds empty entries
 * for missing types, sorts them and gives them to the tab. The search commands feed paged lookup
 * lists, where a Skip of zero replaces the list and later pages are appended. Saving is handed to
 * the selected tab's own command, and the delete commands ask for confirmation and add a
 * placeholder tab when the last tab is removed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Reports;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class DailyEcpTransactionTypeSettingsViewModel : ValidationViewModel
    {
        /// <summary>
        /// Display name of the placeholder customer that AddCustomer creates when it is given no
        /// model.
        /// </summary>
        public const string SelectCustomer = "Select customer";

        /// <summary>
        /// One tab view model per customer; each tab gets this view model as its ParentViewModel.
        /// </summary>
        private ObservableCollection<DailyEcpTransactionTypeSettingsCustomerViewModel> _tabCustomers;
        /// <summary>
        /// Written directly by SetCustomerTabInternal through SetProperty, because the public
        /// setter starts the settings load rather than storing the value.
        /// </summary>
        private DailyEcpTransactionTypeSettingsCustomerViewModel _tabSelectedCustomer;


        private ObservableCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<SellingItemModel> _items;

        /// <summary>
        /// Backing field of IsEnabledSelectCustomer.
        /// </summary>
        private bool _isEnabledSelectWarehouse;
        private bool _isEnableDefault;
        private ObservableRangeCollection<ItemClassDto> _itemClasses;
        private ItemClassDto _selectedItemClass;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        private readonly DailyTransactionTypeSettingService _transactionTypeSettingService;
        private readonly ItemService _itemService;
        private readonly CustomerService _customerService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemClassService _itemClassService;
        private readonly ChartOfAccountService _chartOfAccountService;

        /// <summary>
        /// The 17 transaction types edited as item settings; CreateDefaultValues adds an empty
        /// setting for each type that has no saved row.
        /// </summary>
        private readonly IList<DailyTransactionType> _types = new List<DailyTransactionType>
        {
            DailyTransactionType.CustomerPayment,
            DailyTransactionType.SalesTaxAdjustment,
            DailyTransactionType.SalesDiscountAdjustment,
            DailyTransactionType.BinAdjustmentIncrease,
            DailyTransactionType.BinAdjustmentDecrease,
            DailyTransactionType.PriceAdjustmentIncrease,
            DailyTransactionType.PriceAdjustmentDecrease,
            DailyTransactionType.PayOut,
            DailyTransactionType.PayIn,
            DailyTransactionType.VendorPayment,
            DailyTransactionType.VendorPrepay,
            DailyTransactionType.MemberSalesOverride,
            DailyTransactionType.Cash,
            DailyTransactionType.CashBack,
            DailyTransactionType.Check,
            DailyTransactionType.CreditCard,
            DailyTransactionType.DebitCard
        };

        /// <summary>
        /// Types edited as chart-of-account settings; loaded settings are split on whether their
        /// type is in this list.
        /// </summary>
        private readonly IList<DailyTransactionType> _chartOfAccountTypes = new List<DailyTransactionType>
        {
            DailyTransactionType.OtherIncome,
            DailyTransactionType.OtherExpense
        };

        public DailyEcpTransactionTypeSettingsViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, DailyTransactionTypeSettingService transactionTypeSettingService, ItemService itemService, CustomerService customerService, MessageDialog messageDialog, ItemClassService itemClassService, ChartOfAccountService chartOfAccountService) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _transactionTypeSettingService = transactionTypeSettingService;
            _itemService = itemService;
            _customerService = customerService;
            _messageDialog = messageDialog;
            _itemClassService = itemClassService;
            _chartOfAccountService = chartOfAccountService;
        }

        public ObservableCollection<DailyEcpTransactionTypeSettingsCustomerViewModel> TabCustomers
        {
            get => _tabCustomers;
            set => SetProperty(() => TabCustomers, ref _tabCustomers, value);
        }

        public DailyEcpTransactionTypeSettingsCustomerViewModel TabSelectedCustomer
        {
            get => _tabSelectedCustomer;
            // The setter runs SetCustomerTabInternal fire-and-forget. The new tab is stored before
            // that method's first await, so the getter returns it at once, but its settings arrive
            // only after the service call completes.
            set => SetCustomerTab(value).Forget();
        }

        public ObservableCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }
        /// <summary>
        /// False when no tab is selected; it switches off the required rule on SelectedCustomer for
        /// the default tab.
        /// </summary>
        public bool IsDefault => TabSelectedCustomer?.Default ?? false;


        [RequiredRule(IsDisableValidationProperty = nameof(IsDefault))]
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // Goes through SetCustomer, which also passes the new customer to the tab that held
            // the previous one.
            set => SetCustomer(value).Forget();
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
        public bool IsEnabledSelectCustomer
        {
            get => _isEnabledSelectWarehouse;
            set => SetProperty(() => IsEnabledSelectCustomer, ref _isEnabledSelectWarehouse, value);
        }
        public ObservableRangeCollection<SellingItemModel> Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }
        public bool IsEnableDefault
        {
            get => _isEnableDefault;
            set => SetProperty(() => IsEnableDefault, ref _isEnableDefault, value);
        }
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value);
        }
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemClassByNameCommand => GetAsyncCommand(() => SearchItemClassByNameCommand, SearchItemClassByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);
        public SimpleAsyncDelegateCommand AddNewCustomerCommand => GetAsyncCommand(() => AddNewCustomerCommand, AddNewCustomerSettings);
        /// <summary>
        /// The command is enabled only while the selected tab's own SaveCommand can run, so with no
        /// tab selected CanSave returns false.
        /// </summary>
        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);
        public AsyncDelegateCommand<long?> DeleteByCustomerCommand => GetAsyncCommand(() => DeleteByCustomerCommand, DeleteByCustomer);

        public SimpleAsyncDelegateCommand DeleteDefaultCommand => GetAsyncCommand(() => DeleteDefaultCommand, DeleteDefault);

        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);

        /// <summary>
        /// Clears the field directly instead of going through SetCustomer, so no tab's Customer is
        /// changed; only the binding is told about the change.
        /// </summary>
        public void CleareCustomer()
        {
            _selectedCustomer = null;
            RaisePropertyChanged(() => SelectedCustomer);
        }

        private void Save(BaseChildControl childControl)
        {
            TabSelectedCustomer.SaveCommand.Execute(childControl);
        }

        private bool CanSave(BaseChildControl childControl)
        {
            return TabSelectedCustomer?.SaveCommand?.CanExecute(childControl) == true;

        }

        /// <summary>
        /// Rebuilds all tabs from the service. Setting TabCustomers to null first makes bindings
        /// drop the old tabs before the new collection is assigned.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            TabCustomers = null;
            var customers = await _transactionTypeSettingService.LoadCustomersWithSettings(CustomerType.Ecp);
            var tabCustomers = customers.Select(x =>
            {
                var customervm = DependencyLocatorBase.DependencyContainer.Resolve<DailyEcpTransactionTypeSettingsCustomerViewModel>();
                customervm.Customer = x;
                customervm.Id = x.Id;
                customervm.Default = x.IsDefault;
                customervm.ParentViewModel = this;
                return customervm;
            }).ToList();
            TabCustomers = new ObservableCollection<DailyEcpTransactionTypeSettingsCustomerViewModel>(tabCustomers);
            // OrderByDescending on Default puts the default tab first (true sorts above false), so
            // it is selected when present; otherwise the first customer is. The assignment starts
            // the settings load without awaiting it.
            TabSelectedCustomer = TabCustomers.OrderByDescending(x => x.Default).FirstOrDefault();
            // Creating a default is allowed only while no loaded customer is marked as default.
            IsEnableDefault = !customers.Any(x => x.IsDefault);
            // With no saved settings at all, a placeholder tab is added so the view always has a
            // tab to edit.
            if (!tabCustomers.Any())
            {
                await AddCustomer(null);
            }
            return await base.InitializeInternal();
        }

        /// <summary>
        /// The tab is looked up by the current SelectedCustomer before the field is overwritten.
        /// Doing the lookup after SetProperty would search for the new value and miss the tab. The
        /// method never awaits, so it finishes synchronously.
        /// </summary>
        private async Task<bool> SetCustomer(CustomerShortDto dto)
        {
            var tab = TabCustomers.FirstOrDefault(x => x.Customer == SelectedCustomer);
            SetProperty(() => SelectedCustomer, ref _selectedCustomer, dto);
            if (tab != null)
            {
                tab.Customer = dto;
            }

            return true;
        }

        private async Task AddNewCustomerSettings()
        {
            await AddCustomer(null);
        }

        /// <summary>
        /// Called with null to add an empty tab. If an unsaved, non-default tab (null Id) already
        /// exists, nothing is added and a completed true task is returned, which keeps to one
        /// placeholder at a time.
        /// </summary>
        private Task<bool> AddCustomer(CustomerShortDto model)
        {
            if (model == null)
            {
                if (TabCustomers.Any(x => x.Id == null && !x.Default))
                {
                    return Task.FromResult(true);
                }
            }

            if (model == null)
            {
                model = new CustomerShortDto
                {
                    Name = SelectCustomer,
                };
            }

            // The new tab keeps its Id and Default unset, so SetCustomerTabInternal treats it as
            // unsaved and skips the service load.
            var customerTab = DependencyLocatorBase.DependencyContainer.Resolve<DailyEcpTransactionTypeSettingsCustomerViewModel>();
            customerTab.Customer = model;
            customerTab.ParentViewModel = this;
            TabCustomers.Add(customerTab);

            // Selecting the new tab returns its load task, so callers that await AddCustomer wait
            // until its settings lists are filled.
            return SetCustomerTab(customerTab);
        }

        private async Task<bool> SetCustomerTab(DailyEcpTransactionTypeSettingsCustomerViewModel customerTab)
        {
            return await SetCustomerTabInternal(customerTab);
        }

        /// <summary>
        /// Example: a saved customer with rows for Cash and OtherIncome gives itemSettings [Cash]
        /// and chartOfAccountSettings [OtherIncome]; CreateDefaultValues then adds the other 16
        /// item types and OtherExpense before both lists are sorted.
        /// </summary>
        private async Task<bool> SetCustomerTabInternal(DailyEcpTransactionTypeSettingsCustomerViewModel customerTab)
        {
            SetProperty(() => TabSelectedCustomer, ref _tabSelectedCustomer, customerTab);

            var typeList = _types;
            var chartOfAccountTypes = _chartOfAccountTypes;

            // For an unsaved tab these lists start from whatever settings the tab already holds,
            // so edits made on a placeholder survive reselecting it.
            var itemSettingsVM = customerTab?.Settings?.ToList() ?? new List<DailyTransactionTypeSettingItemViewModel>();
            var chartOfAccountSettingsVM = customerTab?.ChartOfAccountsSettings?.ToList() ?? new List<DailyTransactionTypeSettingChartOfAccountViewModel>();
            // Settings are loaded only for a saved customer or for the default tab, whose null Id
            // is passed through to LoadByCustomer.
            if (customerTab?.Id != null || customerTab?.Default == true)
            {
                var settingsByCustomer = await _transactionTypeSettingService.LoadByCustomer(customerTab?.Id, CustomerType.Ecp);
                var itemSettings = settingsByCustomer.Where(x => !chartOfAccountTypes.Contains(x.TransactionType)).ToList();
                var chartOfAccountSettings = settingsByCustomer.Where(x => chartOfAccountTypes.Contains(x.TransactionType)).ToList();
                MapSettings(out itemSettingsVM, out chartOfAccountSettingsVM, itemSettings, chartOfAccountSettings);
                // Falls back to the first loaded setting that carries a customer (or item class)
                // when the tab has none. The customer is locked for loaded tabs so a saved tab
                // cannot be moved to another customer.
                SelectedCustomer = customerTab?.Customer ?? settingsByCustomer.FirstOrDefault(x => x.Customer != null)?.Customer;
                SelectedItemClass = customerTab?.ItemClass ?? settingsByCustomer.FirstOrDefault(x => x.ItemClass != null)?.ItemClass;
                IsEnabledSelectCustomer = false;
            }
            else
            {
                // An unsaved tab starts with no customer or item class and lets the user choose
                // the customer.
                SelectedCustomer = null;
                SelectedItemClass = null;
                IsEnabledSelectCustomer = true;
            }

            CreateDefaultValues(typeList, chartOfAccountTypes, itemSettingsVM, chartOfAccountSettingsVM);
            // Sorts by the OrderAttribute on each transaction type's enum value; a type without
            // the attribute yields null, which sorts ahead of any value.
            itemSettingsVM = itemSettingsVM.OrderBy(x => AttributeHelper.GetAttributes<OrderAttribute>(x.Model.TransactionType)?.Order).ToList();
            chartOfAccountSettingsVM = chartOfAccountSettingsVM.OrderBy(x => AttributeHelper.GetAttributes<OrderAttribute>(x.Model.TransactionType)?.Order).ToList();
            // With a null tab the lists are still built but are not stored anywhere.
            if (customerTab != null)
            {
                customerTab.Settings = new ObservableCollection<DailyTransactionTypeSettingItemViewModel>(itemSettingsVM);
                customerTab.ChartOfAccountsSettings = new ObservableCollection<DailyTransactionTypeSettingChartOfAccountViewModel>(chartOfAccountSettingsVM);
            }
            return true;
        }

        /// <summary>
        /// Wraps each loaded DTO in a container-resolved setting view model. The out parameters
        /// replace the caller's lists, so settings the tab held before loading are dropped.
        /// </summary>
        private void MapSettings(out List<DailyTransactionTypeSettingItemViewModel> itemSettingsVM, out List<DailyTransactionTypeSettingChartOfAccountViewModel> chartOfAccountSettingsVM, List<DailyTransactionTypeSettingDto> itemSettings, List<DailyTransactionTypeSettingDto> chartOfAccounts)
        {
            itemSettingsVM = itemSettings.Select(x =>
            {
                var settingVM = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingItemViewModel>();
                settingVM.Model = x;
                return settingVM;
            }).ToList();

            chartOfAccountSettingsVM = chartOfAccounts.Select(x =>
            {
                var settingVM = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingChartOfAccountViewModel>();
                settingVM.Model = x;
                return settingVM;
            }).ToList();
        }

        /// <summary>
        /// Adds items to the given lists in place and leaves existing entries alone. New entries go
        /// to the end until the caller sorts the lists, and each one wraps a fresh DTO that has
        /// only its TransactionType set.
        /// </summary>
        private void CreateDefaultValues(IList<DailyTransactionType> typeList, IList<DailyTransactionType> chartOfAccountTypes, List<DailyTransactionTypeSettingItemViewModel> itemSettingsVM, List<DailyTransactionTypeSettingChartOfAccountViewModel> chartOfAccountSettingsVM)
        {
            foreach (var transactionType in typeList)
            {
                if (itemSettingsVM.FirstOrDefault(x => x.Model.TransactionType == transactionType) == null)
                {
                    var item = new DailyTransactionTypeSettingDto();
                    item.TransactionType = transactionType;

                    var settingVM = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingItemViewModel>();
                    settingVM.Model = item;
                    itemSettingsVM.Add(settingVM);
                }
            }
            foreach (var transactionType in chartOfAccountTypes)
            {
                if (chartOfAccountSettingsVM.FirstOrDefault(x => x.Model.TransactionType == transactionType) == null)
                {
                    var item = new DailyTransactionTypeSettingDto();
                    item.TransactionType = transactionType;

                    var settingVM = DependencyLocatorBase.DependencyContainer.Resolve<DailyTransactionTypeSettingChartOfAccountViewModel>();
                    settingVM.Model = item;
                    chartOfAccountSettingsVM.Add(settingVM);
                }
            }
        }

        /// <summary>
        /// Customers that already have a saved tab (non-null Id) are filtered out so a customer
        /// cannot get two tabs. The filter is applied after paging, so a page can hold fewer than
        /// Take results, and the result is false when every customer on a page already has a tab.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, false, null, null, true, false, false, true);

            var exists = TabCustomers.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();

            customers = customers.Where(x => !exists.Contains(x.Id.Value)).ToArray();

            // A Skip of zero starts a new search and replaces the list; later pages are appended
            // to it.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        /// <summary>
        /// Maps the generic search filter onto an item class filter by name and pages through the
        /// results, replacing the list on the first page and appending after that.
        /// </summary>
        private async Task<bool> SearchItemClassByName(SearchFilterModel filter)
        {
            var fltr = new ItemClassesFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
            };
            var itemClasses = await _itemClassService.Search(fltr);

            if (filter.Skip == 0)
            {
                ItemClasses = new ObservableRangeCollection<ItemClassDto>(itemClasses);
            }
            else
            {
                ItemClasses.AddRange(itemClasses);
            }

            return itemClasses.Any();
        }

        /// <summary>
        /// Searches only items with the selling-item unit-of-measure type and includes assembly
        /// items; the result tells the caller whether this page returned anything.
        /// </summary>
        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.SellingItem,
                IncludeAssemblyItems = true
            });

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

        /// <summary>
        /// A refresh re-runs the full initialization, so every tab is rebuilt from the service and
        /// unsaved placeholder tabs are discarded.
        /// </summary>
        protected override async Task RefreshDataInternal(bool extertalRefresh = false)
        {
            await Initialize();
        }

        /// <summary>
        /// A null id selects the default-deletion wording in the confirmation, and the service
        /// delete runs only when there is a customer id.
        /// </summary>
        private async Task<bool> DeleteByCustomer(long? id)
        {
            if (ConfirmDelete(id == null))
            {
                if (id != null)
                {
                    await _transactionTypeSettingService.DeleteByCustomers(id.Value, CustomerType.Ecp);
                }
                var customerTab = TabCustomers.Where(x => x.Id != id).FirstOrDefault();
                TabSelectedCustomer = customerTab;
                _tabCustomers.Remove(customerTab);
                // Removing the last tab adds a placeholder, so the tab list is never left empty.
                if (!TabCustomers.Any())
                {
                    await AddCustomer(null);
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the default settings on the service by passing a null customer id, then removes
        /// the first tab that has no Id.
        /// </summary>
        private async Task<bool> DeleteDefault()
        {
            if (ConfirmDelete(true))
            {
                await _transactionTypeSettingService.DeleteByCustomers(null, CustomerType.Ecp);
                var customerTab = TabCustomers.Where(x => !x.Id.HasValue).FirstOrDefault();
                TabSelectedCustomer = customerTab;
                _tabCustomers.Remove(customerTab);
                if (!TabCustomers.Any())
                {
                    await AddCustomer(null);
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a modal Yes/No question; only Yes returns true, and any other answer cancels the
        /// delete. The flag picks the default-settings message over the per-customer one.
        /// </summary>
        private bool ConfirmDelete(bool defaultStore = false)
        {
            return _messageDialog.Show(defaultStore ? Dictionary.DailyTransactionSettingConfirmDefaultDelete : Dictionary.DailyTransactionSettingConfirmCustomerDelete, MessageType.Question, MessageBoxButton.YesNo)
                    == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Pages chart-of-account search results with the same rule as the other searches: a Skip
        /// of zero replaces the list and later pages are appended.
        /// </summary>
        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            var chartOfAccounts = await _chartOfAccountService.SearchByName(accountName);

            if (accountName.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(chartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(chartOfAccounts);
            }

            return chartOfAccounts.Any();
        }
    }
}
