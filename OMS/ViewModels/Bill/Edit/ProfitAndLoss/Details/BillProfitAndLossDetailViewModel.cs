/*
 * Shows the sale-level profit and loss rows for one bill item, each tied to an invoice, using the
 * inherited list search. Loading does not start on its own: a caller sets BillId and BillItemId,
 * which ApplySearchParams copies into the shared filter before each search, and ClearDetail resets
 * the item and the rows. After mapping, ActionAfterMapping drops the whole result if a refresh is
 * flagged or if any row belongs to a bill item other than the one requested, so rows for an
 * earlier selection are not shown. Rows can open their invoice, and the current filter can be
 * exported to an Excel file.
 */
using OMS.Reports.Client.Services;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.Details;

public class BillProfitAndLossDetailViewModel : ListViewModel<BillProfitAndLossDetailDto, BillProfitAndLossFilter, BillProfitAndLossDetailItemViewModel>
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    public BillProfitAndLossDetailViewModel(
        ViewParams viewParams,
        ISearchService<BillProfitAndLossDetailDto, BillProfitAndLossFilter> service,
        NavigationManager navigationManager,
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper,
        ReportDataSourceService reportDataSourceService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector)
        : base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _reportDataSourceService = reportDataSourceService;
        _dialogHelper = dialogHelper;
        ColumnSelector = columnSelector;
    }

    /// <summary>
    /// Left off so the list stays empty until BillItemId has been set and a search is requested.
    /// </summary>
    public override bool AutoLoadOnInit => false;

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcelAsync);

    public AsyncDelegateCommand<BillProfitAndLossDetailItemViewModel?> OpenInvoiceCommand => GetAsyncCommand<AsyncDelegateCommand<BillProfitAndLossDetailItemViewModel?>, BillProfitAndLossDetailItemViewModel?>(() => OpenInvoiceCommand, OpenInvoice!);

    public long BillId { get; set; }

    public string? BillNumber { get; set; }

    public string? ItemCode { get; set; }

    public long? BillItemId { get; set; }

    /// <summary>
    /// Resetting BillItemId to null also makes ActionAfterMapping discard any search that completes
    /// after this call.
    /// </summary>
    public void ClearDetail()
    {
        RefreshSearch = false;
        BillItemId = null;
        SelectedModel = null;
        Items?.Clear();
    }

    /// <summary>
    /// The export is built by the report service from the same Filter the list last used, so it
    /// matches the grid's bill and item.
    /// </summary>
    public async Task ExportExcelAsync()
    {
        try
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel (*.xlsx)|*.xlsx",
                FileName = $"BillProfitAndLossDetail_{DateTime.Now:yyyyMMdd}.xlsx"
            };
            // A cancelled or closed dialog returns without contacting the report service.
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            // Both streams are disposed by the await using blocks, and FileMode.Create overwrites
            // a file that already exists at the chosen path.
            await using (var stream = await _reportDataSourceService.BuildBillProfitAndLossDetailExcelReportAsync(Filter))
            await using (var fs = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                await stream.CopyToAsync(fs);
            }
        }
        catch (Exception ex)
        {
            // Any failure, from building the report or from writing the file, is shown as an error
            // dialog and not rethrown.
            _dialogHelper.Error($"Export failed: {ex.Message}");
        }
    }

    /// <summary>
    /// Example: with BillItemId 7, a result holding rows for items 7 and 8 is emptied and false is
    /// returned; rows all for item 7 are kept and true is returned. An empty result with an id set
    /// also returns true.
    /// </summary>
    protected override Task<bool> ActionAfterMapping(IList<BillProfitAndLossDetailItemViewModel> items)
    {
        if (RefreshSearch)
        {
            items.Clear();
            return Task.FromResult(false);
        }

        var requestedBillItemId = BillItemId;
        // A null BillItemId discards the rows even when they are otherwise valid.
        if (!requestedBillItemId.HasValue || items.Any(x => x.Model.BillItemId != requestedBillItemId.Value))
        {
            items.Clear();
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var definitions = new List<ColumnSelectorItemViewModel>();
        // The header strings are the column names offered in the picker, saved under a key
        // separate from the summary list's.
        foreach (var header in new[] { "Quantity Sold", "Sales - Piece / Total", "Cost - Piece / Total", "Profit - Piece / Total", "Margin %" })
        {
            var columnViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map(header);
            definitions.Add(columnViewModel);
        }

        return await ColumnSelector.Init(definitions, "BillProfitAndLossDetailColumns", true);
    }

    protected override void ApplySearchParams()
    {
        // Filter is assumed to be non-null here.
        Filter!.BillId = BillId;
        Filter.BillItemId = BillItemId;
    }

    protected override IEnumerable<BillProfitAndLossDetailItemViewModel> MapSearchResultToItems(IEnumerable<BillProfitAndLossDetailDto> items)
    {
        var results = new List<BillProfitAndLossDetailItemViewModel>();
        foreach (var item in items)
        {
            var viewModel = DependencyContainer.Resolve<BillProfitAndLossDetailItemViewModel>();
            // The parent is set before the model so the row already has its owner when its data
            // arrives.
            viewModel.ParentViewModel = this;
            viewModel.Model = item;
            results.Add(viewModel);
        }

        return results;
    }

    /// <summary>
    /// The row comes from the command parameter or, failing that, the current selection; an
    /// InvoiceId of 0 is taken as no invoice and the method returns false without navigating.
    /// </summary>
    private async Task<bool> OpenInvoice(BillProfitAndLossDetailItemViewModel? row)
    {
        var selected = row ?? SelectedModel;
        if (selected == null || selected.InvoiceId == 0)
        {
            return false;
        }

        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, selected.InvoiceId);
        return true;
    }
}
