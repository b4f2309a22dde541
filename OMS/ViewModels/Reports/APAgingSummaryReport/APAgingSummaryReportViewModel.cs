/*
 * Drives the accounts payable aging summary list. Filter choices live in bindable properties;
 * ApplySearchParams copies them into Filter; each returned DTO becomes a row view model that
 * points back here; and RefreshCounters loads the column totals separately using the same Filter.
 * InitializeInternal seeds defaults, partly from company settings, before awaiting base
 * initialization, while ClearFilter resets every flag to false. Two commands export the current
 * Filter to an Excel file and open a vendor detail report for the selected row.
 */
using System.ComponentModel.Design;
using System.IO;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports.APSummary;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Vendor.List;

namespace OMS.ViewModels.Reports.APAgingSummaryReport;

public class APAgingSummaryReportViewModel : ListViewModel<APSummaryReportDto, APSummaryFilter,
	APAgingSummaryReportItemViewModel>
{
	public APAgingSummaryReportViewModel(ViewParams viewParams,
		ReportDataSourceService service,
		NavigationManager navigationManager,
		OMS.Utils.Helpers.Messenger.Messenger messenger,
		ListFilterDateRangeRequiredViewModel
			listFilterDateRangeRequiredViewModel,
		OMS.Utils.Helpers.DialogHelper dialogHelper,
		NavigationExplorer navigationExplorer,
		ColumnSelectorViewModel columnSelector,
		VendorService vendorService,
		ICheckAdminVerificationManager checkAdminVerificationManager,
		OMS.Core.Providers.CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager,
		messenger)
	{
		// The same service instance is passed to the base and kept here for the totals and export
		// calls.
		_reportService = service;
		ColumnSelector = columnSelector;
		ListFilterDateRange = listFilterDateRangeRequiredViewModel;
		_dialogHelper = dialogHelper;
		_navigationExplorer = navigationExplorer;
		_vendorService = vendorService;
		_checkAdminVerificationManager = checkAdminVerificationManager;
		_companySettingsProvider = companySettingsProvider;
		// Links the date range filter back to this view model.
		ListFilterDateRange.ParentViewModel = this;
	}

	#region Commands

	public SimpleAsyncDelegateCommand ExportExcelCommand =>
		GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
	
	/// <summary>
	/// Does nothing when no row is selected; see OpenDetailReport.
	/// </summary>
	public SimpleAsyncDelegateCommand OpenDetailReportCommand =>
		GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);

	#endregion

	#region Properties

	public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

	public string DisplayName
	{
		get => _displayName;
		set
		{
			_displayName = value;
			RaisePropertyChanged(() => DisplayName);
		}
	}

	public bool OnlyOpenBalance
	{
		get => _onlyOpenBalance;
		set
		{
			_onlyOpenBalance = value;
			RaisePropertyChanged(() => OnlyOpenBalance);
		}
	}

	public bool ExcludeInReview
	{
		get => _excludeInReview;
		set
		{
			_excludeInReview = value;
			RaisePropertyChanged(() => ExcludeInReview);
		}
	}

	public bool IncludeProformaBills
	{
		get => _includeProformaBills;
		set
		{
			_includeProformaBills = value;
			RaisePropertyChanged(() => IncludeProformaBills);
		}
	}

	public bool IncludeInReviewBills
	{
		get => _includeInReviewBills;
		set
		{
			_includeInReviewBills = value;
			RaisePropertyChanged(() => IncludeInReviewBills);
		}
	}

	public decimal TotalCurrentAmount
	{
		get => _totalCurrentAmount;
		set
		{
			_totalCurrentAmount = value;
			RaisePropertyChanged(() => TotalCurrentAmount);
		}
	}

	public decimal TotalBalance31
	{
		get => _totalBalance31;
		set
		{
			_totalBalance31 = value;
			RaisePropertyChanged(() => TotalBalance31);
		}
	}

	public decimal TotalBalance50
	{
		get => _totalBalance50;
		set
		{
			_totalBalance50 = value;
			RaisePropertyChanged(() => TotalBalance50);
		}
	}

	public decimal TotalBalance60
	{
		get => _totalBalance60;
		set
		{
			_totalBalance60 = value;
			RaisePropertyChanged(() => TotalBalance60);
		}
	}

	public decimal TotalBalance80
	{
		get => _totalBalance80;
		set
		{
			_totalBalance80 = value;
			RaisePropertyChanged(() => TotalBalance80);
		}
	}

	public decimal TotalBalance90
	{
		get => _totalBalance90;
		set
		{
			_totalBalance90 = value;
			RaisePropertyChanged(() => TotalBalance90);
		}
	}

	public decimal TotalBalanceOver90
	{
		get => _totalBalanceOver90;
		set
		{
			_totalBalanceOver90 = value;
			RaisePropertyChanged(() => TotalBalanceOver90);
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

	/// <summary>
	/// There is no setter, so SelectionChanged and ClearFilter write the field directly and raise
	/// the notification themselves.
	/// </summary>
	public bool SelectAll => _selectAll;

	private bool _selectAll;
	private decimal _totalBalance31;
	private decimal _totalBalance50;
	private decimal _totalBalance60;
	private decimal _totalBalance80;
	private decimal _totalBalance90;
	private decimal _totalBalanceOver90;
	private decimal _total;
	private string _displayName;
	private bool _onlyOpenBalance;
	private bool _excludeInReview;
	private decimal _totalCurrentAmount;
	private bool _includeProformaBills;
	private bool _includeInReviewBills;

	#endregion

	public void SelectionChanged()
	{
		// All returns true for an empty Items, so an empty list reports SelectAll as true; with
		// three rows of which two are selected it is false.
		_selectAll = Items.All(x => x.Selected);
		RaisePropertyChanged(() => SelectAll);
		// Lets commands that depend on row selection re-evaluate.
		RaiseCanExecuteChanged();
	}

	protected override IEnumerable<APAgingSummaryReportItemViewModel>
		MapSearchResultToItems(IEnumerable<APSummaryReportDto> items)
	{
		// Select is deferred, so rows are resolved when the result is enumerated, and each new
		// enumeration resolves fresh instances.
		return items.Select(x =>
		{
			var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<APAgingSummaryReportItemViewModel>();
			// The back reference is set before Model is assigned, so the row already has its
			// parent when it receives its data.
			itemVm.ParentViewModel = this;
			itemVm.Model = x;
			return itemVm;
		});
	}

	protected override async Task<bool> InitializeInternal()
	{
		// Initial state shows only open balances, while ClearFilter later turns this off, so a
		// cleared filter differs from the starting one.
		OnlyOpenBalance = true;

		var companySettings = await _companySettingsProvider.Get();
		// Both bill inclusion flags start from company settings and are only read here at
		// initialization.
		IncludeProformaBills = companySettings.IncludeProformaBillsInVendorCenter;
		IncludeInReviewBills = companySettings.IncludeInReviewBillsInVendorCenter;
		return await base.InitializeInternal();
	}

	protected override void ApplySearchParams()
	{
		// Only the end date is forwarded; if there is no range or no end date, DateTo becomes
		// null.
		Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
		// The free-text DisplayName is sent as the vendor name filter.
		Filter.VendorName = DisplayName;
		Filter.OnlyOpenBalance = OnlyOpenBalance;
		Filter.ExcludeInReview = ExcludeInReview;
		Filter.IncludeInReviewBills = IncludeInReviewBills;
		Filter.IncludeProformaBills = IncludeProformaBills;
	}

	protected override Task ClearFilter()
	{
		ListFilterDateRange?.Clear();
		DisplayName = null;
		OnlyOpenBalance = false;
		ExcludeInReview = false;
		IncludeInReviewBills = false;
		IncludeProformaBills = false;
		// Resets the backing field directly because SelectAll has no setter; row Selected flags
		// are not touched here.
		_selectAll = false;
		RaisePropertyChanged(() => SelectAll);
		return Task.CompletedTask;
	}

	protected override async Task<bool> InitColumnPicker()
	{
		// Ten columns are built in display order, each resolved from the container and given its
		// header text.
		var items = new List<ColumnSelectorItemViewModel>();

		var vendorColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		vendorColumn.Map("Vendor");
		items.Add(vendorColumn);

		var openBalanceColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		openBalanceColumn.Map("Open Balance");
		items.Add(openBalanceColumn);

		var currentColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		currentColumn.Map("Current");
		items.Add(currentColumn);

		var days1To30Column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		days1To30Column.Map("1 - 30 Days");
		items.Add(days1To30Column);

		var days31To50Column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		days31To50Column.Map("31 - 50 Days");
		items.Add(days31To50Column);

		var days51To60Column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		days51To60Column.Map("51 - 60 Days");
		items.Add(days51To60Column);

		var days61To80Column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		days61To80Column.Map("61 - 80 Days");
		items.Add(days61To80Column);

		var days81To90Column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		days81To90Column.Map("81 - 90 Days");
		items.Add(days81To90Column);

		var over90DaysColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		over90DaysColumn.Map("> 90 Days");
		items.Add(over90DaysColumn);

		var totalColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
		totalColumn.Map("Total");
		items.Add(totalColumn);

		// The list and a fixed key string are handed to the column selector, and its result
		// becomes this method's result.
		return await ColumnSelector.Init(items, "APAgingSummaryReportColumns");
	}

	protected override async Task RefreshCounters()
	{
		// Uses Filter as last filled, so the totals match the same search parameters as the rows.
		var report = await _reportService.LoadAPSummaryReportTotals(Filter);
		// A null result leaves the previous totals on screen.
		if (report == null) return;
		TotalCurrentAmount = report.TotalCurrentAmount;
		TotalBalance31 = report.TotalBalance31;
		TotalBalance50 = report.TotalBalance50;
		TotalBalance60 = report.TotalBalance60;
		TotalBalance80 = report.TotalBalance80;
		TotalBalance90 = report.TotalBalance90;
		TotalBalanceOver90 = report.TotalBalanceOver90;
		Total = report.Total;
	}

	public override object GetHashId(ViewParams viewParams)
	{
		// Returns a new value on every call, so no two calls ever produce equal ids.
		return Guid.NewGuid();
	}

	private async Task ExportExcel()
	{
		var saveFileDialog = new SaveFileDialog
		{
			FileName = "Export",
			Title = "Save as",
			Filter = "Excel Files (*.xlsx)|*.xlsx",
			DefaultExt = "xlsx",
			AddExtension = true,
			RestoreDirectory = true
		};

		// ShowDialog returns a nullable bool; only an explicit false stops here, and a null result
		// continues.
		if (saveFileDialog.ShowDialog() == false)
			return;

		// Exports with Filter as last filled by ApplySearchParams, not straight from the filter
		// properties.
		await using var stream = await _reportService.BuildAccountPayableAgingSummaryExcelReport(Filter);

		// FileMode.Create overwrites an existing file; both streams are disposed when the method
		// exits, which closes the file.
		await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
		await stream.CopyToAsync(fileStream);
	}

	private async Task OpenDetailReport()
	{
		if (SelectedModel == null)
			return;
		// The target report receives only the vendor's Id and name, taken from the selected row.
		await _navigationExplorer.GotoVendorDetailReport(new VendorListDto {Id = SelectedModel.Id, Name = SelectedModel.DisplayName});
	}

	#region Fields

	private readonly ReportDataSourceService _reportService;
	private readonly VendorService _vendorService;
	private readonly OMS.Utils.Helpers.DialogHelper _dialogHelper;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
	private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

	#endregion
}
