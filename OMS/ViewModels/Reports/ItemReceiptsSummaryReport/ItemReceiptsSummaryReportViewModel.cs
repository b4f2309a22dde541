/*
 * Drives the item receipts summary report list. Filters for date range, one vendor and several
 * warehouses are copied into Filter before each search, and the totals are loaded separately
 * through RefreshCounters. The date range is initialized and preset before the base
 * initialization, and the warehouses load afterwards. Selected rows can open the detail report,
 * with the current filters passed through ViewParams, or the filtered data can be exported to an
 * Excel file.
 */
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Columns.Reports;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Remote.Services;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Reports.Client.Services;
using OMS.ViewModels.AdminVerification;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;


namespace OMS.ViewModels.Reports.ItemReceiptsSummaryReport
{
	public class ItemReceiptsSummaryReportViewModel : ListViewModel<ItemReceiptSummaryListItemDto, ItemReceiptSummaryFilter,
		ItemReceiptsSummaryReportItemViewModel>
	{
		#region variables

		private readonly VendorService _vendorService;
		private readonly WarehouseService _warehouseService;
		private readonly ReportDataSourceService _reportService;
		private readonly DialogHelper _dialogHelper;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

		private ObservableRangeCollection<VendorListDto> _vendors;
		private VendorListDto _selectedVendor;

		private ObservableRangeCollection<WarehouseDto> _warehouses;
		private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

		private decimal _totalReceipts;
		private decimal _totalCredits;
		private decimal _total;

		private bool _selectAll;
		#endregion variables

		/// <summary>
		/// The report service is passed to the base as its data service and also kept for totals
		/// and export. The date range filter gets this as its parent.
		/// </summary>
		public ItemReceiptsSummaryReportViewModel(ViewParams viewParams,
			ReportDataSourceService service,
			NavigationManager navigationManager,
			Messenger messenger,
			VendorService vendorService,
			WarehouseService warehouseService,
			DialogHelper dialogHelper,
			ColumnSelectorViewModel columnSelector,
			NavigationExplorer navigationExplorer,
			ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ICheckAdminVerificationManager checkAdminVerificationManager)
			: base(viewParams, service, navigationManager, messenger)
		{
			_reportService = service;
			_vendorService = vendorService;
			_warehouseService = warehouseService;
			_dialogHelper = dialogHelper;
			_navigationExplorer = navigationExplorer;
			_checkAdminVerificationManager = checkAdminVerificationManager;

			ColumnSelector = columnSelector;
			ListFilterDateRange = listFilterDateRangeRequiredViewModel;
			ListFilterDateRange.ParentViewModel = this;
		}

		#region commands

		/// <summary>
		/// Each command comes from GetAsyncCommand, keyed by its own property expression.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
			=> GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

		public SimpleAsyncDelegateCommand OpenDetailReportCommand
		=> GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);

		public SimpleAsyncDelegateCommand ExportExcelCommand
			=> GetAsyncCommand(() => ExportExcelCommand, ExportExcel);


		#endregion commands

		#region properties

		public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

		public ObservableRangeCollection<VendorListDto> Vendors
		{
			get => _vendors;
			set
			{
				_vendors = value;
				RaisePropertyChanged(() => Vendors);
			}
		}

