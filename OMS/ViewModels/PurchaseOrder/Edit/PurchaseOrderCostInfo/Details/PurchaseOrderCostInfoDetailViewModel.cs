/*
 * Lists the profit-and-loss detail rows of one purchase order, optionally narrowed by an item
 * picked in an embedded item search, and shows totals for the current filter. Before a search,
 * ApplySearchParams copies PurchaseOrderId, the sale order number and the picked item into Filter.
 * Rows come back through MapSearchResultToItems, and RefreshCounters loads the totals from the
 * report data source service. Excel export asks for a file, picks the report grouping from the
 * session, and streams the built report into that file.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Item;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Details;

public partial class PurchaseOrderCostInfoDetailViewModel 
    : ListViewModel<PurchaseOrderProfitAndLossDetailDto, PurchaseOrderProfitAndLossFilter, PurchaseOrderCostInfoDetailItemViewModel>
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

	public PurchaseOrderCostInfoDetailViewModel(ViewParams viewParams, ISearchService<PurchaseOrderProfitAndLossDetailDto, PurchaseOrderProfitAndLossFilter> service, NavigationManager navigationManager, Messenger messenger,
		ITransactionNavigationHelper transactionNavigationHelper,
        ReportDataSourceService reportDataSourceService,
        DialogHelper dialogHelper,
        SearchItemViewModel searchItemViewModel) : 
	base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _reportDataSourceService = reportDataSourceService;
        _dialogHelper = dialogHelper;
        // The item search gets this view model as its parent and is configured here, before the
        // view uses it.
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }
	
	public DelegateCommand OpenDocumentReportCommand
	    => GetCommand(() => OpenDocumentReportCommand, OpenDocument);

    public SimpleAsyncDelegateCommand ExportExcelCommand
        => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);
    
    /// <summary>
    /// Must be set before a search or export, because ApplySearchParams copies it into the filter.
    /// </summary>
    public long PurchaseOrderId { get; set; }

    public string SaleOrderNumber
    {
        get => _saleOrderNumber;
    }

    public SearchItemViewModel SearchItemViewModel { get; set; }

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

    /// <summary>
    /// Returns without doing anything when the dialog is cancelled or closed, since ShowDialog then
    /// gives false or null.
    /// </summary>
    public async Task ExportExcelAsync()
    {
        var dialog = new SaveFileDialog
        {
            Filter = @"XLSX (*.XLSX)|*.XLSX",
            FileName = "profit_and_loss.xlsx"
        };
        var result = dialog.ShowDialog();
        
        if(!result.GetValueOrDefault())
            return;
        
        IsDataLoading = true;
	    
	    // The grouping comes from the session rather than from this view, and each case forwards
	    // its matching PurchaseOrderGroupBy value to SaveProfitAndLossReport.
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

        IsDataLoading = false;

        _dialogHelper.SuccessNotification("The report was saved.");
    }

	/// <summary>
	/// Filter.ItemId is null when no item is picked in the item search.
	/// </summary>
	protected override void ApplySearchParams()
    {
	    Filter.PurchaseOrderId = PurchaseOrderId;
        Filter.SaleOrderNumber = SaleOrderNumber;
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
    }

    /// <summary>
    /// Resets the sale order number and the item picker, raises property changes so bindings reread
    /// them, then runs a fresh search.
    /// </summary>
    protected override async Task ClearFilter()
    {
        _saleOrderNumber = null;
        SearchItemViewModel.Clear();
        RaisePropertiesChanged();
        await Search(true);
    }

    /// <summary>
    /// Totals come from a separate service call that uses the same Filter as the rows; when it
    /// returns null, the previous totals stay shown.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        PurchaseOrderProfitAndLossTotalDto totals = await _reportDataSourceService.LoadPurchaseOrderProfitAndLossTotalsAsync(Filter);

        if (totals == null)
            return;

        TotalCogs = totals.TotalCogs;
        TotalLandedCost = totals.TotalLandedCost;
        TotalCost = totals.TotalCost;
        TotalSalePrice = totals.TotalSalePrice;
        TotalGrossMargin = totals.TotalGrossMargin;
        GrossMarginPercent = totals.GrossMarginPercent;
    }

    /// <summary>
    /// Each row is resolved from the container and gets this view model as its parent before its
    /// model; for example, three results give three new row view models.
    /// </summary>
    protected override IEnumerable<PurchaseOrderCostInfoDetailItemViewModel> MapSearchResultToItems(IEnumerable<PurchaseOrderProfitAndLossDetailDto> items)
    {
        var list = new List<PurchaseOrderCostInfoDetailItemViewModel>();

        foreach (var item in items)
        {
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderCostInfoDetailItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = item;
            list.Add(itemViewModel);
        }

        return list;
    }

    private void OpenDocument()
    {
	    // Does nothing without a selected row; otherwise it opens a purchase order by the selected
	    // row's Id.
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
		// The filter is refreshed from the view first, so the export matches the current inputs
		// even if no search has run since they changed.
		ApplySearchParams();

		// The third argument is true here and false in the summary view; both streams are disposed
		// when the method ends.
		await using var report = await _reportDataSourceService.BuildPurchaseOrderProfitAndLossExcelReport(Filter, groupBy, true);
		// FileMode.Create overwrites any file of the same name.
		await using var file = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		await report.CopyToAsync(file);
	}
}
