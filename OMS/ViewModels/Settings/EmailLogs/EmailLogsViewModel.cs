/*
 * Drives a settings screen that lists logged emails, filters them, exports them to Excel and stops
 * send retries for failed ones. Before each search, ApplySearchParams copies the filter fields on
 * this view model into the shared Filter, and MapSearchResultToItems turns the returned rows into
 * item view models that point back here. Rows report check-box changes through SelectionChanged,
 * which recomputes SelectAll and re-queries command availability; the stop-retries check depends
 * on a checked failed row. The Excel export works on a JSON clone of Filter with paging removed.
 * Eight quick-view panels are initialized in InitializeInternal, published through properties,
 * shown by ShowQuickView or ShowEmailLogsQuickView, and destroyed in DestroyInternal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Schedule;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports.Email;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Email.DetailedPanel;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.VendorCredit.QuickView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.EmailLogs
{
	public class EmailLogsViewModel : ListViewModel<EmailLogsListItemDto, EmailLogsFilter, EmailLogsItemViewModel>
	{
		/// <summary>
		/// Cached result of the last SelectionChanged call; ClearFilter also resets it to false
		/// directly.
		/// </summary>
		bool _selectAll;

		string _orderNumber;
		string _email;

		/// <summary>
		/// A null range leaves both matching From and To filter fields null in ApplySearchParams,
		/// so that date is not bounded.
		/// </summary>
		DateRange _createDateRange;
		DateRange _scheduledDateRange;

		/// <summary>
		/// OrderTypes is filled with a fixed list of nine types and StatusTypes with every declared
		/// EmailStatusType, both in InitializeInternal.
		/// </summary>
		private ObservableCollection<BusinessObjectType> _orderTypes;
		private ObservableCollection<EmailStatusType> _statusTypes;
		private BusinessObjectType? _selectedOrderType;
		private EmailStatusType? _selectedStatus;

		/// <summary>
		/// Replaced by the first page of a name search and appended to by later pages; see
		/// SearchCustomersByName.
		/// </summary>
		private ObservableRangeCollection<CustomerShortDto> _customers;
		private CustomerShortDto _selectedCustomer;

		private ObservableRangeCollection<VendorListDto> _vendors;
		private VendorListDto _selectedVendor;

		private ObservableRangeCollection<UserListItemModel> _users;
		private UserListItemModel _selectedUser;

		/// <summary>
		/// The same report service is passed to the base list class as its data source and is used
		/// here to build the Excel export.
		/// </summary>
		private readonly ReportDataSourceService _service;
		private readonly CustomerService _customerService;
		private readonly VendorService _vendorService;
		private readonly UserService _userService;
		private readonly EmailService _emailService;
		private readonly DialogHelper _dialogHelper;
		private readonly MessageDialog _messageDialog;
		/// <summary>
		/// These injected panels are published to the public panel properties only at the end of
		/// InitializeInternal; until then those properties are null.
		/// </summary>
		private readonly InvoiceQuickViewPanelViewModel _invoiceQuickViewPanelViewModel;
		private readonly CustomerCreditQuickViewPanelViewModel _customerCreditQuickViewPanelViewModel;
		private readonly SaleOrderQuickViewPanelViewModel _saleOrderQuickViewPanelViewModel;
		private readonly PurchaseOrderQuickViewPanelViewModel _purchaseOrderQuickViewPanelViewModel;
		private readonly ShipOrderQuickViewPanelViewModel _shipOrderQuickViewPanelViewModel;
		private readonly VendorCreditQuickViewDetailedPanelViewModel _vendorCreditQuickViewDetailedPanelViewModel;
		private readonly ContainerLoadTrackingQuickViewPanelViewModel _containerLoadTrackingQuickViewPanelViewModel;
		private readonly EmailLogsQuickViewDetailedPanelViewModel _emailLogsQuickViewDetailedPanelViewModel;

		/// <summary>
		/// Only stores dependencies; option lists, panels and columns are set up later in
		/// InitializeInternal and InitColumnPicker.
		/// </summary>
		public EmailLogsViewModel(ViewParams viewParams,
								  ReportDataSourceService service,
								  NavigationManager navigationManager,
								  Messenger messenger,
								  DialogHelper dialogHelper,
								  CustomerService customerService,
								  VendorService vendorService,
								  UserService userService,
								  ColumnSelectorViewModel columnSelector,								  
								  InvoiceQuickViewPanelViewModel invoiceQuickViewDetailedPanel,
								  CustomerCreditQuickViewPanelViewModel customerCreditQuickViewDetailedPanel,
								  SaleOrderQuickViewPanelViewModel saleOrderQuickViewDetailedPanel,
								  PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewDetailedPanel,
								  ShipOrderQuickViewPanelViewModel shipOrderQuickViewDetailedPanel,
								  VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanel,
								  ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanel,
								  EmailLogsQuickViewDetailedPanelViewModel emailLogsQuickViewDetailedPanel,
								  MessageDialog messageDialog,
								  EmailService emailService)
			: base(viewParams, service, navigationManager, messenger)
		{
			_service = service;
			_customerService = customerService;
			_vendorService = vendorService;
			_userService = userService;
			_emailService = emailService;
			_dialogHelper = dialogHelper;

			// ApplySearchParams and InitColumnPicker both work through ColumnSelector, so it is
			// set here rather than during initialization.
			ColumnSelector = columnSelector;
			_invoiceQuickViewPanelViewModel = invoiceQuickViewDetailedPanel;
			_customerCreditQuickViewPanelViewModel = customerCreditQuickViewDetailedPanel;
			_saleOrderQuickViewPanelViewModel = saleOrderQuickViewDetailedPanel;
			_purchaseOrderQuickViewPanelViewModel = purchaseOrderQuickViewDetailedPanel;
			_shipOrderQuickViewPanelViewModel = shipOrderQuickViewDetailedPanel;
			_vendorCreditQuickViewDetailedPanelViewModel = vendorCreditQuickViewDetailedPanel;
			_containerLoadTrackingQuickViewPanelViewModel = containerLoadTrackingQuickViewPanel;
			_emailLogsQuickViewDetailedPanelViewModel = emailLogsQuickViewDetailedPanel;
			_messageDialog = messageDialog;
		}

		/// <summary>
		/// No can-execute delegate is given, so the shown code places no condition on exporting.
		/// </summary>
		public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

		/// <summary>
		/// CanStopSendRetries gates this command and is re-queried whenever SelectionChanged calls
		/// RaiseCanExecuteChanged.
		/// </summary>
		public SimpleAsyncDelegateCommand StopSendRetriesCommand => GetAsyncCommand(() => StopSendRetriesCommand, StopSendRetriesAsync, CanStopSendRetries);

		/// <summary>
		/// The panel properties are what ShowQuickView and HideOtherPanel use; InitializeInternal
		/// sets them and DestroyInternal nulls them.
		/// </summary>
		public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

		public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

		public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

		public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

		public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }

		public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

		public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }
		public EmailLogsQuickViewDetailedPanelViewModel EmailLogsQuickViewDetailedPanel { get; set; }

		public DateRange CreateDateRange
		{
			get => _createDateRange;
			set => Set(ref _createDateRange, value);
		}

		public DateRange ScheduledDateRange
		{
			get => _scheduledDateRange;
			set => Set(ref _scheduledDateRange, value);
		}

		public ObservableCollection<BusinessObjectType> OrderTypes
		{
			get => _orderTypes;
			private set => Set(ref _orderTypes, value);
		}

		public BusinessObjectType? SelectedOrderType
		{
			get => _selectedOrderType;
			set => Set(ref _selectedOrderType, value);
		}

		public ObservableCollection<EmailStatusType> StatusTypes
		{
			get => _statusTypes;
			private set => Set(ref _statusTypes, value);
		}

		public EmailStatusType? SelectedStatus
		{
			get => _selectedStatus;
			set => Set(ref _selectedStatus, value);
		}

		public string OrderNumber
		{
			get => _orderNumber;
			set => Set(ref _orderNumber, value);
		}

		public string Email
		{
			get => _email;
			set => Set(ref _email, value);
		}

		public ObservableRangeCollection<CustomerShortDto> Customers
		{
			get => _customers;
			private set => Set(ref _customers, value);
		}

		public CustomerShortDto SelectedCustomer
		{
			get => _selectedCustomer;
			set => Set(ref _selectedCustomer, value);
		}

		public ObservableRangeCollection<VendorListDto> Vendors
		{
			get => _vendors;
			private set => Set(ref _vendors, value);
		}

		public VendorListDto SelectedVendor
		{
			get => _selectedVendor;
			set => Set(ref _selectedVendor, value);
		}

		public ObservableRangeCollection<UserListItemModel> Users
		{
			get => _users;
			private set => Set(ref _users, value);
		}

		public UserListItemModel SelectedUser
		{
			get => _selectedUser;
			set => Set(ref _selectedUser, value);
		}

		/// <summary>
		/// Read-only; its change notification is raised by hand in SelectionChanged and
		/// ClearFilter.
		/// </summary>
		public bool SelectAll => _selectAll;

		/// <summary>
		/// Each lookup handler returns true when the fetched page held rows, except SearchUsers,
		/// which always returns true.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

		public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

		public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersCommand, SearchUsers);

		public override async Task Initialize()
		{
			await base.Initialize();
		}

		public void SelectionChanged()
		{
			// All() is true for an empty list, so with no rows SelectAll becomes true.
			_selectAll = Items.All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll, false, true);
			// Makes StopSendRetriesCommand re-run CanStopSendRetries against the new selection.
			RaiseCanExecuteChanged();
		}

		private async Task ExportExcelAsync()
		{
			var dialog = new SaveFileDialog
			{
				CheckPathExists = true,
				OverwritePrompt = true,
				DefaultExt = ".xlsx",
				FileName = TranslationStrings.DefaultEmailLogsReportFileName,
				Filter = "Xlsx (.xlsx)|*.xlsx"
			};

			var result = dialog.ShowDialog();
			// ShowDialog returns a nullable bool; null or false, as on cancel, ends the export
			// before any request.
			if (!(result ?? false)) return;

			string filePath = dialog.FileName;

			try
			{
				// If Filter is null, it serializes to "null", which deserializes back to null, so
				// the export returns quietly here.
				var filter = GetFilter() as EmailLogsFilter;

				if (filter == null)
					return;

				// Clearing OrderBy, starting at 0 and taking int.MaxValue asks for every matching
				// row rather than the grid's current page; only the clone changes, not Filter.
				filter.OrderBy = null;
				filter.Skip = 0;
				filter.Take = int.MaxValue;
				filter.IsDownloaded = true;

				// Both the returned stream and the file stream are disposed when the try block
				// ends, including on an exception.
				using var data = await _service.BuildEmailLogsExcelReport(filter);

				// File.Create truncates an existing file; the dialog's overwrite prompt has
				// already asked the user.
				using var stream = File.Create(filePath);
				await data.CopyToAsync(stream);
			}
			catch (IOException ioEx)
			{
				// IO failures from creating or writing the file end here without a retry action.
				_messageDialog.IoException(ioEx);
			}
			catch (DomainException domainEx)
			{
				// Retrying runs the whole command again, so the save dialog opens once more before
				// the request is repeated.
				_messageDialog.DomainException(domainEx, ExportExcelCommand.Execute);
				return;
			}
			catch (Exception ex)
			{
				_messageDialog.UnknownError(ex, retryAction: () => ExportExcelCommand.Execute());
				return;
			}
		}

		/// <summary>
		/// A copy of the filter of the current search, so an export can change paging without
		/// touching the grid's filter.
		/// </summary>
		private BaseFilter GetFilter()
		{
			// Json.NET copies only what it serializes, by default public properties, so members it
			// skips come back with default values in the copy.
			return JsonConvert.DeserializeObject<EmailLogsFilter>(JsonConvert.SerializeObject(Filter));
		}

		private bool CanStopSendRetries()
		{
			// Items being null counts as nothing selected, which disables the command.
			return Items?.Any(x => x.Selected && x.Model.Status == EmailStatusType.Failed) ?? false;
		}

		private async Task StopSendRetriesAsync()
		{
			if (Items == null) return;

			// Rows without an Id are dropped, so the list can be shorter than the number of
			// checked failed rows, even empty, and is still sent.
			var ids = Items.Where(x => x.Selected && x.Model.Status == EmailStatusType.Failed && x.Model.Id.HasValue)
				.Select(x => x.Model.Id.Value)
				.ToList();

			try
			{
				// The service returns a count that is shown in the completion message once the
				// grid has been reloaded.
				var count = await _emailService.StopSendRetries(ids);

				// Reloading before the message means the grid already shows the new statuses when
				// the user reads it.
				await RefreshData();

				_messageDialog.Message(TranslationStrings.CompletedStopSendRetriesFormat0.FormatWith(count));
			}
			catch (DomainException domainEx)
			{
				_messageDialog.DomainException(domainEx, () => StopSendRetriesCommand.Execute());
				return;
			}
			catch (Exception ex)
			{
				_messageDialog.UnknownError(ex, retryAction: () => StopSendRetriesCommand.Execute());
				return;
			}
		}

		protected override IEnumerable<EmailLogsItemViewModel> MapSearchResultToItems(IEnumerable<EmailLogsListItemDto> items)
		{
			// A null result passes through as null instead of an empty sequence.
			if (items == null)
			{
				return null;
			}
			// Select is lazy, so each enumeration of the returned sequence resolves new item view
			// models.
			return items.Select(x =>
			{
				var viewModel = DependencyContainer.Resolve<EmailLogsItemViewModel>();
				// Gives each row a reference back to this view model.
				viewModel.ParentViewModel = this;
				viewModel.Model = x;
				return viewModel;
			});
		}

		protected override void ApplySearchParams()
		{
			// Base parameters are applied first, then the email-log fields are written over them;
			// a null selection clears its filter field, e.g. no customer gives CustomerId null.
			base.ApplySearchParams();

			Filter.CreateDateFrom = CreateDateRange?.StartDate;
			Filter.CreateDateTo = CreateDateRange?.EndDate;
			Filter.ScheduledDateFrom = ScheduledDateRange?.StartDate;
			Filter.ScheduledDateTo = ScheduledDateRange?.EndDate;
			Filter.Email = Email;
			Filter.OrderType = SelectedOrderType;
			Filter.OrderNumber = OrderNumber;
			Filter.Status = SelectedStatus;
			Filter.CustomerId = SelectedCustomer?.Id;
			Filter.VendorId = SelectedVendor?.Id;
			Filter.UserId = SelectedUser?.Id;

			ColumnSelector.Refresh();
		}

		protected override async Task ClearFilter()
		{
			// Every filter field is reset to null before the data is reloaded.
			CreateDateRange = null;
			ScheduledDateRange = null;
			Email = null;
			SelectedOrderType = null;
			OrderNumber = null;
			SelectedStatus = null;
			SelectedCustomer = null;
			SelectedVendor = null;
			SelectedUser = null;
			// Set directly because no row selection event runs here.
			_selectAll = false;
			RaisePropertyChanged(nameof(SelectAll), false, true);
			await RefreshData();
		}

		protected override async Task<bool> InitColumnPicker()
		{
			// Builds twelve column entries in display order; the variable is reassigned to a newly
			// resolved instance before each Map, so each list entry is a separate object.
			List<ColumnSelectorItemViewModel> items = new List<ColumnSelectorItemViewModel>();
			ColumnSelectorItemViewModel columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();

			columnSelectorItemViewModel.Map("To", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Subject", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Customer", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Vendor", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Order Type", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Order #", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Create Date", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Update Date", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Scheduled Date", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("User", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Status", true);
			items.Add(columnSelectorItemViewModel);

			columnSelectorItemViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			columnSelectorItemViewModel.Map("Failed Reason", true);
			items.Add(columnSelectorItemViewModel);

			return await ColumnSelector.Init(items, "EmailLogsReportColumns", true);
		}

		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();

			// Nine order types; ShowQuickView has a branch for every one except ItemReceipt, so an
			// ItemReceipt row opens no panel.
			var items = new List<BusinessObjectType>()
			{
				BusinessObjectType.SalesReceipt,
				BusinessObjectType.SaleOrder,
				BusinessObjectType.ShipOrder,
				BusinessObjectType.Invoice,
				BusinessObjectType.ItemReceipt,
				BusinessObjectType.CustomerCredit,
				BusinessObjectType.PurchaseOrder,
				BusinessObjectType.ContainerLoadTracking,
				BusinessObjectType.VendorCredit
			};
			OrderTypes = new ObservableCollection<BusinessObjectType>(items);

			// The generic Enum.GetValues lists every declared EmailStatusType value.
			var statusItems = Enum.GetValues<EmailStatusType>().ToList();
			StatusTypes = new ObservableCollection<EmailStatusType>(statusItems);

			// Panels are initialized one after another and published to the bound properties only
			// after all eight have finished.
			await _invoiceQuickViewPanelViewModel.Initialize();
			await _customerCreditQuickViewPanelViewModel.Initialize();
			await _saleOrderQuickViewPanelViewModel.Initialize();
			await _purchaseOrderQuickViewPanelViewModel.Initialize();
			await _shipOrderQuickViewPanelViewModel.Initialize();
			await _vendorCreditQuickViewDetailedPanelViewModel.Initialize();
			await _containerLoadTrackingQuickViewPanelViewModel.Initialize();
			await _emailLogsQuickViewDetailedPanelViewModel.Initialize();

			InvoiceQuickViewDetailedPanel = _invoiceQuickViewPanelViewModel;
			CustomerCreditQuickViewDetailedPanel = _customerCreditQuickViewPanelViewModel;
			SaleOrderQuickViewDetailedPanel = _saleOrderQuickViewPanelViewModel;
			PurchaseOrderQuickViewDetailedPanel = _purchaseOrderQuickViewPanelViewModel;
			ShipOrderQuickViewDetailedPanel = _shipOrderQuickViewPanelViewModel;
			VendorCreditQuickViewDetailedPanel = _vendorCreditQuickViewDetailedPanelViewModel;
			ContainerLoadTrackingQuickViewPanel = _containerLoadTrackingQuickViewPanelViewModel;
			EmailLogsQuickViewDetailedPanel = _emailLogsQuickViewDetailedPanelViewModel;

			return true;
		}

		protected override void DestroyInternal()
		{
			// Each panel is destroyed once and then nulled, so a repeated call skips it.
			base.DestroyInternal();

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

			if (SaleOrderQuickViewDetailedPanel != null)
			{
				SaleOrderQuickViewDetailedPanel.Destroy();
				SaleOrderQuickViewDetailedPanel = null;
			}

			if (PurchaseOrderQuickViewDetailedPanel != null)
			{
				PurchaseOrderQuickViewDetailedPanel.Destroy();
				PurchaseOrderQuickViewDetailedPanel = null;
			}

			if (ShipOrderQuickViewDetailedPanel != null)
			{
				ShipOrderQuickViewDetailedPanel.Destroy();
				ShipOrderQuickViewDetailedPanel = null;
			}

			if (VendorCreditQuickViewDetailedPanel != null)
			{
				VendorCreditQuickViewDetailedPanel.Destroy();
				VendorCreditQuickViewDetailedPanel = null;
			}

			if (ContainerLoadTrackingQuickViewPanel != null)
			{
				ContainerLoadTrackingQuickViewPanel.Destroy();
				ContainerLoadTrackingQuickViewPanel = null;
			}

			if (EmailLogsQuickViewDetailedPanel != null)
			{
				EmailLogsQuickViewDetailedPanel.Destroy();
				EmailLogsQuickViewDetailedPanel = null;
			}
		}

		private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
		{
			var data = await _customerService.SearchCustomersByName(filter);

			// Skip 0 means a new search, so the list is replaced; any other Skip is a further page
			// appended to the current list.
			if (filter.Skip == 0)
			{
				Customers = new ObservableRangeCollection<CustomerShortDto>(data);
			}
			else
			{
				Customers.AddRange(data);
			}

			return data.Any();
		}

		private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
		{
			// The search model is reduced to a vendor name filter before the call.
			var data = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

			if (filter.Skip == 0)
			{
				Vendors = new ObservableRangeCollection<VendorListDto>(data);
			}
			else
			{
				Vendors.AddRange(data);
			}

			return data.Any();
		}

		private async Task<bool> SearchUsers(SearchFilterModel filter)
		{
			// Only the first page is fetched; requests for later pages return true without loading
			// anything.
			if (filter.Skip != 0)
			{
				return true;
			}

			var users = await _userService.SearchByName(filter.Search);
			Users = new ObservableRangeCollection<UserListItemModel>(users);

			return true;
		}

		public void ShowQuickView(BusinessObjectType type, long? id)
		{
			// A null id leaves every panel unchanged.
			if (id == null)
			{
				return;
			}

			// The checks are independent, but each type matches at most one branch; a type with no
			// branch leaves every panel unchanged.
			if (type == BusinessObjectType.Invoice)
			{
				// The chosen panel is shown first, then HideOtherPanel hides every other order
				// panel.
				InvoiceQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.Invoice);
			}

			if (type == BusinessObjectType.CustomerCredit)
			{
				CustomerCreditQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.CustomerCredit);
			}

			// Sales receipts open in the sale order panel, and hiding is keyed on SaleOrder so
			// that panel stays visible.
			if (type == BusinessObjectType.SaleOrder || type== BusinessObjectType.SalesReceipt)
			{
				SaleOrderQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.SaleOrder);
			}

			if (type == BusinessObjectType.PurchaseOrder)
			{
				PurchaseOrderQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.PurchaseOrder);
			}

			if (type == BusinessObjectType.ShipOrder)
			{
				ShipOrderQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.ShipOrder);
			}

			if (type == BusinessObjectType.VendorCredit)
			{
				VendorCreditQuickViewDetailedPanel.Show(id);
				HideOtherPanel(BusinessObjectType.VendorCredit);
			}

			if (type == BusinessObjectType.ContainerLoadTracking)
			{
				ContainerLoadTrackingQuickViewPanel.Show(id);
				HideOtherPanel(BusinessObjectType.ContainerLoadTracking);
			}
		}

		/// <summary>
		/// Shows the email log panel without hiding any order panel, and HideOtherPanel never
		/// touches it, so it can be open next to one of them.
		/// </summary>
		public void ShowEmailLogsQuickView(long? id)
		{
			EmailLogsQuickViewDetailedPanel.Show(id);
		}

		/// <summary>
		/// Hides every order panel except the one for type; SaleOrder and SalesReceipt share one
		/// panel, so either value keeps it visible.
		/// </summary>
		private void HideOtherPanel(BusinessObjectType type)
		{
			if (type != BusinessObjectType.Invoice)
			{
				InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.CustomerCredit)
			{
				CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.SaleOrder && type != BusinessObjectType.SalesReceipt)
			{
				SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.PurchaseOrder)
			{
				PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.ShipOrder)
			{
				ShipOrderQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.VendorCredit)
			{
				VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
			}

			if (type != BusinessObjectType.ContainerLoadTracking)
			{
				ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
			}
		}
	}
}