		public VendorListDto SelectedVendor
		{
			get => _selectedVendor;
			set
			{
				_selectedVendor = value;
				RaisePropertyChanged(() => SelectedVendor);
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

		public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
		{
			get => _selectedWarehouses;
			set
			{
				_selectedWarehouses = value;
				RaisePropertyChanged(() => SelectedWarehouses);
			}
		}


		public decimal TotalReceipts
		{
			get => _totalReceipts;
			set
			{
				_totalReceipts = value;
				RaisePropertyChanged(() => TotalReceipts);
			}
		}

		public decimal TotalCredits
		{
			get => _totalCredits;
			set
			{
				_totalCredits = value;
				RaisePropertyChanged(() => TotalCredits);
			}
		}

		public decimal Total
		{
			get => _total;
			set
			{
				_total = value;
				RaisePropertyChanged(() => Total);
			}
		}

		public bool SelectAll => _selectAll;
		#endregion properties


		/// <summary>
		/// All returns true on an empty sequence, so an empty list reports SelectAll as true.
		/// Can-execute states are refreshed afterwards, since commands may depend on selection.
		/// </summary>
		public void SelectionChanged()
		{
			_selectAll = Items.All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll);

			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The ThisMonth preset is applied before base initialization runs, so the range is already
		/// set at that point. Warehouses load last, and the method returns true unconditionally.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			await ListFilterDateRange.Initialize();
			ListFilterDateRange.DateRange = DateRangePresetHelper.GetDateRangeByPreset(DateRangePreset.ThisMonth);

			await base.InitializeInternal();

			var warehouses = await _warehouseService.GetAll();
			Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
			RaisePropertyChanged(() => Warehouses);

			return true;
		}

		#region load data

		protected override IEnumerable<ItemReceiptsSummaryReportItemViewModel> MapSearchResultToItems(
			IEnumerable<ItemReceiptSummaryListItemDto> items)
		{
			// Select is deferred, so row view models are resolved only when the result is
			// enumerated, and each enumeration creates new instances.
			return items.Select(
				x =>
				{
					var viewModel =
						DependencyLocatorBase.DependencyContainer
							.Resolve<ItemReceiptsSummaryReportItemViewModel>();
					viewModel.ParentViewModel = this;
					viewModel.Model = x;
					return viewModel;
				});
		}

		protected override void ApplySearchParams()
		{
			// The base runs first, then these fields overwrite Filter. A missing range or vendor
			// gives null values.
			base.ApplySearchParams();

			Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
			Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;

			Filter.VendorId = SelectedVendor?.Id;
			// A null SelectedWarehouses gives null WarehouseIds, while an empty collection gives
			// an empty list. Entries without an Id are dropped, so warehouses with Ids 3, null and
			// 7 give the list 3, 7.
			Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
		}

		protected override async Task ClearFilter()
		{
			SelectedVendor = null;
			// Reset to an empty collection rather than null, so the next ApplySearchParams sends
			// an empty WarehouseIds list.
			SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

			ListFilterDateRange?.Clear();

			_selectAll = false; RaisePropertyChanged(nameof(SelectAll));

			// The data reloads only after every filter has been reset.
			await RefreshData();
		}

		protected override async Task RefreshCounters()
		{
			// Uses Filter as it stands, so ApplySearchParams must already have filled it. A null
			// result leaves the previous totals in place.
			var sum = await _reportService.LoadItemReceiptsSummaryReportTotals(Filter);
			if (sum == null) return;
			TotalReceipts = sum.TotalReceipts;
			TotalCredits = sum.TotalCredits;
			Total = sum.Total;
		}

		protected override async Task<bool> InitColumnPicker()
		{
			// All four columns start visible. The column set is stored under the name
			// ItemReceiptsSummaryReportColumns.
			var columns = new List<ColumnSelectorItemViewModel>
			{
				DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map(
					"Vendor", true),

				DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map(
					"Total Receipts", true),

				DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map(
					"Total Credits", true),

				DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map(
					"Total", true),
			};

			return await ColumnSelector.Init(columns, nameof(ItemReceiptsSummaryReportColumns), displayBooleanProperties: true);
		}

		protected override void DestroyInternal()
		{
			base.DestroyInternal();

			// Runs after base teardown; the null check covers a selector that was never assigned.
			ColumnSelector?.Destroy();
		}

		private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
		{
			var list = await _vendorService.SearchVendors(
				VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

			// A Skip of 0 starts a new result set and replaces the list, while later pages are
			// appended. The return value is false once a page comes back empty.
			if (filter.Skip == 0) Vendors = new ObservableRangeCollection<VendorListDto>(list);
			else Vendors.AddRange(list);
			return list.Any();
		}

		#endregion load data

		private bool CanSearch()
		{
			// Searching is blocked when no date range view model is present.
			return ListFilterDateRange?.CanSearch() ?? false;
		}

		#region export excel

		private async Task ExportExcel()
		{
			var dialog = _dialogHelper.CreateSaveFileDialog(
				filter: "Excel (*.xlsx)|*.xlsx",
				filename: $"Receipts_Summary_Report");
			// A closed or cancelled dialog, where ShowDialog returns null or false, ends the
			// export before the report is built.
			if (!dialog.ShowDialog().GetValueOrDefault())
				return;

			var doc = await _reportService.BuildItemReceiptsSummaryExcelReport(Filter);

			if (doc == null) return;
			var yesFlow = await _dialogHelper.ShowPrintOrOpenConfirmationForExcel();

			// The confirmation has three outcomes: null cancels before anything is written, true
			// prints and false opens the saved file.
			if (yesFlow == null) return;

			// File.Create overwrites an existing file at the chosen path. The using block closes
			// the file before it is printed or opened.
			await using (var fileStream = File.Create(dialog.FileName))
			{
				// Rewinds so the copy starts at the first byte wherever the build left the stream
				// position.
				doc.Seek(0, SeekOrigin.Begin);
				await doc.CopyToAsync(fileStream);
			}

			switch (yesFlow)
			{
				case true:
					await _dialogHelper.PrintExcelFile(dialog.FileName);
					break;
				case false:
					_dialogHelper.OpenFile(dialog.FileName);
					break;
			}
		}

		#endregion export excel

		#region detail reports

		private async Task OpenDetailReport()
		{
			// The detail filter takes the date range and warehouses from this report. Its vendor
			// comes from the selected row's Id, not from the SelectedVendor filter.
			if (SelectedModel == null) return;

			ViewParams["InputFilterParams"] = new ItemReceiptDetailFilter()
			{
				DateFrom = ListFilterDateRange?.DateRange?.StartDate,
				DateTo = ListFilterDateRange?.DateRange?.EndDate,

				VendorId = SelectedModel.Id,
				WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
			};

			// InputModel is written only when the row has an Id. Otherwise the detail view gets
			// the filter alone from this call.
			if (SelectedModel.Id.HasValue)
			{
				var vendor = await _vendorService.Get(SelectedModel.Id.Value);
				ViewParams["InputModel"] = vendor;
			}

			// Navigation happens last, after both ViewParams entries have been written.
			_navigationExplorer.ShowItemReceiptsDetail();
		}

		#endregion detail reports
	}
}
