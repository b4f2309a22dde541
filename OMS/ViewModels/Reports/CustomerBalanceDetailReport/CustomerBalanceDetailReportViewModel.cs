/*
 * Drives a customer balance detail report: it gathers filter choices (end date, customer, sales
 * reps, customer types, warehouses, invoice inclusion flags and aging buckets) and copies them
 * into the shared Filter in ApplySearchParams before a search or export. MapSearchResultToItems
 * turns the flat server rows into item view models. After each page, BuildGroupChildren links
 * headers to their children by indent level, and the expand and collapse methods set IsVisible
 * flags that a CollectionView filter on Items reads, so the grid shows only visible rows. A
 * super-admin mismatch mode loads customers whose stored and live balances differ, limits the
 * search to those customer IDs, and marks header and document rows with stored, live and
 * difference values. InitViewParamsInternal stores incoming IDs in fields that InitializeInternal
 * later resolves against the loaded lookup lists, so it has to run first.
 */
using System.Linq.Expressions;
using DevExpress.XtraPrinting;
using OMS.Client.Data.Core;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Reports.CustomerBalanceDetailReport;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Models;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Reports;
using OMS.Remote.Services.User;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Server.ApiResponse.Shared;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Extensions;

namespace OMS.ViewModels.Reports.CustomerBalanceDetailReport
{
	public partial class CustomerBalanceDetailReportViewModel : BaseSalesRepReportViewModel
		<CustomerBalanceDetailReportItemDto, CustomerBalanceDetailFilter, CustomerBalanceDetailReportItemViewModel>
	{
		/// <summary>
		/// Services are injected once in the constructor; _reportService is the same instance that
		/// is also handed to the base class.
		/// </summary>
		private readonly CustomerService _customerService;
		private readonly ReportDataSourceService _reportService;
		private readonly CustomerTypeService _customerTypeService;
		private readonly WarehouseService _warehouseService;
		private readonly DialogHelper _dialogHelper;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
		private ObservableRangeCollection<CustomerShortDto> _customers;
		private CustomerShortDto _selectedCustomer;
		private bool _onlyOpenBalance;
		private bool _isCollectionReport;
		/// <summary>
		/// Customer passed in through the "InputModel" view parameter; InitializeInternal copies it
		/// to SelectedCustomer and loads at once when it has an Id.
		/// </summary>
		private CustomerShortDto _customer;
		/// <summary>
		/// The _init* fields hold IDs and the date range from an incoming
		/// CustomerBalanceDetailFilter; InitializeInternal maps them to selected objects once the
		/// lookup lists are loaded.
		/// </summary>
		private IList<long> _initSalesRepIds;
		private IList<long> _initAltSalesRepIds;
		private CustomerTransactionBalancesDto _counters;
		private DateRange _initDateRange;
		private IList<long> _initCustomerTypeIds;
		private IList<long> _initWarehouseIds;
		private bool _selectAll;
		private bool _includeProformaInvoices;
		private bool _includeInReviewInvoices;
		/// <summary>
		/// Company settings defaults, used when no filter was passed in and restored by
		/// ClearFilter.
		/// </summary>
		private bool _includeProformaInvoicesDefault;
		private bool _includeInReviewInvoicesDefault;
		private bool _excludeInReviewInvoicesFromPaymentTransactions;
		private bool _excludeChildren;
		/// <summary>
		/// True when the view was opened with an "InputFilterParams" filter; it stops the settings
		/// defaults from overwriting the proforma and in-review flags that filter carried.
		/// </summary>
		private bool _initByFilterParam;
		private bool _showCurrent;
		private bool _showBalance31;
		private bool _showBalance50;
		private bool _showBalance60;
		private bool _showBalance80;
		private bool _showBalance90;
		private bool _showBalanceOver90;
		private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
		private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
		private ObservableRangeCollection<WarehouseDto> _warehouses;
		private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
		private bool _showCustomerDisplayNameOnReports;
		/// <summary>
		/// Mismatch mode flag; when true it changes the page size, the item count and the search
		/// parameters, and ClearFilter sets it back to false.
		/// </summary>
		private bool _showMismatchOnly;
		/// <summary>
		/// Maps CustomerId to its stored-versus-live balance summary. The document map below groups
		/// document-level mismatches by CustomerId, and _mismatchCustomerIds is the list the
		/// mismatch search is limited to; all three are null outside mismatch mode.
		/// </summary>
		private Dictionary<long, CustomerBalanceMismatchDto> _mismatchMap;
		private Dictionary<long, IList<CustomerBalanceDocumentMismatchDto>> _documentMismatchMap;
		private IList<long> _mismatchCustomerIds;
		/// <summary>
		/// Number of rows loaded in the current search; reset when Filter.Skip is 0 and increased
		/// by every page, and used as the item count in mismatch mode.
		/// </summary>
		private int _realDbRowCount;
		/// <summary>
		/// Starts true, so a first load shows every row expanded.
		/// </summary>
		private bool _isAllExpanded = true;

		public CustomerBalanceDetailReportViewModel(ViewParams viewParams, ReportDataSourceService reportService,
			NavigationManager navigationManager, Messenger messenger, SalesRepresentativeService salesRepService,
			SecurityManager securityManager,
			ColumnSelectorViewModel columnSelector, DialogHelper dialogHelper,
			ListFilterDateRequiredViewModel listFilterDate, ITransactionNavigationHelper transactionNavigationHelper,
			InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
			CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
			CustomerService customerService,
			ECommerceChannelService eCommerceChannelService,
			ICheckAdminVerificationManager checkAdminVerificationManager,
			CustomerTypeService customerTypeService,
			WarehouseService warehouseService,
			CompanySettingsProvider companySettingsProvider,
			DynamicDictionaryService dynamicDictionaryService,
			ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
			UserService userService,
			NavigationExplorer navigationExplorer)
			: base(viewParams, reportService, navigationManager, messenger, salesRepService, securityManager,
				eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService,
				navigationExplorer)
		{
			ColumnSelector = columnSelector;
			_customerService = customerService;
			_reportService = reportService;
			_dialogHelper = dialogHelper;
			_transactionNavigationHelper = transactionNavigationHelper;
			_checkAdminVerificationManager = checkAdminVerificationManager;
			_customerTypeService = customerTypeService;
			_warehouseService = warehouseService;
			_companySettingsProvider = companySettingsProvider;

			ListFilterDate = listFilterDate;
			ListFilterDate.ParentViewModel = this;

			// The quick-view panels are kept so ShowQuickView can switch between them and
			// DestroyInternal can tear them down.
			InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
			CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
		}

		public DelegateCommand OpenOrderEditCommand
		{
			// Each command getter hands its own property expression and handler to GetCommand or
			// GetAsyncCommand; the handlers are the private methods further down.
			get { return GetCommand(() => OpenOrderEditCommand, OpenOrderEdit); }
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
					() => SearchCustomersByNameCommand, SearchCustomersByName);
			}
		}

		public SimpleAsyncDelegateCommand ExportExcelCommand
		{
			get
			{
				return GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);
			}
		}

		public DelegateCommand ShowQuickViewCommand
		{
			get { return GetCommand(() => ShowQuickViewCommand, ShowQuickView); }
		}

		public AsyncDelegateCommand<CustomerBalanceDetailReportItemViewModel> RecalculateCustomerBalanceCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<CustomerBalanceDetailReportItemViewModel>,
					CustomerBalanceDetailReportItemViewModel>(() => RecalculateCustomerBalanceCommand,
					RecalculateCustomerBalance);
			}
		}

		public AsyncDelegateCommand<CustomerBalanceDetailReportItemViewModel> CopyMissingTransactionsCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<CustomerBalanceDetailReportItemViewModel>,
					CustomerBalanceDetailReportItemViewModel>(() => CopyMissingTransactionsCommand,
					CopyMissingTransactions);
			}
		}

		public SimpleAsyncDelegateCommand ToggleExpandAllCommand
		{
			get { return GetAsyncCommand(() => ToggleExpandAllCommand, ToggleExpandAll); }
		}

		public DelegateCommand ToggleGroupCommand
		{
			get
			{
				// The clicked row arrives as the command parameter and is passed to
				// ToggleGroupExpansion.
				return GetCommand<DelegateCommand, CustomerBalanceDetailReportItemViewModel>(() => ToggleGroupCommand,
					ToggleGroupExpansion);
			}
		}

		public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

		public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

		public ListFilterDateRequiredViewModel ListFilterDate { get; set; }

		public ObservableRangeCollection<CustomerShortDto> Customers
		{
			get { return _customers; }
			set { _customers = value; RaisePropertyChanged(() => Customers); }
		}

		public CustomerShortDto SelectedCustomer
		{
			get { return _selectedCustomer; }
			set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
		}

		public bool OnlyOpenBalance
		{
			get { return _onlyOpenBalance; }
			set { _onlyOpenBalance = value; RaisePropertyChanged(() => OnlyOpenBalance); }
		}

		public bool IncludeProformaInvoices
		{
			get { return _includeProformaInvoices; }
			set { _includeProformaInvoices = value; RaisePropertyChanged(() => IncludeProformaInvoices); }
		}

		public bool IncludeInReviewInvoices
		{
			get { return _includeInReviewInvoices; }
			set { _includeInReviewInvoices = value; RaisePropertyChanged(() => IncludeInReviewInvoices); }
		}

		public bool ExcludeInReviewInvoicesFromPaymentTransactions
		{
			// Read-only; its value is set only from an incoming filter in InitViewParamsInternal
			// and is false otherwise.
			get { return _excludeInReviewInvoicesFromPaymentTransactions; }
		}

		public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
		{
			get { return _customerTypes; }
			set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
		}

		public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
		{
			get { return _selectedCustomerTypes; }
			set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
		}

		public ObservableRangeCollection<WarehouseDto> Warehouses
		{
			get { return _warehouses; }
			set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
		}

		public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
		{
			get { return _selectedWarehouses; }
			set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
		}

		public CustomerTransactionBalancesDto Counters
		{
			get { return _counters; }
			set { _counters = value; RaisePropertyChanged(() => Counters); }
		}

		public bool IsCollectionReport
		{
			get { return _isCollectionReport; }
			set { _isCollectionReport = value; RaisePropertyChanged(() => IsCollectionReport); }
		}

		public override bool AutoLoadOnInit
		{
			// Returning false also lets InitializeInternal run its own load, which it does only
			// when a customer was passed in.
			get { return false; }
		}

		public bool SelectAll
		{
			// No setter; SelectionChanged and ClearFilter write the backing field and raise the
			// change themselves.
			get { return _selectAll; }
		}

		public bool IsAllExpanded
		{
			get { return _isAllExpanded; }
			set { _isAllExpanded = value; RaisePropertyChanged(() => IsAllExpanded); }
		}

		public bool ShowCurrent
		{
			// Each Show* flag is copied to the matching aging bucket flag on Filter; all of them
			// default to true when no filter is passed in and after ClearFilter.
			get { return _showCurrent; }
			set { _showCurrent = value; RaisePropertyChanged(() => ShowCurrent); }
		}

		public bool ShowBalance31
		{
			get { return _showBalance31; }
			set { _showBalance31 = value; RaisePropertyChanged(() => ShowBalance31); }
		}

		public bool ShowBalance50
		{
			get { return _showBalance50; }
			set { _showBalance50 = value; RaisePropertyChanged(() => ShowBalance50); }
		}

		public bool ShowBalance60
		{
			get { return _showBalance60; }
			set { _showBalance60 = value; RaisePropertyChanged(() => ShowBalance60); }
		}

		public bool ShowBalance80
		{
			get { return _showBalance80; }
			set { _showBalance80 = value; RaisePropertyChanged(() => ShowBalance80); }
		}

		public bool ShowBalance90
		{
			get { return _showBalance90; }
			set { _showBalance90 = value; RaisePropertyChanged(() => ShowBalance90); }
		}

		public bool ShowBalanceOver90
		{
			get { return _showBalanceOver90; }
			set { _showBalanceOver90 = value; RaisePropertyChanged(() => ShowBalanceOver90); }
		}

		public bool ShowCustomerDisplayNameOnReports
		{
			get { return _showCustomerDisplayNameOnReports; }
		}

		public bool IsSuperAdmin
		{
			// False when there is no current user.
			get { return SecurityManager.CurrentUser?.IsSuperAdmin ?? false; }
		}

		public bool ShowMismatchOnly
		{
			get { return _showMismatchOnly; }
		}

		#region Item Checkbox

		public void SelectionChanged()
		{
			// Update SelectAll property based on selection state
			_selectAll = Items.Where(x => x.IsSelectable).All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll, false, true);
			this.RaiseCanExecuteChanged();
		}

		#endregion

		public override object GetHashId(ViewParams viewParams)
		{
			// A new Guid on every call, so each opened instance gets a different id.
			return Guid.NewGuid();
		}

		protected override void InitViewParamsInternal()
		{
			// Writes straight to backing fields, so no change notifications are raised here;
			// InitializeInternal applies the stored values once the lookups exist.
			base.InitViewParamsInternal();

			if (ViewParams.HasValue<CustomerBalanceDetailFilter>("InputFilterParams"))
			{
				CustomerBalanceDetailFilter filter = ViewParams.Get<CustomerBalanceDetailFilter>("InputFilterParams");

				_initByFilterParam = true;
				_initDateRange = new DateRange
				{
					StartDate = filter.DateFrom,
					EndDate = filter.DateTo,
				};
				_initSalesRepIds = filter.SalesRepIds;
				_initAltSalesRepIds = filter.AltSalesRepIds;
				_onlyOpenBalance = filter.OpenBalanceOnly;
				_excludeInReviewInvoicesFromPaymentTransactions = filter.ExcludeInReviewInvoicesFromPaymentTransactions;
				_excludeChildren = filter.ExcludeChildren;
				_includeProformaInvoices = filter.IncludeProformaInvoices;
				_includeInReviewInvoices = filter.IncludeInReviewInvoices;
				_initCustomerTypeIds = filter.CustomerTypeIds;
				_showCurrent = filter.ShowCurrent;
				_showBalance31 = filter.ShowBalance31;
				_showBalance50 = filter.ShowBalance50;
				_showBalance60 = filter.ShowBalance60;
				_showBalance80 = filter.ShowBalance80;
				_showBalance90 = filter.ShowBalance90;
				_showBalanceOver90 = filter.ShowBalanceOver90;
				_initWarehouseIds = filter.WarehouseIds;
			}
			else
			{
				// With no incoming filter, only open balances are shown and every aging bucket is
				// on.
				_onlyOpenBalance = true;
				_showCurrent = true;
				_showBalance31 = true;
				_showBalance50 = true;
				_showBalance60 = true;
				_showBalance80 = true;
				_showBalance90 = true;
				_showBalanceOver90 = true;
				// All -> we leave empty collection
				_initWarehouseIds = new List<long>();
			}

			if (ViewParams.HasValue<CustomerShortDto>("InputModel"))
			{
				// Only stored here; InitializeInternal copies it to SelectedCustomer.
				_customer = ViewParams.Get<CustomerShortDto>("InputModel");
			}

			if (ViewParams.HasValue<bool>("IsCollectionReport"))
			{
				IsCollectionReport = ViewParams.Get<bool>("IsCollectionReport");
			}
		}

		private async Task SetWarehouseInternal(IList<long> warehouseIds)
		{
			// Loads every warehouse, keeps the full list as Warehouses and selects those whose Id
			// is in warehouseIds. Example: ids [3, 7] with warehouses 3 and 5 loaded selects only
			// warehouse 3. With no match the selection becomes an empty collection, not null.
			IList<WarehouseDto> warehouses = await _warehouseService.GetAll();

			// left here as a cache for later mapping
			Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

			var selectedWarehouses = warehouses.Where(x => warehouseIds.Any(y => y == x.Id)).ToList();

			if (selectedWarehouses.Any())
			{
				// selected warehouse is not set one by one because of inner implementation in datagrid
				// The SelectedItem of Dropdown can get out of sync
				SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
			}
			else
			{
				SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
			}
		}

		protected override async Task<bool> InitializeInternal()
		{
			// The order below matters: sales reps, customer types, warehouses and settings load
			// before the saved IDs are matched against them, and the base initialization runs only
			// after all filter state is set.
			await InvoiceQuickViewDetailedPanel.Initialize();
			await CustomerCreditQuickViewDetailedPanel.Initialize();

			// default date - End will be set here
			ListFilterDate.DisableDateValidation = true;

			if (_initDateRange != null)
			{
				// Only the end date of the incoming range is used, because the date filter holds a
				// single date.
				ListFilterDate.SelectedDate = _initDateRange?.EndDate;
			}

			await ListFilterDate.Initialize();

			// Sales reps
			await InitializeSalesRepsInternal();

			// Incoming sales rep IDs are applied only when the user may change the sales rep;
			// alternative rep IDs are applied regardless.
			if (CanChangeSalesRep)
			{
				if (_initSalesRepIds?.Count > 0)
				{
					// IDs with no matching rep are dropped silently.
					List<SalesRepresentativeDto> selectedSalesReps =
						SalesReps.WhereInBy(_initSalesRepIds, (rep, id) => rep.Id == id).ToList();

					SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
				}
			}

			if (_initAltSalesRepIds?.Count > 0)
			{
				List<SalesRepresentativeDto> selectedAltReps =
					AltSalesReps.WhereInBy(_initAltSalesRepIds, (rep, id) => rep.Id == id).ToList();

				SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedAltReps);
			}

			// Customer types
			IList<CustomerTypeDto> allCustomerTypes = await _customerTypeService.GetAll();

			List<CustomerTypeDto> customerTypes = allCustomerTypes.ToList();
			// A synthetic entry with Id -1 lets the user choose customers that have no type; it is
			// sent through CustomerTypeIds like any other id.
			customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
			CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

			// display options
			CompanySettingsDto settings = await _companySettingsProvider.Get();
			_showCustomerDisplayNameOnReports = settings.ShowCustomerDisplayNameOnReports;

			// selected customer
			if (_customer != null)
			{
				SelectedCustomer = _customer;
			}

			// Customer types by default from filter
			if (_initCustomerTypeIds?.Any() == true)
			{
				// Only entries with an Id can match, and an incoming -1 selects the synthetic
				// no-type entry.
				List<CustomerTypeDto> selectedCustomerTypes =
					customerTypes.Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value)).ToList();

				SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
			}

			// Warehouse
			if (_initWarehouseIds?.Count > 0)
			{
				await SetWarehouseInternal(warehouseIds: _initWarehouseIds);
			}
			else
			{
				// Without incoming warehouse IDs nothing is selected. The list is limited to Store
				// allocation when ShowWarehouseTypeStoreInStoreDropdown is off; otherwise null is
				// passed as the allocation type.
				IList<WarehouseDto> warehouses = await _warehouseService.GetAllByAllocationType(
					warehouseAllocationType: !settings.ShowWarehouseTypeStoreInStoreDropdown
						? WarehouseAllocationType.Store
						: null);

				// left here as a cache for later mapping
				Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
			}

			// Proforma invoices
			_includeProformaInvoicesDefault = settings.IncludeProformaInvoicesInCustomerBalance;

			// In Review invoices
			_includeInReviewInvoicesDefault = settings.IncludeInReviewInvoicesInCustomerBalance;

			// Settings defaults apply only when no filter was passed in, so a filter's own
			// proforma and in-review choices are kept.
			if (_initByFilterParam == false)
			{
				_includeProformaInvoices = _includeProformaInvoicesDefault;
				_includeInReviewInvoices = _includeInReviewInvoicesDefault;
			}

			// search
			await base.InitializeInternal();

			// Set after the base initialization; rows are ordered by customer name, ascending.
			Filter.OrderBy = "CustomerName";
			Filter.OrderDirection = OrderDirection.Ascending;

			// AutoLoadOnInit is always false here, so a passed-in customer with an Id is enough to
			// load at once.
			if (_customer?.Id != null && !AutoLoadOnInit)
			{
				await LoadInternal();
			}

			return true;
		}

		protected override long Take
		{
			get
			{
				// In mismatch mode a page is as large as DataConstants.MaxWhereInClauseQty;
				// otherwise the base page size applies.
				if (_showMismatchOnly)
				{
					return DataConstants.MaxWhereInClauseQty;
				}

				return base.Take;
			}
		}

		protected override int GetItemsCount()
		{
			// Counter in view = number of customer headers in the current page.
			// In mismatch mode, the API returns only mismatch customers, so real DB counter equals
			// the number of loaded rows and must be accumulated across infinite scroll loads.
			if (_showMismatchOnly)
			{
				return _realDbRowCount;
			}

			// Outside mismatch mode only level-0 customer headers are counted, so nested headers
			// and detail rows don't inflate the total; when Items is null the count is 0.
			return Items?.Count(x => x.RowType == CustomerBalanceDetailRowType.CustomerHeader && x.IndentLevel == 0) ?? 0;
		}

		protected override IEnumerable<CustomerBalanceDetailReportItemViewModel> MapSearchResultToItems(
			IEnumerable<CustomerBalanceDetailReportItemDto> items)
		{
			// Each DTO gets a new container-resolved item carrying its row type, cast from the
			// DTO's numeric RowType, plus its indent and group customer. SyntheticName is set only
			// when GroupName is present, while SyntheticBalance is always copied. The Select is
			// lazy, so the items are built when the base class enumerates them.
			return items.Select(x =>
			{
				var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomerBalanceDetailReportItemViewModel>();
				item.ParentViewModel = this;
				item.Model = x;
				item.RowType = (CustomerBalanceDetailRowType)x.RowType;
				item.IndentLevel = x.IndentLevel;
				item.GroupCustomerId = x.GroupCustomerId;

				if (x.GroupName != null)
				{
					item.SyntheticName = x.GroupName;
				}

				item.SyntheticBalance = x.GroupBalance;

				return item;
			});
		}

		protected override async Task<bool> ActionAfterMapping(IList<CustomerBalanceDetailReportItemViewModel> items)
		{
			// The base mapping step runs first; the row counter, the group links and the
			// visibility flags below depend on the new items.
			await base.ActionAfterMapping(items);

			// Reset the accumulator on a fresh search so repeat searches don't over-count.
			if (Filter.Skip == 0L)
			{
				_realDbRowCount = 0;
			}

			// Accumulate the number of rows loaded so far; increases as new pages are fetched.
			_realDbRowCount += items.Count;

			// Build group children references for hierarchical toggle
			BuildGroupChildren(Filter.Skip == 0L ? items : Items.Concat(items).ToList());

			// When not in "all expanded" mode, only show top-level group headers (category headers)
			if (!_isAllExpanded)
			{
				// Only the newly mapped items are adjusted; rows already loaded keep their current
				// visibility.
				foreach (CustomerBalanceDetailReportItemViewModel item in items)
				{
					if (item.RowType == CustomerBalanceDetailRowType.CustomerHeader)
					{
						// Start all group headers as collapsed
						item.IsGroupExpanded = false;

						// Only show level-0 headers (categories like "Current", "31-50 Days")
						// Lower-level headers are hidden until parent is expanded
						item.IsVisible = item.IndentLevel == 0;
					}
					else
					{
						// Detail rows hidden until their group is expanded
						item.IsVisible = false;
					}
				}
			}

			// Apply mismatch states if in mismatch mode (super admin only)
			if (_showMismatchOnly && IsSuperAdmin && _mismatchMap != null)
			{
				ApplyMismatchStatesToItems(items);
			}

			return true;
		}

		protected override Task ActionAfterLoad(bool concat, IEnumerable<CustomerBalanceDetailReportItemViewModel> concatItems)
		{
			// Set up the CollectionView filter on first load so only visible items are displayed.
			EnsureItemsFilter();

			return base.ActionAfterLoad(concat, concatItems);
		}

		private void EnsureItemsFilter()
		{
			// Puts the visibility predicate on the WPF default view of Items only while that view
			// has no filter, so calling this repeatedly never replaces an existing filter.
			var view = System.Windows.Data.CollectionViewSource.GetDefaultView(Items);

			if (view != null && view.Filter == null)
			{
				view.Filter = item => item is CustomerBalanceDetailReportItemViewModel vm && vm.IsVisible;
			}
		}

		private void RefreshItemsFilter()
		{
			// Ensure filter is set up (may be null if collection view was replaced)
			EnsureItemsFilter();
			// Refresh the DefaultView so the grid re-evaluates the filter
			var view = System.Windows.Data.CollectionViewSource.GetDefaultView(Items);
			// Changing IsVisible does not re-run the predicate by itself; Refresh makes the view
			// evaluate every item again.
			view?.Refresh();
		}

		protected override void ApplySearchParams()
		{
			// Copies the screen state into Filter before a search or an export; the base
			// parameters are applied first.
			base.ApplySearchParams();

			// In mismatch mode for super admin, use mismatch customer IDs
			if (_showMismatchOnly && IsSuperAdmin && _mismatchCustomerIds != null)
			{
				// In mismatch mode the search covers only the mismatch customer IDs. Every other
				// restriction is dropped: no end date, customer, rep, type or warehouse filter,
				// open balance only is off and all aging buckets are on, so every row of those
				// customers comes back.
				Filter.DateTo = null;
				Filter.CustomerId = null;
				Filter.CustomerIds = _mismatchCustomerIds;
				Filter.SalesRepIds = null;
				Filter.CustomerTypeIds = null;
				Filter.IncludeProformaInvoices = IncludeProformaInvoices;
				Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
				Filter.OpenBalanceOnly = false;
				Filter.ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions;
				Filter.ExcludeChildren = false;
				Filter.WarehouseIds = null;
				Filter.AltSalesRepIds = null;
				Filter.ShowCurrent = true;
				Filter.ShowBalance31 = true;
				Filter.ShowBalance50 = true;
				Filter.ShowBalance60 = true;
				Filter.ShowBalance80 = true;
				Filter.ShowBalance90 = true;
				Filter.ShowBalanceOver90 = true;
				return;
			}

			// CustomerIds must never leak from mismatch mode — clear it outside mismatch mode
			Filter.CustomerIds = null;
			Filter.DateTo = DateTimeHelper.CutFilterDate(ListFilterDate.SelectedDate);
			Filter.CustomerId = SelectedCustomer?.Id;
			// A null selection stays null; entries without an Id are skipped.
			Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
			Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
			Filter.IncludeProformaInvoices = IncludeProformaInvoices;
			Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
			Filter.OpenBalanceOnly = OnlyOpenBalance;
			Filter.ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions;
			Filter.ExcludeChildren = _excludeChildren;
			// Warehouse IDs are deduplicated and sent as an array.
			Filter.WarehouseIds =
				SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToArray();
			Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

			Filter.ShowCurrent = ShowCurrent;
			Filter.ShowBalance31 = ShowBalance31;
			Filter.ShowBalance50 = ShowBalance50;
			Filter.ShowBalance60 = ShowBalance60;
			Filter.ShowBalance80 = ShowBalance80;
			Filter.ShowBalance90 = ShowBalance90;
			Filter.ShowBalanceOver90 = ShowBalanceOver90;
		}

		protected override async Task RefreshCounters()
		{
			// Totals reflect whatever Filter currently holds, so they match the grid only after
			// ApplySearchParams has copied the screen state.
			Counters = await _reportService.LoadCustomerBalanceDetailReportTotals(Filter);
		}

		protected override async Task ClearFilter()
		{
			// Resets every input to the no-filter defaults of InitViewParamsInternal, with the
			// proforma and in-review flags taken from the company settings. It also leaves
			// mismatch mode, collapses nothing, and reloads the data at the end.
			await base.ClearFilter();

			OnlyOpenBalance = true;
			ListFilterDate.Clear();
			SelectedCustomer = null;
			_customer = null;
			IncludeProformaInvoices = _includeProformaInvoicesDefault;
			IncludeInReviewInvoices = _includeInReviewInvoicesDefault;
			ShowCurrent = true;
			ShowBalance31 = true;
			ShowBalance50 = true;
			ShowBalance60 = true;
			ShowBalance80 = true;
			ShowBalance90 = true;
			ShowBalanceOver90 = true;
			SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
			SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

			_selectAll = false;
			RaisePropertyChanged(nameof(SelectAll), false, true);
			
			// Back to expanded, so rows loaded by the following refresh start visible.
			_isAllExpanded = true;
			RaisePropertyChanged(nameof(IsAllExpanded), false, true);
			
			// Clear mismatch mode state
			_showMismatchOnly = false;
			RaisePropertyChanged(nameof(ShowMismatchOnly), false, true);
			_mismatchMap = null;
			_mismatchCustomerIds = null;
			_documentMismatchMap = null;
			
			// Clear mismatch CustomerIds from Filter so normal search doesn't use them
			Filter.CustomerIds = null;

			// Runs last, after every field and Filter.CustomerIds have been reset.
			await RefreshData();
		}

		#region Column Selector

		protected override async Task<bool> InitColumnPicker()
		{
			// Every column starts visible; only Due Date has a condition and is hidden for the
			// collection report. The choices are registered under the key
			// "CustomerBalanceDetailReportColumns".
			List<ColumnSelectorItemViewModel> columns = new List<ColumnSelectorItemViewModel>();

			void AddColumn(string name, Func<bool> visibilityCondition = null)
			{
				ColumnSelectorItemViewModel column =
					DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
				// The condition is passed along unchanged; a null condition means the column has
				// none.
				column.Map(name, true, visibilityCondition, null);
				columns.Add(column);
			}

			AddColumn("Customer");
			AddColumn("Customer Balance");
			AddColumn("Phone");
			AddColumn("Rep");
			AddColumn("Alternative Rep");
			AddColumn("Order Type");
			AddColumn("Order Date");
			AddColumn("Order Number");
			AddColumn("Order Total");
			AddColumn("Aging");
			AddColumn("Due Date", () => !IsCollectionReport);

			return await ColumnSelector.Init(columns, "CustomerBalanceDetailReportColumns", true);
		}

		#endregion

		protected override void DestroyInternal()
		{
			base.DestroyInternal();

			ColumnSelector?.Destroy();

			// Each panel is destroyed and set to null, so a second call skips it.
			if (InvoiceQuickViewDetailedPanel != null)
			{
				InvoiceQuickViewDetailedPanel.Destroy();
				InvoiceQuickViewDetailedPanel = null;
			}

			if (CustomerCreditQuickViewDetailedPanel != null)
			{
				CustomerCreditQuickViewDetailedPanel.Destroy();
				CustomerCreditQuickViewDetailedPanel = null;
			}
		}

		#region Customer/Document Group Expand-Collapse

		/// <summary>
		/// Toggles the expanded state of a group header.
		/// Sets the IsGroupExpanded and IsVisible flags, then refreshes the CollectionView filter.
		/// </summary>
		public void ToggleGroupExpansion(CustomerBalanceDetailReportItemViewModel groupHeader)
		{
			// Only header rows that already have GroupChildren, built by BuildGroupChildren, can
			// toggle; any other row is ignored.
			if ((groupHeader.RowType != CustomerBalanceDetailRowType.CustomerHeader &&
			     groupHeader.RowType != CustomerBalanceDetailRowType.DocumentHeader) ||
			    groupHeader.GroupChildren == null)
			{
				return;
			}

			// Collapsing also marks nested headers collapsed, so a later expand reveals one level
			// again rather than the whole subtree.
			bool expanding = !groupHeader.IsGroupExpanded;
			groupHeader.IsGroupExpanded = expanding;

			if (expanding)
			{
				// Show immediate children only — deeper levels stay hidden until their parent is expanded
				SetChildrenVisibility(groupHeader.GroupChildren, visible: true);
			}
			else
			{
				// Hide all descendants regardless of their expand states
				HideAllDescendants(groupHeader.GroupChildren);
			}

			RefreshItemsFilter();
		}

		/// <summary>
		/// Builds the GroupChildren references for all items using a stack-based approach.
		/// Items must be in hierarchical order (parent, children interleaved).
		/// </summary>
		private void BuildGroupChildren(IList<CustomerBalanceDetailReportItemViewModel> items)
		{
			// Walks the rows in order with a stack of open headers. A row pops headers until the
			// top has a smaller indent, except that Document rows never pop and a Detail row stops
			// at a header of equal indent. Headers get a new list, join the top header's list and
			// are pushed; other rows only join the top header's list. Rows before any header get
			// no parent.
			if (items == null || items.Count == 0)
			{
				return;
			}

			Stack<CustomerBalanceDetailReportItemViewModel> stack =
				new Stack<CustomerBalanceDetailReportItemViewModel>();

			foreach (CustomerBalanceDetailReportItemViewModel item in items)
			{
				// Pop stack until we find the right parent for this item
				while (stack.Count > 0)
				{
					// Example with indents CustomerHeader 0, CustomerHeader 1, Document 2,
					// CustomerHeader 1: the Document joins the first level-1 header, and the
					// second level-1 header pops that header and becomes another child of the
					// level-0 header.
					if (item.IndentLevel <= stack.Peek().IndentLevel &&
					    item.RowType != CustomerBalanceDetailRowType.Document)
					{
						// Detail rows on the same level stay under the current header
						if (item.RowType == CustomerBalanceDetailRowType.Detail &&
						    item.IndentLevel == stack.Peek().IndentLevel)
						{
							break;
						}

						// Same or higher level header -> start new customer/category
						stack.Pop();
						continue;
					}

					break;
				}

				if (item.RowType == CustomerBalanceDetailRowType.CustomerHeader ||
				    item.RowType == CustomerBalanceDetailRowType.DocumentHeader)
				{
					// A new list here also throws away the links from an earlier build when the
					// same items are walked again.
					item.GroupChildren = new List<CustomerBalanceDetailReportItemViewModel>();

					// Add header to parent's children
					if (stack.Count > 0)
					{
						stack.Peek().GroupChildren!.Add(item);
					}

					stack.Push(item);
				}
				else
				{
					// Add item to current parent's children
					if (stack.Count > 0)
					{
						stack.Peek().GroupChildren!.Add(item);
					}
				}
			}
		}

		private async Task ToggleExpandAll()
		{
			// The flag is flipped first and then applied. RefreshItemsFilter runs in every branch,
			// after the awaited work, so the grid shows the new flags.
			IsAllExpanded = !IsAllExpanded;

			if (IsAllExpanded)
			{
				// In mismatch mode, expanding needs a fresh load
				if (_showMismatchOnly)
				{
					await RefreshData();
				}
				else
				{
					await ExpandAllAsync();
				}
			}
			else
			{
				CollapseAll();
			}

			RefreshItemsFilter();
		}

		private async Task ExpandAllAsync()
		{
			// ExpandAll runs after a 50 ms delay as a continuation on the synchronization context
			// captured here, which is the UI context when this is called from the UI. Awaiting it
			// keeps RefreshItemsFilter in ToggleExpandAll from running before ExpandAll has
			// finished.
			await Task.Delay(50).ContinueWith(_ => { ExpandAll(); }, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void ExpandAll()
		{
			// Every row becomes visible and every header expanded, whatever its previous state.
			foreach (CustomerBalanceDetailReportItemViewModel item in Items)
			{
				item.IsVisible = true;

				if (item.RowType == CustomerBalanceDetailRowType.CustomerHeader ||
				    item.RowType == CustomerBalanceDetailRowType.DocumentHeader)
				{
					item.IsGroupExpanded = true;
				}
			}
		}

		/// <summary>
		/// Collapses all group headers — only top-level (categories like "Current", "31-50 Days") remain visible.
		/// Document headers and detail rows are hidden.
		/// </summary>
		private void CollapseAll()
		{
			foreach (CustomerBalanceDetailReportItemViewModel item in Items)
			{
				if (item.RowType == CustomerBalanceDetailRowType.CustomerHeader)
				{
					// Only show level-0 headers (categories); hide level >= 1 (customer/doc headers) until expanded
					if (item.IndentLevel == 0)
					{
						item.IsVisible = true;
					}
					else
					{
						item.IsVisible = false;
					}

					item.IsGroupExpanded = false;
				}
				else
				{
					// All document headers and detail rows hidden
					item.IsVisible = false;
				}
			}
		}

		/// <summary>
		/// Recursively hides all descendants of a group header (sets IsVisible = false, IsGroupExpanded = false).
		/// </summary>
		private void HideAllDescendants(List<CustomerBalanceDetailReportItemViewModel> children)
		{
			if (children == null)
			{
				return;
			}

			foreach (CustomerBalanceDetailReportItemViewModel child in children)
			{
				// Children are hidden whatever their own expanded state was.
				child.IsVisible = false;

				if (child.RowType == CustomerBalanceDetailRowType.CustomerHeader ||
				    child.RowType == CustomerBalanceDetailRowType.DocumentHeader)
				{
					child.IsGroupExpanded = false;
					HideAllDescendants(child.GroupChildren!);
				}
			}
		}

		/// <summary>
		/// Recursively shows or hides direct children. When a child is a group header that is not
		/// expanded, its own children stay hidden (shallow expansion). When revealing, uses each
		/// child's current IsGroupExpanded state to decide whether to recurse deeper.
		/// </summary>
		private void SetChildrenVisibility(List<CustomerBalanceDetailReportItemViewModel> children, bool visible)
		{
			foreach (CustomerBalanceDetailReportItemViewModel child in children)
			{
				// The same flag is passed down, so hiding through this method also follows only
				// headers that are still expanded.
				child.IsVisible = visible;

				if (child.RowType == CustomerBalanceDetailRowType.CustomerHeader ||
				    child.RowType == CustomerBalanceDetailRowType.DocumentHeader)
				{
					if (child.GroupChildren != null && child.IsGroupExpanded)
					{
						SetChildrenVisibility(child.GroupChildren, visible);
					}
				}
			}
		}

		#endregion

		#region Search & Filter

		private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
		{
			// Skip 0 starts a new list; any later page is appended to the existing Customers.
			// Returns false for an empty page.
			IList<CustomerShortDto> items = await _customerService.SearchCustomersByName(filter);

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

		private bool CanSearch()
		{
			return true;
		}

		/// <summary>
		/// Opens the document of the focused transaction row in its own screen.
		/// </summary>
		private void OpenOrderEdit()
		{
			// Only transaction rows with a model can be opened.
			if (SelectedModel?.Model == null || SelectedModel.RowType != CustomerBalanceDetailRowType.Transaction)
				return;

			// The row's BusinessObjectType chooses the screen, and the row view model's Id
			// identifies the document.
			_transactionNavigationHelper.OpenTransaction(SelectedModel.Model.BusinessObjectType, SelectedModel.Id);
		}

		/// <summary>
		/// Opens the quick view of the focused row's document (invoice or customer credit) and
		/// hides the other panel; rows of other types have no quick view.
		/// </summary>
		private void ShowQuickView()
		{
			// Needs both an Id and a model; without them the method returns and the panels keep
			// their state.
			if (SelectedModel?.Id == null || SelectedModel.Model == null)
				return;

			switch (SelectedModel.Model.BusinessObjectType)
			{
				case BusinessObjectType.Invoice:
					InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id);
					CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
					break;

				case BusinessObjectType.CustomerCredit:
					CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
					InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
					break;
			}
		}

		private async Task ExportExcelAsync()
		{
			var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "CustomerBalanceDetailReport" };
			// Nothing happens when the dialog is cancelled.
			if (saveFileDialog.ShowDialog() != true)
				return;

			// Applied again so the export uses the filters now on screen, even if they changed
			// since the last search.
			ApplySearchParams();
			await using var spreadsheet = await _reportService.BuildCustomerBalanceDetailExcelReport(Filter);
			// File.Create overwrites an existing file at the chosen path; both streams are
			// disposed asynchronously when the method ends.
			await using var stream = System.IO.File.Create(saveFileDialog.FileName);
			await spreadsheet.CopyToAsync(stream);
		}

		/// <summary>
		/// Has the server recalculate the stored balance of the row's customer and check it again;
		/// the customer's mismatch is replaced by what is left, and the report is searched again.
		/// </summary>
		private async Task RecalculateCustomerBalance(CustomerBalanceDetailReportItemViewModel item)
		{
			// A header row supplies GroupCustomerId, and other rows fall back to the model's
			// CustomerId; when neither is set there is nothing to recalculate.
			var customerId = item?.GroupCustomerId ?? item?.Model?.CustomerId;
			if (!customerId.HasValue)
				return;

			// The clone keeps the current flags but drops the end date and the customer list, so
			// only this customer is checked and the shared Filter stays as it was.
			CustomerBalanceDetailFilter recalculateFilter = Filter.DeepClone();
			recalculateFilter.DateTo = null;
			recalculateFilter.CustomerId = customerId;
			recalculateFilter.CustomerIds = null;

			IList<CustomerBalanceMismatchDto> remaining = await _reportService.RecalculateAndCheckCustomerBalance(recalculateFilter);

			if (_mismatchMap != null)
			{
				// The customer's entry is removed first and added back only if the server still
				// reports a mismatch for it; entries for other customers in the result are
				// ignored.
				_mismatchMap.Remove(customerId.Value);
				foreach (CustomerBalanceMismatchDto mismatch in remaining.Where(m => m.CustomerId == customerId.Value))
				{
					_mismatchMap[mismatch.CustomerId] = mismatch;
				}
			}

			await Search();
		}

		private async Task ToggleMismatchMode(bool enabled)
		{
			// Entering mode (super admin only) loads summary mismatches with a cloned filter that
			// has no end date or customer. Leaving mode, or asking to enter without super admin
			// rights, clears all mismatch state and the grid without searching.
			if (enabled && IsSuperAdmin)
			{
				// Load mismatch data from server (summary-level)
				CustomerBalanceDetailFilter mismatchFilter = Filter.DeepClone();
				mismatchFilter.DateTo = null;
				mismatchFilter.CustomerId = null;

				IList<CustomerBalanceMismatchDto> mismatches =
					await _reportService.LoadCustomerBalanceMismatches(mismatchFilter);

				// Build dictionary for O(1) lookup by CustomerId
				_mismatchMap = mismatches.ToDictionary(m => m.CustomerId);

				// Save mismatch CustomerIds for use in search
				_mismatchCustomerIds = mismatches.Select(m => m.CustomerId).ToList();

				// When no customer differs, the grid is emptied and the mismatch state reset
				// instead of searching.
				if (_mismatchCustomerIds.Count == 0)
				{
					Items.Clear();
					_mismatchMap = null;
					_mismatchCustomerIds = null;
					_documentMismatchMap = null;
					return;
				}

				// Load document-level mismatches
				CustomerBalanceDetailFilter docMismatchFilter = new CustomerBalanceDetailFilter
				{
					CustomerIds = _mismatchCustomerIds,
					IncludeProformaInvoices = IncludeProformaInvoices,
					IncludeInReviewInvoices = IncludeInReviewInvoices,
					ExcludeInReviewInvoicesFromPaymentTransactions = ExcludeInReviewInvoicesFromPaymentTransactions,
				};
				IList<CustomerBalanceDocumentMismatchDto> documentMismatches =
					await _reportService.LoadCustomerBalanceDocumentMismatches(docMismatchFilter);

				// Grouped by customer so GetDocumentMismatchesForTree can gather the entries for a
				// whole customer tree.
				_documentMismatchMap = documentMismatches.GroupBy(d => d.CustomerId)
					.ToDictionary(g => g.Key, g => (IList<CustomerBalanceDocumentMismatchDto>)g.ToList());
			}
			else
			{
				// Exit mismatch mode
				_mismatchMap = null;
				_mismatchCustomerIds = null;
				_documentMismatchMap = null;
				Filter.CustomerIds = null;

				// Reset expanded state so Toggle-Expand button works correctly on next search
				_isAllExpanded = true;
				RaisePropertyChanged(nameof(IsAllExpanded), false, true);

				// Clear the grid
				Items.Clear();
				return;
			}

			// 1. All groups start collapsed — only main groups visible, matching button state
			_isAllExpanded = false;
			RaisePropertyChanged(nameof(IsAllExpanded), false, true);

			// 2. Reload the report for the mismatch customers
			ListFilterDate.SearchCommand.Execute(null);
		}

		/// <summary>
		/// Apply mismatch states to loaded items by matching CustomerId.
		/// Mutates the server-provided summary and document-level balances in place.
		/// </summary>
		private void ApplyMismatchStatesToItems(IList<CustomerBalanceDetailReportItemViewModel> items)
		{
			// Build lookup by OrderNumber for individual document tracking
			Dictionary<string, CustomerBalanceDocumentMismatchDto>? orderNumberMap = null;
			if (_documentMismatchMap != null)
			{
				// Missing-transaction entries are left out of this lookup and are only summed
				// against header differences below. Keys are document numbers across all
				// customers, so each number may appear only once among the loaded entries.
				orderNumberMap = _documentMismatchMap.Values
					.SelectMany(list => list)
					.Where(d => !d.MissingTransaction)
					.ToDictionary(d => d.DocumentNumber, d => d);
			}

			foreach (CustomerBalanceDetailReportItemViewModel item in items)
			{
				// Customer header rows — update summary/detail balances from server values
				if (item.RowType == CustomerBalanceDetailRowType.CustomerHeader &&
				    item.GroupCustomerId.HasValue &&
				    _mismatchMap.TryGetValue(item.GroupCustomerId.Value, out CustomerBalanceMismatchDto? summary))
				{
					// Header difference = live (detail) minus stored (summary). Example: stored
					// 1,000.00 and live 1,250.00 gives 250.00.
					item.SummaryBalance = summary.SummaryBalance;
					item.DetailBalance = summary.DetailBalance;

					// Set populated fields for Mismatch column
					item.MismatchStoredBalance = summary.SummaryBalance;
					item.MismatchLiveBalance = summary.DetailBalance;
					item.MismatchDifference = summary.DetailBalance - summary.SummaryBalance;

					// Attach document-level tracking data for expanded state display
					IList<long> treeCustomerIds = GetTreeCustomerIds(item);
					IList<CustomerBalanceDocumentMismatchDto>? treeDocMismatches =
						GetDocumentMismatchesForTree(treeCustomerIds);
					if (treeDocMismatches?.Count > 0)
					{
						item.DocumentMismatches = treeDocMismatches;
					}

					// Check if header difference matches child document difference
					decimal childDifferenceSum = treeDocMismatches?.Where(d => d.MissingTransaction)
						.Sum(d => d.StoredOpenBalance) ?? 0;
					decimal headerDifference = summary.DetailBalance - summary.SummaryBalance;

					// The header counts as explained when the stored open balances of
					// missing-transaction documents in its tree add up to the header difference
					// within one cent. Example: a 250.00 difference with missing documents of
					// 200.00 and 50.00 sums to 250.00, so the state is None; a sum of 0 never
					// explains a difference.
					if (childDifferenceSum != 0 && Math.Abs(headerDifference - childDifferenceSum) < 0.01m)
					{
						// Header view mismatch is explained by child document missing transactions
						item.MismatchState = MismatchState.None;
					}
					else
					{
						item.MismatchState = MismatchState.DocDetailBalanceMismatch;
					}

					continue;
				}

				// Order document rows — match by OrderNumber to document-level mismatches
				if (item.RowType == CustomerBalanceDetailRowType.Document &&
				    orderNumberMap != null &&
				    item.OrderNumber != null &&
				    orderNumberMap.TryGetValue(item.OrderNumber, out CustomerBalanceDocumentMismatchDto? docMismatch))
				{
					item.MismatchState = MismatchState.Mismatch;

					// Set populated fields for Mismatch column
					item.MismatchStoredBalance = docMismatch.StoredOpenBalance;
					item.MismatchLiveBalance = docMismatch.LiveOpenBalance;
					item.MismatchDifference = docMismatch.Difference;
				}
			}
		}

		/// <summary>
		/// Returns the header's own CustomerId plus all child CustomerIds in its tree.
		/// </summary>
		private IList<long> GetTreeCustomerIds(CustomerBalanceDetailReportItemViewModel headerItem)
		{
			// Requires a GroupCustomerId, which the caller has already checked; the HashSet drops
			// duplicates.
			HashSet<long> ids = new HashSet<long> { headerItem.GroupCustomerId!.Value };
			CollectChildCustomerIds(headerItem, ids);
			return ids.ToList();
		}

		/// <summary>
		/// Follows only nested CustomerHeader rows with an Id; document headers are not walked, so
		/// customers below them are not collected.
		/// </summary>
		private void CollectChildCustomerIds(CustomerBalanceDetailReportItemViewModel item, HashSet<long> ids)
		{
			if (item.GroupChildren == null) return;
			foreach (CustomerBalanceDetailReportItemViewModel child in item.GroupChildren)
			{
				if (child.RowType == CustomerBalanceDetailRowType.CustomerHeader && child.GroupCustomerId.HasValue)
				{
					ids.Add(child.GroupCustomerId.Value);
					CollectChildCustomerIds(child, ids);
				}
			}
		}

		/// <summary>
		/// Gets document mismatches for a customer and all its descendants.
		/// </summary>
		private IList<CustomerBalanceDocumentMismatchDto>? GetDocumentMismatchesForTree(IList<long> treeCustomerIds)
		{
			if (_documentMismatchMap == null || _documentMismatchMap.Count == 0 || treeCustomerIds == null)
				return null;

			List<CustomerBalanceDocumentMismatchDto> result = treeCustomerIds
				.Where(id => _documentMismatchMap.ContainsKey(id))
				.SelectMany(id => _documentMismatchMap[id])
				.ToList();
			// Returns null instead of an empty list, so callers test for absence with a single
			// null check.
			return result.Count > 0 ? result : null;
		}

		private Task<bool> CopyMissingTransactions(CustomerBalanceDetailReportItemViewModel item)
		{
			// Returns false and copies nothing when the item is null or has no numbers; otherwise
			// the text goes to the clipboard as is. The work is synchronous and is wrapped in a
			// completed task to fit the async command.
			string? ids = item?.MissingTransactionNumbers;
			if (string.IsNullOrEmpty(ids))
			{
				return Task.FromResult(false);
			}

			System.Windows.Clipboard.SetText(ids);
			return Task.FromResult(true);
		}

		#endregion
	}
}
