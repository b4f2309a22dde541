/*
 * Lists the profit-and-loss summary rows of one purchase order and shows totals for the current
 * filter. Before a search, ApplySearchParams copies PurchaseOrderId and the sale order number into
 * Filter. MapSearchResultToItems maps the rows, and RefreshCounters loads the totals from the
 * report data source service. Excel export asks for a target file, chooses the grouping from the
 * session and streams the built report into it, passing false as the third report argument where
 * the detail view passes true.
 */
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary;

public partial class PurchaseOrderCostInfoSummaryViewModel
	: ListViewModel<PurchaseOrderProfitAndLossSummaryDto, PurchaseOrderProfitAndLossFilter,
		PurchaseOrderCostInfoSummaryItemViewModel>
{
	private readonly ReportDataSourceService _reportDataSourceService;
	private readonly DialogHelper _dialogHelper;
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	private string _saleOrderNumber;
	private decimal _totalCost;
	private decimal _totalSalePrice;
	private decimal _totalGrossMargin;
	private decimal _grossMarginPercent;
	private decimal _totalCogs;
	private decimal _totalLandedCost;

	public PurchaseOrderCostInfoSummaryViewModel(ViewParams viewParams,
		ISearchService<PurchaseOrderProfitAndLossSummaryDto, PurchaseOrderProfitAndLossFilter> service,
		NavigationManager navigationManager, Messenger messenger,
		ITransactionNavigationHelper transactionNavigationHelper, ReportDataSourceService reportDataSourceService,
		DialogHelper dialogHelper)
		: base(viewParams, service, navigationManager, messenger)
	{
		_transactionNavigationHelper = transactionNavigationHelper;
		_reportDataSourceService = reportDataSourceService;
		_dialogHelper = dialogHelper;
	}

	public SimpleAsyncDelegateCommand ExportExcelCommand
		=> GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

	public DelegateCommand OpenDocumentReportCommand
		=> GetCommand(() => OpenDocumentReportCommand, OpenDocument);

	/// <summary>
	/// Must be set before a search or export, since ApplySearchParams copies it into the filter.
	/// </summary>
	public long PurchaseOrderId { get; set; }

	public string SaleOrderNumber
	{
		get => _saleOrderNumber;
	}

	/// <summary>
	/// These totals are written only by RefreshCounters and raise their change, so the panel shows
	/// each reload.
	/// </summary>
	public decimal TotalCogs
	{
		get => _totalCogs;
		set
		{
			_totalCogs = value;
			RaisePropertyChanged(() => TotalCogs);
		}
	}

	public decimal TotalLandedCost
	{
		get => _totalLandedCost;
		set
		{
			_totalLandedCost = value;
			RaisePropertyChanged(() => TotalLandedCost);
		}
	}
	
	public decimal TotalCost
	{
		get => _totalCost;
		set
		{
			_totalCost = value;
			RaisePropertyChanged(() => TotalCost);
		}
	}

	public decimal TotalSalePrice
	{
		get => _totalSalePrice;
		set
		{
			_totalSalePrice = value;
			RaisePropertyChanged(() => TotalSalePrice);
		}
	}

	public decimal TotalGrossMargin
	{
		get => _totalGrossMargin;
		set
		{
			_totalGrossMargin = value;
			RaisePropertyChanged(() => TotalGrossMargin);
		}
	}

	public decimal GrossMarginPercent
	{
		get => _grossMarginPercent;
		set
		{
			_grossMarginPercent = value;
			RaisePropertyChanged(() => GrossMarginPercent);
		}
	}

	public async Task Clear()
	{
		await ClearFilter();
	}

	public async Task ExportExcelAsync()
	{
		var dialog = new SaveFileDialog
		{
			Filter = @"XLSX (*.XLSX)|*.XLSX", FileName = "profit_and_loss.xlsx"
		};
		// A cancelled or closed dialog gives false or null, and the export stops here.
		var result = dialog.ShowDialog();
		if (!result.GetValueOrDefault())
		{
			return;
		}

		IsDataLoading = true;

		// The grouping is read from the session, and each case forwards the matching
		// PurchaseOrderGroupBy value to SaveProfitAndLossReport.
		switch (Session.PurchaseOrderGroupBy)
		{
			case PurchaseOrderGroupBy.None:
				await GeneratePoOrderReport(dialog);
				break;
			case PurchaseOrderGroupBy.ByPo:
				await GeneratePoReport(dialog);
				break;
			case PurchaseOrderGroupBy.ByPoSo:
				await GeneratePoSoReport(dialog);
				break;
			case PurchaseOrderGroupBy.ByPos:
				await GeneratePoSupplierReport(dialog);
				break;
		}

		// Reached only after the chosen report has been written, since each case awaits it.
		IsDataLoading = false;
		_dialogHelper.SuccessNotification("The report was saved.");
	}

	/// <summary>
	/// Unlike the detail view, this view writes no ItemId.
	/// </summary>
	protected override void ApplySearchParams()
	{
		Filter.PurchaseOrderId = PurchaseOrderId;
		Filter.SaleOrderNumber = SaleOrderNumber;
	}

	/// <summary>
	/// Only the sale order number is reset, and its change is raised so bindings reread it before
	/// the fresh search runs.
	/// </summary>
	protected override async Task ClearFilter()
	{
		_saleOrderNumber = null;
		RaisePropertyChanged(() => SaleOrderNumber, false, true);
		await Search(true);
	}

	protected override async Task RefreshCounters()
	{
		// Uses the same Filter as the rows; a null result leaves the previous totals shown.
		PurchaseOrderProfitAndLossTotalDto totals =
			await _reportDataSourceService.LoadPurchaseOrderProfitAndLossTotalsAsync(Filter);
		if (totals == null)
		{
			return;
		}

		TotalCogs = totals.TotalCogs;
		TotalLandedCost = totals.TotalLandedCost;
		TotalCost = totals.TotalCost;
		TotalSalePrice = totals.TotalSalePrice;
		TotalGrossMargin = totals.TotalGrossMargin;
		GrossMarginPercent = totals.GrossMarginPercent;
	}

	protected override IEnumerable<PurchaseOrderCostInfoSummaryItemViewModel> MapSearchResultToItems(
		IEnumerable<PurchaseOrderProfitAndLossSummaryDto> items)
	{
		var list = new List<PurchaseOrderCostInfoSummaryItemViewModel>();

		foreach (var item in items)
		{
			// Each summary row is a new container-resolved view model that gets this view model as
			// its parent before its model is set.
			var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderCostInfoSummaryItemViewModel>();
			itemViewModel.ParentViewModel = this;
			itemViewModel.Model = item;
			list.Add(itemViewModel);
		}

		return list;
	}

	private void OpenDocument()
	{
		// Nothing opens when no row is selected; otherwise a purchase order is opened by the
		// selected row's Id.
		if (SelectedModel == null)
		{
			return;
		}

		_transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel.Id);
	}

	/// <summary>
	/// Each of these wrappers passes one grouping value to SaveProfitAndLossReport.
	/// </summary>
	private Task GeneratePoOrderReport(SaveFileDialog dialog) => SaveProfitAndLossReport(dialog, PurchaseOrderGroupBy.None);

	private Task GeneratePoReport(SaveFileDialog dialog) => SaveProfitAndLossReport(dialog, PurchaseOrderGroupBy.ByPo);

	private Task GeneratePoSoReport(SaveFileDialog dialog) => SaveProfitAndLossReport(dialog, PurchaseOrderGroupBy.ByPoSo);

	private Task GeneratePoSupplierReport(SaveFileDialog dialog) => SaveProfitAndLossReport(dialog, PurchaseOrderGroupBy.ByPos);

	/// <summary>
	/// Writes the Excel profit and loss of the filtered order, grouped as asked, to the file
	/// chosen in the dialog.
	/// </summary>
	private async Task SaveProfitAndLossReport(SaveFileDialog dialog, PurchaseOrderGroupBy groupBy)
	{
		// Refreshes the filter from the view first, so the export matches the current inputs even
		// without a new search.
		ApplySearchParams();

		// Both the report stream and the file stream are disposed asynchronously when the method
		// ends.
		await using var report = await _reportDataSourceService.BuildPurchaseOrderProfitAndLossExcelReport(Filter, groupBy, false);
		// FileMode.Create replaces any existing file at the chosen path.
		await using var file = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		await report.CopyToAsync(file);
	}
}
