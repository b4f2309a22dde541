/*
 * Drives a sales transactions report screen: the user's filter choices (customer, user, item,
 * warehouses, customer types, sales reps, channels, payment and draft options) are kept in
 * properties, copied into the base class's Filter by ApplySearchParams, and the base class's
 * search results are wrapped into row view models by MapSearchResultToItems. RefreshCounters loads
 * the footer totals for the same Filter, and ExportExcel asks the report service for a file built
 * from the visible picker columns and saves it locally. A screen opened with an
 * "InputFilterParams" view param is pre-filled in two steps: InitViewParamsInternal keeps that
 * filter and its date range, then InitializeInternal loads the lookup lists and selects the
 * matching entries before calling the base initialization. Selected rows open either in a sale
 * order or a customer credit quick view panel, or in the full transaction screen.
 */
using System.IO;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.QuickAdd;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.SaleOrder;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.UnitOfMeasure;
using OMS.Core;

namespace OMS.ViewModels.Reports.SalesTransactionsReport;

/// <summary>
/// Rows arrive as SalesTransactionListItemDto, are searched with SalesTransactionsFilter and shown
/// as SalesTransactionsReportItemViewModel.
/// </summary>
public class SalesTransactionsReportViewModel :
	BaseSalesRepReportViewModel<SalesTransactionListItemDto, SalesTransactionsFilter, SalesTransactionsReportItemViewModel>
{
	private readonly CustomerService _customerService;
	private readonly UserService _userService;
	private readonly WarehouseService _warehouseService;
	/// <summary>
	/// Export and totals requests use this instance, kept separately from the report service passed
	/// to the base constructor.
	/// </summary>
	private readonly ReportDataSourceService _reportService;
	private readonly DialogHelper _dialogHelper;
	
	private readonly CustomerTypeService _customerTypeService;
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;
	private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
	private readonly CompanySettingsProvider _companySettingsProvider;

	/// <summary>
	/// Filter inputs bound to the view; ApplySearchParams copies each into Filter just before a
	/// search.
	/// </summary>
	private string _orderNumber;
	private ObservableRangeCollection<CustomerShortDto> _customers;
	private OMS.Models.Shared.Customer.CustomerShortDto _selectedCustomer;
	private ObservableRangeCollection<WarehouseDto> _warehouses;
	private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
	private ObservableRangeCollection<UserDto> _users;
	private OMS.Models.Shared.User.UserDto _selectedUser;
	private SalesReportPaymentType? _selectedPaymentType;
	private string _paymentNumber;
	private bool _includeDraft;

	/// <summary>
	/// Footer totals; RefreshCounters overwrites them all together from one server result.
	/// </summary>
	private decimal _totalSales;
	private decimal _totalReturn;
	private decimal _totalDiscount;
	private decimal _totalTax;
	private decimal _totalAmount;
		 
	private decimal _totalPayments;
	private decimal _totalOpenBalance;
	/// <summary>
	/// Set only when the screen was opened with "InputFilterParams"; stays null otherwise, and
	/// InitializeInternal then skips all pre-selection.
	/// </summary>
	private SalesTransactionsFilter _initFilter;
	/// <summary>
	/// Derived from the rows in SelectionChanged and reset in ClearFilter; exposed read-only
	/// through SelectAll.
	/// </summary>
	private bool _selectAll;
	/// <summary>
	/// Read lazily by the "Credit Card #" column's visibility predicate in InitColumnPicker.
	/// </summary>
	private bool _hideCreditCardColumn;
	private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
	private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
	private decimal _payments;
	private decimal _totalGiftCardSales;
	private decimal _totalNetSales;
	private bool _showOnlyReturns;
	private decimal _totalVoucherSales;
	private bool _supportTax;

	public SalesTransactionsReportViewModel(
		ViewParams viewParams,
		ReportDataSourceService service, 
		NavigationManager navigationManager, 
		Messenger messenger,
		SalesRepresentativeService salesRepService, 
		SecurityManager securityManager,
		CustomerService customerService,
		WarehouseService warehouseService,
		ReportDataSourceService reportDataSourceService,
		DialogHelper dialogHelper,
		SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
		CustomerCreditQuickViewPanelViewModel customerCreditQuickViewDetailedPanel, 
		SearchItemViewModel searchItemViewModel, 
		ColumnSelectorViewModel columnSelector, 
		ITransactionNavigationHelper transactionNavigationHelper, 
		UserService userService, 
		ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, 
		CustomerTypeService customerTypeService, 
		ECommerceChannelService eCommerceChannelService, 
		ICheckAdminVerificationManager checkAdminVerificationManager, 
		CompanySettingsProvider companySettingsProvider, 
		DynamicDictionaryService dynamicDictionaryService,
		NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
	{
		_customerService = customerService;
		_warehouseService = warehouseService;
		_reportService = reportDataSourceService;
		_transactionNavigationHelper = transactionNavigationHelper;
		_userService = userService;
		
		_checkAdminVerificationManager = checkAdminVerificationManager;
		_companySettingsProvider = companySettingsProvider;
		_dialogHelper = dialogHelper;
		SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
		CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewDetailedPanel;
		SearchItemViewModel = searchItemViewModel;

		// The item picker points back to this screen until DestroyInternal clears the link.
		SearchItemViewModel.ParentViewModel = this;
		SearchItemViewModel.IsNotNeedRefresh = true;
		SearchItemViewModel.SearchInactiveItem = true;
		
		ColumnSelector = columnSelector;

		_customerTypeService = customerTypeService;
	}

	#region Commands

	public DelegateCommand ShowQuickViewCommand =>
		GetCommand(() => ShowQuickViewCommand, ShowQuickView);

	/// <summary>
	/// Paged lookups: a request with Skip 0 replaces the list, later pages are appended.
	/// </summary>
	public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
		GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
	
	public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
		GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);
	
	public SimpleAsyncDelegateCommand ExportExcelCommand =>
		GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

	public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

	#endregion

	#region Properties

	public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

	public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
	
	public SearchItemViewModel SearchItemViewModel { get; }

	public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }

	public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

	public ObservableRangeCollection<UserDto> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

	public UserDto SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

	public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

	public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

	public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

	public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }

	public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }

	public SalesReportPaymentType? SelectedPaymentType { get => _selectedPaymentType; set { _selectedPaymentType = value; RaisePropertyChanged(() => SelectedPaymentType); } }

	public string PaymentNumber { get => _paymentNumber; set { _paymentNumber = value; RaisePropertyChanged(() => PaymentNumber); } }

	public bool IncludeDraft { get => _includeDraft; set { _includeDraft = value; RaisePropertyChanged(() => IncludeDraft); } }

	public decimal TotalSales { get => _totalSales; set { _totalSales = value; RaisePropertyChanged(() => TotalSales); } }

	public decimal TotalReturn { get => _totalReturn; set { _totalReturn = value; RaisePropertyChanged(() => TotalReturn); } }

	public decimal TotalDiscount { get => _totalDiscount; set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); } }
	
	public decimal TotalNetSales { get => _totalNetSales; set { _totalNetSales = value; RaisePropertyChanged(() => TotalNetSales); } }

	public decimal TotalTax { get => _totalTax; set { _totalTax = value; RaisePropertyChanged(() => TotalTax); } }

	public decimal TotalAmount { get => _totalAmount; set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); } }

	public decimal Payments { get => _payments; set { _payments = value; RaisePropertyChanged(() => Payments); } }

	public decimal TotalGiftCardSales { get => _totalGiftCardSales; set { _totalGiftCardSales = value; RaisePropertyChanged(() => TotalGiftCardSales); } }
	
	public decimal TotalVoucherSales { get => _totalVoucherSales; set { _totalVoucherSales = value; RaisePropertyChanged(() => TotalVoucherSales); } }
	
	public decimal TotalPayments { get => _totalPayments; set { _totalPayments = value; RaisePropertyChanged(() => TotalPayments); } }

	public decimal TotalOpenBalance { get => _totalOpenBalance; set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance); } }

	/// <summary>
	/// No setter; SelectionChanged recomputes the field and raises the change.
	/// </summary>
	public bool SelectAll => _selectAll;

	public bool ShowOnlyReturns { get => _showOnlyReturns; set { _showOnlyReturns = value; RaisePropertyChanged(() => ShowOnlyReturns); } }

	public bool SupportTax { get => _supportTax; set { _supportTax = value; RaisePropertyChanged(() => SupportTax); } }


	#endregion

	#region Public methods

	/// <summary>
	/// Items.All returns true for an empty list, so with no rows SelectAll reads as true;
	/// RaiseCanExecuteChanged lets commands re-check after the selection changes.
	/// </summary>
	public void SelectionChanged()
	{
		_selectAll = Items.All(x => x.Selected);
		RaisePropertyChanged(() => SelectAll);
		RaiseCanExecuteChanged();
	}

	/// <summary>
	/// A fresh Guid per call, so the returned id never equals an earlier one whatever the view
	/// params hold.
	/// </summary>
	public override object GetHashId(ViewParams viewParams)
	{
		return Guid.NewGuid();
	}

	#endregion

	#region Protected methods

	protected override void InitViewParamsInternal()
	{
		base.InitViewParamsInternal();

		// When the key is present, the incoming filter's DateFrom/DateTo become the initial date
		// range, so the dates are known before InitializeInternal runs.
		if (ViewParams.HasValue<SalesTransactionsFilter>("InputFilterParams"))
		{
			_initFilter = ViewParams.Get<SalesTransactionsFilter>("InputFilterParams");
			InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
		}
	}

	protected override async Task<bool> InitializeInternal()
	{
		// Order matters: sales reps, customer types and warehouses must be loaded before the init
		// filter's ids can be matched against them below.
		await SaleOrderQuickViewDetailedPanel.Initialize();
		await CustomerCreditQuickViewDetailedPanel.Initialize();

		await InitializeSalesRepsInternal();
		
		var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();

		// An extra selectable entry with Id -1 is appended after the server list; because its Id
		// has a value, ApplySearchParams sends -1 in CustomerTypeIds like any other type.
		customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type"});
		CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
		
		var warehouses = await _warehouseService.GetAll(true);
		Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

		var companySettings = await _companySettingsProvider.Get();
		SupportTax = companySettings.SupportTax;
		
		if (_initFilter != null)
		{
			// The null-conditional plus "== true" treats both a null and an empty id list as
			// "nothing to pre-select".
			if (_initFilter.WarehouseIds?.Any() == true)
			{
				// Warehouses are matched to the incoming ids by Id and wrapped in a new collection
				// so the view sees the whole selection change at once.
				var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
				
				SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
			}

			if (_initFilter.CustomerId != null)
			{
				// The customer is fetched by id from the server, since Customers holds only search
				// results and may be empty at this point.
				var customer = await _customerService.LoadById(_initFilter.CustomerId.Value);

				SelectedCustomer = customer;
			}

			if (_initFilter.ItemId != null)
			{
				await SearchItemViewModel.SetItemIdAsync(_initFilter.ItemId.Value);
			}

			if (_initFilter.PaymentType != null)
			{
				SelectedPaymentType = _initFilter.PaymentType.Value;
			}
			
			if (_initFilter.CustomerTypeIds?.Any() == true)
			{
				// Matching runs on the local list that already contains the -1 entry, so for
				// example CustomerTypeIds [3, -1] re-selects type 3 and "NO Customer Type".
				var selectedTypes = customerTypes.Where(x => x.Id != null && 
				                                            _initFilter.CustomerTypeIds.Contains(x.Id.Value)).ToList();
				
				SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedTypes);
			}

			// Incoming sales reps are applied only when the user may change them; otherwise the
			// selection set up by the base class is left as is. A null list makes the Count test
			// false.
			if (_initFilter.SalesRepIds?.Count > 0 && CanChangeSalesRep)
			{
				var salesReps = SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
				SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
			}

			// Copied unconditionally; order number, payment number, user and ShowOnlyReturns are
			// not taken from the incoming filter.
			IncludeDraft = _initFilter.IncludeDraft;
		}

		// Runs after every pre-selection above, so the base initialization sees the restored
		// values.
		return await base.InitializeInternal();
	}

	protected override IEnumerable<SalesTransactionsReportItemViewModel> MapSearchResultToItems(IEnumerable<SalesTransactionListItemDto> items)
	{
		// The Select is deferred: each enumeration resolves a new row view model from the
		// container, links it to this screen and attaches its DTO.
		return items.Select(x =>
		{
			var item = DependencyLocatorBase.DependencyContainer.Resolve<SalesTransactionsReportItemViewModel>();
			item.ParentViewModel = this;
			item.Model = x;
			return item;
		});
	}

	protected override void ApplySearchParams()
	{
		// Base values are applied first; the lines below then set this report's own fields on the
		// same Filter.
		base.ApplySearchParams();
		Filter.CustomerId = SelectedCustomer?.Id;
		Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
		Filter.UserId = SelectedUser?.Id;
		// Null selections give null id lists, entries without an Id are dropped; e.g. warehouses
		// with Ids 5, null and 7 give [5, 7].
		Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		Filter.ChanelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		Filter.OrderNumber = OrderNumber;
		Filter.PaymentType = SelectedPaymentType;
		Filter.PaymentNumber = PaymentNumber;
		Filter.IncludeDraft = IncludeDraft;
		Filter.ShowOnlyReturns = ShowOnlyReturns;
	}

	/// <summary>
	/// After base.ClearFilter, every input of this screen goes back to empty; selections become
	/// empty collections rather than null, so the next ApplySearchParams sends empty id lists.
	/// </summary>
	protected override async Task ClearFilter()
	{
		await base.ClearFilter();

		OrderNumber = null;
		SelectedCustomer = null;
		SelectedPaymentType = null;
		PaymentNumber = null;
		SelectedUser = null;
		IncludeDraft = false;
		ShowOnlyReturns = false;
		SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
		SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
		_selectAll = false;
		// SelectAll has no setter, so the change has to be raised by name after the field is
		// reset.
		RaisePropertyChanged(nameof(SelectAll));
		
		SearchItemViewModel?.Clear();

		// The grid is reloaded with the cleared values as part of clearing.
		await RefreshData();
	}

	protected override async Task RefreshCounters()
	{
		// Totals use Filter as it currently stands; a null result leaves the previous totals on
		// screen.
		var result = await _reportService.LoadSalesTransactionsReportTotals(Filter);
		if (result == null)
		{
			return;
		}

		TotalSales = result.TotalSales;
		TotalReturn = result.TotalReturn;
		TotalDiscount = result.TotalDiscount;
		TotalNetSales = result.TotalNetSales;
		TotalTax = result.TotalTax;
		TotalAmount = result.TotalAmount;
		Payments = result.Payments;
		TotalPayments = result.TotalPayments;
		TotalOpenBalance = result.TotalOpenBalance;
		TotalGiftCardSales = result.TotalGiftCardSales;
		TotalVoucherSales = result.TotalVoucherSales;
	}

	/// <summary>
	/// Column names double as export keys: ExportExcel sends the names of the visible columns, so
	/// renaming one here changes what the export requests.
	/// </summary>
	protected override async Task<bool> InitColumnPicker()
	{
		var columns = new List<ColumnSelectorItemViewModel>();

		// Each column is a container-resolved item mapped with its name, true and an optional
		// visibility predicate.
		void AddColumn(string name, Func<bool> isVisible = null)
		{
			var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			column.Map(name, true, isVisible);
			columns.Add(column);
		}

		AddColumn("Customer");
		AddColumn("Customer Type");
		AddColumn("Order Date");
		AddColumn("Order #");
		AddColumn("Total Sales");
		AddColumn("Total Return");
		AddColumn("Discount");
		AddColumn("Total Tax");
		AddColumn("Amount");
		AddColumn("Payments");
		AddColumn("Payment Type");
		AddColumn("Cash");
		// The predicate reads _hideCreditCardColumn when it is invoked, not when the column is
		// added.
		AddColumn("Credit Card #", () => !_hideCreditCardColumn);
		AddColumn("Checks #");
		AddColumn("Gift Card #");
		AddColumn("Voucher #");
		AddColumn("Open Balance");
		AddColumn("Applied on Account");
		AddColumn("Used From Account");
		AddColumn("Register");
		AddColumn("Store");

		// The column list and the "SalesTransactionsReportColumns" key are handed to the shared
		// column selector.
		return await ColumnSelector.Init(columns, "SalesTransactionsReportColumns", true);
	}

	protected override void DestroyInternal()
	{
		// Base cleanup runs first; then the item picker's back reference is cleared and both quick
		// view panels are destroyed and released.
		base.DestroyInternal();

		SearchItemViewModel.ParentViewModel = null;
		SaleOrderQuickViewDetailedPanel?.Destroy();
		SaleOrderQuickViewDetailedPanel = null;
		CustomerCreditQuickViewDetailedPanel?.Destroy();
		CustomerCreditQuickViewDetailedPanel = null;

		ColumnSelector?.Destroy();
	}

	#endregion

	#region Private methods

	private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
	{
		// The name search result is kept as returned; the method returns whether the requested
		// page held any customers.
		var items = await _customerService.SearchCustomersByName(filter, true);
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
	
	private async Task<bool> SearchUsersByName(SearchFilterModel filter)
	{
		var items = await _userService.SearchDto(new UserFilter
		{
			Name = filter.Search,
			Skip = filter.Skip,
			Take = filter.Take
		});

		// Reuses the result when it is already an array, so the sequence is enumerated only once
		// for both the list update and the Any check.
		var users = items as UserDto[] ?? items.ToArray();
		if (filter.Skip == 0)
		{
			Users = new ObservableRangeCollection<UserDto>(users);
		}
		else
		{
			Users.AddRange(users);
		}

		return users.Any();
	}

	private bool CanSearch()
	{
		return ListFilterDateRange?.CanSearch() ?? false;
	}

	/// <summary>
	/// The parameters the screen was opened with.
	/// </summary>
	private ViewParams Params => ViewParams;

	/// <summary>
	/// The window the screen's dialogs belong to: the active one, else the main window.
	/// </summary>
	private Window ParentWindow => Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? Application.Current?.MainWindow;

	/// <summary>
	/// Opens the quick view of the selected sale (sale order) or refund (customer credit) and
	/// hides the other panel; other rows have no quick view.
	/// </summary>
	private void ShowQuickView()
	{
		// Nothing opens without a selected row that has an Id and a quick view.
		if (SelectedModel?.Id == null || !SelectedModel.HasQuickView)
			return;

		// Any type other than SaleOrder goes to the customer credit panel; only one panel is left
		// visible.
		if (SelectedModel.Type == BusinessObjectType.SaleOrder)
		{
			SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
			CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
		}
		else
		{
			CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
			SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
		}
	}

	private async Task ExportExcel()
	{
		var now = DateTime.Now;
		// The suggested name carries the current date and time, e.g.
		// SalesTransactionsReport_<date>_<time>.xlsx.
		var fileNameBase = $"SalesTransactionsReport_{UtilityHelper.GetDateString(now)}_{UtilityHelper.GetTimeString(now)}";
		var dialog = new SaveFileDialog {FileName = fileNameBase + ".xlsx", Filter = FileExtensions.Excel + "|" + FileExtensions.AllFiles};

		if (dialog.ShowDialog(ParentWindow) == true)
		{
			// IsBusy is cleared in finally, so a failed download or write still releases the
			// screen.
			IsBusy = true;
			try
			{
				// Uses Filter as it stands and the visible column names in picker order; this
				// method does not call ApplySearchParams itself.
				var remoteFile = await _reportService.GetSalesTransactionsReportByColumns(ColumnSelector.Columns.Where(c=>c.Visible).Select(c=>c.Name).ToList(),Filter );
				// FileMode.Create overwrites an existing file at the chosen path.
				await using (var outFile = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					await remoteFile.CopyToAsync(outFile);
				}
			}
			finally
			{
				IsBusy = false;
			}

			// Reached only after a successful write, since an exception propagates past this
			// point; the file opens only when the view param "openXlFileAfterSaved" is true.
			if (Params.True("openXlFileAfterSaved"))
			{
				UtilityHelper.OpenFile(dialog.FileName);
			}
		}
	}

	/// <summary>
	/// Opens the full transaction screen for the selected row's type and Id, passing the customer
	/// id from its DTO; does nothing without a selection.
	/// </summary>
	protected void OpenSelectedItem()
	{
		if (SelectedModel == null)
		{
			return;
		}
		
		_transactionNavigationHelper.OpenTransaction(SelectedModel.Type, SelectedModel.Id, SelectedModel.Model.CustomerId);
	}
	#endregion
}
