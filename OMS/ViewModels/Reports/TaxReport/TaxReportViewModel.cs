/*
 * Drives the tax report screen. On initialization it loads the warehouse list before the base
 * report class initializes, and it turns each returned row into a TaxReportItemViewModel linked
 * back to this view model. When search parameters are applied, the chosen warehouses are written
 * into the filter, and a separate totals request for that filter fills the ten summary figures. It
 * also sets up the column picker, exports the filtered report to an Excel file the user picks, and
 * opens the sales transactions report for the selected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Tax;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.TaxReport
{
	public class TaxReportViewModel : BaseReportViewModel<TaxReportListItemDto, TaxReportFilter, TaxReportItemViewModel>
	{
		private readonly WarehouseService _warehouseService;
		private readonly ReportDataSourceService _reportService;
		private readonly DialogHelper _dialogHelper;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

		/// <summary>
		/// Warehouses holds the full list loaded at initialization, while SelectedWarehouses is the
		/// user's filter choice; it may be null until assigned and becomes an empty collection
		/// after ClearFilter.
		/// </summary>
		private ObservableRangeCollection<WarehouseDto> _warehouses;
		private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

		/// <summary>
		/// Recomputed only by SelectionChanged and reset to false by ClearFilter; it has no setter,
		/// so the view cannot write it directly.
		/// </summary>
		private bool _selectAll;

		/// <summary>
		/// These totals come from the separate totals request in RefreshCounters, not from summing
		/// the rows in Items.
		/// </summary>
		private decimal _totalItemSales;
		private decimal _totalReturns;
		private decimal _totalDiscount;
		private decimal _totalNetSales;
		private decimal _totalTaxableSales;
		private decimal _totalNonTaxable;
		private decimal _totalTaxExemptSales;
		private decimal _totalGiftCardSales;
		private decimal _totalVoucherSales;
		private decimal _totalTax;

		public TaxReportViewModel(ViewParams viewParams, ReportDataSourceService service,
			NavigationManager navigationManager,
			Messenger messenger, WarehouseService warehouseService, ReportDataSourceService reportDataSourceService,
			DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector,
			ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
			ICheckAdminVerificationManager checkAdminVerificationManager, DynamicDictionaryService dynamicDictionaryService,
			NavigationExplorer navigationExplorer)
			: base(viewParams, service, navigationManager, messenger, dynamicDictionaryService,
				listFilterDateRangeRequiredViewModel, navigationExplorer)
		{
			// Two ReportDataSourceService instances arrive: service goes to the base class, while
			// reportDataSourceService is kept here for totals and export.
			_warehouseService = warehouseService;
			_reportService = reportDataSourceService;
			_dialogHelper = dialogHelper;
			_checkAdminVerificationManager = checkAdminVerificationManager;
			_navigationExplorer = navigationExplorer;
			ColumnSelector = columnSelector;
		}

		public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
		public DelegateCommand OpenSalesTransactionsCommand => GetCommand(() => OpenSalesTransactionsCommand, OpenSalesTransactions);

		public ObservableRangeCollection<WarehouseDto> Warehouses
		{
			get => _warehouses;
			set
			{
				_warehouses = value;
				RaisePropertyChanged(() => Warehouses);
			}
		}

		public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
		{
			get => _selectedWarehouses;
			set
			{
				_selectedWarehouses = value;
				RaisePropertyChanged(() => SelectedWarehouses);
			}
		}

		public bool SelectAll => _selectAll;

		public decimal TotalItemSales
		{
			get => _totalItemSales;
			set
			{
				_totalItemSales = value;
				RaisePropertyChanged(() => TotalItemSales);
			}
		}

		public decimal TotalReturns
		{
			get => _totalReturns;
			set
			{
				_totalReturns = value;
				RaisePropertyChanged(() => TotalReturns);
			}
		}

		public decimal TotalDiscount
		{
			get => _totalDiscount;
			set
			{
				_totalDiscount = value;
				RaisePropertyChanged(() => TotalDiscount);
			}
		}

		public decimal TotalNetSales
		{
			get => _totalNetSales;
			set
			{
				_totalNetSales = value;
				RaisePropertyChanged(() => TotalNetSales);
			}
		}

		public decimal TotalTaxableSales
		{
			get => _totalTaxableSales;
			set
			{
				_totalTaxableSales = value;
				RaisePropertyChanged(() => TotalTaxableSales);
			}
		}

		public decimal TotalNonTaxable
		{
			get => _totalNonTaxable;
			set
			{
				_totalNonTaxable = value;
				RaisePropertyChanged(() => TotalNonTaxable);
			}
		}
		public decimal TotalTaxExemptSales
		{
			get => _totalTaxExemptSales;
			set
			{
				_totalTaxExemptSales = value;
				RaisePropertyChanged(() => TotalTaxExemptSales);
			}
		}
		public decimal TotalGiftCardSales
		{
			get => _totalGiftCardSales;
			set
			{
				_totalGiftCardSales = value;
				RaisePropertyChanged(() => TotalGiftCardSales);
			}
		}
		public decimal TotalVoucherSales
		{
			get => _totalVoucherSales;
			set
			{
				_totalVoucherSales = value;
				RaisePropertyChanged(() => TotalVoucherSales);
			}
		}
		public decimal TotalTax
		{
			get => _totalTax;
			set
			{
				_totalTax = value;
				RaisePropertyChanged(() => TotalTax);
			}
		}

		public void SelectionChanged()
		{
			// All returns true on an empty sequence, so an empty Items list reports SelectAll as
			// true.
			_selectAll = Items.All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll);
			// Lets commands re-check whether they can run now that selection has changed.
			RaiseCanExecuteChanged();
		}

		protected override IEnumerable<TaxReportItemViewModel> MapSearchResultToItems(IEnumerable<TaxReportListItemDto> items)
		{
			// Select is lazy, so each row view model is resolved from the container only when the
			// caller enumerates the result; the parent is set before the model is assigned.
			return items.Select(x =>
			{
				var itemViewModel = DependencyContainer.Resolve<TaxReportItemViewModel>();
				itemViewModel.ParentViewModel = this;
				itemViewModel.Model = x;
				return itemViewModel;
			});
		}

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();
			// After the base step, warehouses without an Id are dropped: selecting warehouses with
			// Ids 3, none and 7 sends [3, 7]; a null SelectedWarehouses sends null rather than an
			// empty list.
			Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
		}

		protected override async Task<bool> InitializeInternal()
		{
			// Warehouses are fetched before base initialization runs, and the base result is
			// returned unchanged.
			var warehouses = await _warehouseService.GetAll(true);
			Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
			return await base.InitializeInternal();
		}

		protected override async Task RefreshCounters()
		{
			var totals = await _reportService.LoadTaxReportTotalsAsync(Filter);
			// A null response leaves the previously shown totals in place.
			if (totals == null)
				return;

			TotalItemSales = totals.TotalItemSales;
			TotalReturns = totals.TotalReturns;
			TotalDiscount = totals.TotalDiscount;
			TotalNetSales = totals.TotalNetSales;
			TotalTaxableSales = totals.TotalTaxableSales;
			TotalNonTaxable = totals.TotalNonTaxable;
			TotalTaxExemptSales = totals.TotalTaxExemptSales;
			TotalGiftCardSales = totals.TotalGiftCardSales;
			TotalVoucherSales = totals.TotalVoucherSales;
			TotalTax = totals.TotalTax;
		}

		protected override async Task ClearFilter()
		{
			await base.ClearFilter();
			// An empty collection rather than null, so the next ApplySearchParams sends an empty
			// warehouse list.
			SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
			_selectAll = false;
			RaisePropertyChanged(() => SelectAll);
			// Runs after the base reset and the local resets so the refreshed data reflects the
			// cleared filter.
			await RefreshData();
		}

		protected override async Task<bool> InitColumnPicker()
		{
			// Eleven columns are built in this order and handed to ColumnSelector together with
			// the "TaxReportColumns" key.
			var columns = new List<ColumnSelectorItemViewModel>();

			var storeColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			storeColumn.Map("Store", true);
			columns.Add(storeColumn);

			var itemSalesColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			itemSalesColumn.Map("Item Sales", true);
			columns.Add(itemSalesColumn);

			var returnsColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			returnsColumn.Map("Returns", true);
			columns.Add(returnsColumn);

			var discountColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			discountColumn.Map("Discount", true);
			columns.Add(discountColumn);

			var netSalesColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			netSalesColumn.Map("Net Sales", true);
			columns.Add(netSalesColumn);

			var taxableSalesColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			taxableSalesColumn.Map("Taxable Sales", true);
			columns.Add(taxableSalesColumn);

			var nonTaxableColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			nonTaxableColumn.Map("Non Taxable Sales", true);
			columns.Add(nonTaxableColumn);

			var taxExemptColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			taxExemptColumn.Map("Tax Exempt Sales", true);
			columns.Add(taxExemptColumn);

			var giftCardColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			giftCardColumn.Map("Gift Card", true);
			columns.Add(giftCardColumn);

			var voucherColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			voucherColumn.Map("Voucher", true);
			columns.Add(voucherColumn);

			var taxColumn = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			taxColumn.Map("Tax", true);
			columns.Add(taxColumn);

			return await ColumnSelector.Init(columns, "TaxReportColumns", true);
		}

		protected override void DestroyInternal()
		{
			base.DestroyInternal();
			// Torn down after the base cleanup; the null check covers a selector that was never
			// set.
			ColumnSelector?.Destroy();
		}

		private bool CanSearch()
		{
			// False when there is no date range filter; otherwise the date range filter decides.
			return ListFilterDateRange?.CanSearch() ?? false;
		}

		private async Task ExportExcel()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog()
			{
				DefaultExt = ".xlsx",
				Filter = "Excel files (*.xlsx)|*.xlsx",
				AddExtension = true
			};
			// ShowDialog returns null or false when the dialog is cancelled or closed, and nothing
			// is exported in that case.
			bool? result = saveFileDialog.ShowDialog();
			if (result != true)
				return;
			// The export is built from the current Filter, not from the rows loaded in Items, and
			// writes to the stream of the chosen file.
			await _reportService.ExportReportAsync(Filter, saveFileDialog.OpenFile(), "excel");
		}

		private void OpenSalesTransactions()
		{
			// The drill-down needs a selected row; without one the command does nothing.
			if (SelectedModel is null)
			{
				return;
			}

			// Copies the report's current date range and warehouse selection, dropping warehouses
			// without an Id as ApplySearchParams does; the selected row's Id is then passed to
			// SetWarehouse.
			var filter = new SalesTransactionsFilter()
			{
				DateFrom = ListFilterDateRange?.DateRange?.StartDate,
				DateTo = ListFilterDateRange?.DateRange?.EndDate,
				WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList()
			};
			filter.SetWarehouse(SelectedModel?.Id);
			
			// The filter must be stored under this key before navigating, since it is handed over
			// only through the shared ViewParams.
			ViewParams["InputFilterParams"] = filter;
			_navigationExplorer.ShowSalesTransactionReport();
		}
	}
}
