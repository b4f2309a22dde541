/*
 * Drives the QuickBooks customer transaction report list. The user sets filters (order and update
 * date ranges, document type, number, customer, sync and resync flags), and ApplySearchParams
 * copies them into Filter before a search. MapSearchResultToItems then wraps each returned DTO in
 * an item view model whose parent is this list. Row selection feeds SelectionChanged, which
 * recomputes SelectAll and refreshes command states such as ReSyncCommand. Customer lookup pages
 * results into Customers, and the column picker, date filters and log exception panel are child
 * view models that are initialized before the base list and destroyed with it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq;
using OMS.Core.Managers;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Inventory;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;
using OMS.ViewModels.AdminVerification;

namespace OMS.ViewModels.Reports.QbReports.QbCustomerReport
{
    public partial class QbCustomerTransactionReportListViewModel : ListViewModel<QbCustomerTransactionListDto, QbCustomerTransactionReportFilter, QbCustomerTransactionReportItemViewModel>
	{
		#region Private fields
		private readonly CustomerService _customerService;
		private readonly ReportDataSourceService _reportService;
		private readonly DialogHelper _dialogHelper;
		private readonly SyncEntityManager _syncEntityManager;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
		#endregion

		#region Properties
		#region Commands

		#region ReSyncCommand
		/// <summary>
		/// Enabled only while at least one row is selected, as checked by CanReSync;
		/// SelectionChanged triggers the re-check.
		/// </summary>
		public SimpleAsyncDelegateCommand ReSyncCommand => GetAsyncCommand(
			() => ReSyncCommand, ReSync, CanReSync);
		#endregion

		#region SearchCustomersByNameCommand
		public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(
			() => SearchCustomersByNameCommand, SearchCustomersByName);
		#endregion

		#region ExportExcelCommand
		public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(
			() => ExportExcelCommand, ExportExcel);
		#endregion

		#region OpenCommand
		public DelegateCommand OpenCommand => GetCommand(
			() => OpenCommand, OpenSelectedItem);
		#endregion

		#region ShowLogExceptionDetailedPanelCommand

		/// <summary>
		/// Enabled only while there is a current SelectedModel.
		/// </summary>
		public DelegateCommand ShowLogExceptionDetailedPanelCommand => GetCommand(
			() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel, CanShowLogExceptionDetailedPanel);

		#endregion

		public QbLogExceptionDetailedPanelViewModel QbLogExceptionDetailedPanel { get; set; }
		#endregion

		#region SelectAll
		private bool _selectAll;
		public bool SelectAll => _selectAll;
		#endregion

		#region Type
		private BusinessObjectType? _type;
		public BusinessObjectType? Type
		{
			get => _type;
			set
			{
				_type = value;
				this.RaisePropertyChanged(() => Type);
				// IsInvoiceTypeSelected is computed from Type and has no setter of its own, so it
				// must be raised here for its bindings to update.
				this.RaisePropertyChanged(() => IsInvoiceTypeSelected);
			}
		}
		public bool IsInvoiceTypeSelected => Type == BusinessObjectType.Invoice;
		#endregion

		#region Number
		private string _number;
		public string Number
		{
			get => _number;
			set
			{
				_number = value;
				this.RaisePropertyChanged(() => Number);
			}
		}
		#endregion

		#region SelectedCustomer
		private CustomerShortDto _selectedCustomer;
		public CustomerShortDto SelectedCustomer
		{
			get => _selectedCustomer;
			set
			{
				_selectedCustomer = value;
				this.RaisePropertyChanged(() => SelectedCustomer);
			}
		}
		#endregion

		#region ViewNotSynced
		/// <summary>
		/// Starts as true, while ClearFilter sets it to false.
		/// </summary>
		private bool _viewNotSynced = true;
		public bool ViewNotSynced
		{
			get => _viewNotSynced;
			set
			{
				_viewNotSynced = value;
				this.RaisePropertyChanged(() => ViewNotSynced);
			}
		}
		#endregion

		#region ViewQBNotSynced
		private bool _viewQBNotSynced = false;
		public bool ViewQBNotSynced
		{
			get => _viewQBNotSynced;
			set
			{
				_viewQBNotSynced = value;
				this.RaisePropertyChanged(() => ViewQBNotSynced);
			}
		}
		#endregion

		#region ShowNeedReSync
		private bool _showNeedReSync = false;
		public bool ShowNeedReSync
		{
			get => _showNeedReSync;
			set
			{
				_showNeedReSync = value;
				this.RaisePropertyChanged(() => ShowNeedReSync);
			}
		}
		#endregion

		#region ShowQBNeedReSync
		private bool _showQBNeedReSync = false;
		public bool ShowQBNeedReSync
		{
			get => _showQBNeedReSync;
			set
			{
				_showQBNeedReSync = value;
				this.RaisePropertyChanged(() => ShowQBNeedReSync);
			}
		}
		#endregion
		
		#region ExcludeInvoicesWithOnlyExpenses
		private bool _excludeInvoicesWithOnlyExpenses = false;
		public bool ExcludeInvoicesWithOnlyExpenses
		{
			get => _excludeInvoicesWithOnlyExpenses;
			set
			{
				_excludeInvoicesWithOnlyExpenses = value;
				this.RaisePropertyChanged(() => ExcludeInvoicesWithOnlyExpenses);
			}
		}
		#endregion
		
		#region ListFilters
		public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
		public ListFilterDateRangeRequiredViewModel ListFilterUpdateDateRange { get; set; }
		#endregion

		#region Customers
		private ObservableRangeCollection<CustomerShortDto> _customers;
		public ObservableRangeCollection<CustomerShortDto> Customers
		{
			get => _customers;
			set
			{
				_customers = value;
				this.RaisePropertyChanged(() => Customers);
			}
		}
		#endregion

		#region -
		public override bool AutoLoadOnInit => false;
		#endregion
		#endregion

		#region Constructors 
		public QbCustomerTransactionReportListViewModel(ViewParams viewParams, ReportDataSourceService service,
			NavigationManager navigationManager, 
			ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
			ListFilterDateRangeRequiredViewModel listFilterUpdateDateRangeRequiredViewModel,
			Messenger messenger, CustomerService customerService,
			ColumnSelectorViewModel columnSelector,
			ITransactionNavigationHelper transactionNavigationHelper, 
			DialogHelper dialogHelper, SyncEntityManager syncEntityManager,
		QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanelViewModel,
		ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager,
			messenger)
		{
			ColumnSelector = columnSelector;
			ListFilterDateRange = listFilterDateRangeRequiredViewModel;
			ListFilterUpdateDateRange = listFilterUpdateDateRangeRequiredViewModel;
			
			_reportService = service;
			_customerService = customerService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_dialogHelper = dialogHelper;
			_syncEntityManager = syncEntityManager;
			_checkAdminVerificationManager = checkAdminVerificationManager;
			// Both date range filters point back to this list, but only the update-date range has
			// its validation disabled; the order date range keeps it.
			ListFilterDateRange.ParentViewModel = this;
			ListFilterUpdateDateRange.ParentViewModel = this;
			ListFilterUpdateDateRange.DisabledValidation = true;
			
			QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanelViewModel;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sets SelectAll only when every row is selected; because All returns true on an empty
		/// sequence, an empty Items also makes SelectAll true. RaiseCanExecuteChanged then
		/// re-evaluates command predicates such as CanReSync.
		/// </summary>
		public void SelectionChanged()
		{
			_selectAll = Items.All(x => x.Selected);
			this.RaisePropertyChanged(() => this.SelectAll);
			this.RaiseCanExecuteChanged();
		}
		#endregion

		#region IViewModel overrides

		/// <summary>
		/// Returns a new Guid on every call, so two instances built from equal ViewParams never
		/// share a hash id.
		/// </summary>
		public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

		/// <summary>
		/// Initializes the order date filter, the update date filter and the log exception panel,
		/// in that order, and only then runs the base initialization.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			await ListFilterDateRange.Initialize();
			await ListFilterUpdateDateRange.Initialize();
			await QbLogExceptionDetailedPanel.Initialize();
			return await base.InitializeInternal();
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Builds nine columns in display order, each from a freshly resolved item, and passes them
		/// to ColumnSelector.Init together with this report's column key.
		/// </summary>
		protected override async Task<bool> InitColumnPicker()
		{
			var items = new List<ColumnSelectorItemViewModel>();

			var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Document Type", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Order #", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Customer", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Order Date", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Amount", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Update Date", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Sync Status", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Need OMS ReSync", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Need QB ReSync", true);
			items.Add(item);

			return await ColumnSelector.Init(items, "QbCustomerTransactionReportColumns", true);
		}

		/// <summary>
		/// Select is deferred, so a new item view model is resolved for each DTO whenever the
		/// result is enumerated. Each item gets this list as its parent before its Model is set.
		/// </summary>
		protected override IEnumerable<QbCustomerTransactionReportItemViewModel> MapSearchResultToItems(IEnumerable<QbCustomerTransactionListDto> items) =>
			items.Select(x => 
			{
				var item = DependencyLocatorBase.DependencyContainer.Resolve<QbCustomerTransactionReportItemViewModel>();
				item.ParentViewModel = this;
				item.Model = x;
				return item;
			});
		/// <summary>
		/// Copies the current UI state into Filter ahead of a query. Null-conditional access turns
		/// a missing range or customer into null values; for example, with no customer chosen,
		/// CustomerId is sent as null.
		/// </summary>
		protected override void ApplySearchParams()
		{
			Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
			Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
			Filter.UpdatedFrom = ListFilterUpdateDateRange?.DateRange?.StartDate;
			Filter.UpdatedTo = ListFilterUpdateDateRange?.DateRange?.EndDate;
			Filter.Type = Type;
			Filter.CustomerId = SelectedCustomer?.Id;
			Filter.ViewNotSynced = ViewNotSynced;
			Filter.ViewQBNotSynced = ViewQBNotSynced;
			Filter.Number = Number;
			Filter.ShowNeedReSync = ShowNeedReSync;
			Filter.ShowQBNeedReSync = ShowQBNeedReSync;
			Filter.ExcludeInvoicesWithOnlyExpenses = ExcludeInvoicesWithOnlyExpenses;
		}

		/// <summary>
		/// Resets every filter field, including both date ranges, to its empty state. SelectAll is
		/// cleared directly with its own change notification, and the rows' own selection is left
		/// as it is.
		/// </summary>
		protected override Task ClearFilter()
		{
			Number = null;
			ViewNotSynced = false;
			ViewQBNotSynced = false;
			ShowNeedReSync = false;
			ShowQBNeedReSync = false;
			ExcludeInvoicesWithOnlyExpenses = false;
			SelectedCustomer = null;
			Type = null;
			ListFilterDateRange?.Clear();
			ListFilterUpdateDateRange?.Clear();
			_selectAll = false;
			this.RaisePropertyChanged(() => SelectAll);
			return Task.CompletedTask;
		}


		/// <summary>
		/// Base cleanup runs first. The panel is then destroyed and set to null, so a repeated call
		/// skips it.
		/// </summary>
		protected override void DestroyInternal()
		{
			base.DestroyInternal();
			ColumnSelector?.Destroy();
			
			if (QbLogExceptionDetailedPanel != null)
			{
				QbLogExceptionDetailedPanel.Destroy();
				QbLogExceptionDetailedPanel = null;
			}
		}

		#endregion

		#region Private methods
		private bool CanSearch() => ListFilterDateRange?.CanSearch() ?? false;

		/// <summary>
		/// A Skip of 0 starts a new search and replaces Customers, while any other Skip appends the
		/// next page to the existing collection. Returns whether this page held any customers, so
		/// an empty page returns false.
		/// </summary>
		private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
		{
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

		/// <summary>
		/// Does nothing when there is no current row. Otherwise it opens the transaction through
		/// the navigation helper, using the row's type, id and customer id.
		/// </summary>
		private void OpenSelectedItem()
		{
			if (SelectedModel == null) return;
			_transactionNavigationHelper.OpenTransaction(
				SelectedModel.Model.Type, SelectedModel.Model.Id, SelectedModel.Model.CustomerId);
		}

		private bool CanShowLogExceptionDetailedPanel()
		{
			return SelectedModel != null;
		}

		/// <summary>
		/// True as soon as any row is selected; an empty list gives false.
		/// </summary>
		private bool CanReSync()
		{
			return Items.Any(x => x.Selected);
		}
		#endregion

	}
}
