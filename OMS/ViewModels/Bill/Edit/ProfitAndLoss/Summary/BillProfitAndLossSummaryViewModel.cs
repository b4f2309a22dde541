/*
 * Lists the profit and loss summary for every item on one bill and keeps a totals record for the
 * whole bill in step with the rows. A caller sets BillId and triggers the search;
 * ApplySearchParams clears BillItemId in the shared filter so the query is not narrowed to one
 * item. Each time results are mapped, the totals are reloaded from a separate service with the
 * same filter and a change notification is raised for Totals. The rows can be exported to Excel,
 * and the column picker offers nine columns saved under their own key.
 */
using OMS.Reports.Client.Services;
using OMS.Reports.Client.Services.Interfaces;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.ProfitAndLoss;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.ProfitAndLoss.Summary;

public class BillProfitAndLossSummaryViewModel : ListViewModel<BillProfitAndLossSummaryDto, BillProfitAndLossFilter, BillProfitAndLossSummaryItemViewModel>
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly IBillProfitAndLossTotalsService _totalsService;
    private readonly DialogHelper _dialogHelper;
    /// <summary>
    /// Starts as an empty record so Totals is never null before the first search.
    /// </summary>
    private BillProfitAndLossTotalDto _totals = new();

    public BillProfitAndLossSummaryViewModel(
        ViewParams viewParams,
        ISearchService<BillProfitAndLossSummaryDto, BillProfitAndLossFilter> service,
        NavigationManager navigationManager,
        Messenger messenger,
        ReportDataSourceService reportDataSourceService,
        IBillProfitAndLossTotalsService totalsService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector)
        : base(viewParams, service, navigationManager, messenger)
    {
        _reportDataSourceService = reportDataSourceService;
        _totalsService = totalsService;
        _dialogHelper = dialogHelper;
        ColumnSelector = columnSelector;
    }

    public override bool AutoLoadOnInit => false;

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcelAsync);

    public long BillId { get; set; }

    public string? BillNumber { get; set; }

    /// <summary>
    /// Replaced rather than updated in place, which is why ActionAfterMapping raises a change
    /// notification after each reload.
    /// </summary>
    public BillProfitAndLossTotalDto Totals => _totals;

    public async Task ExportExcelAsync()
    {
        try
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel (*.xlsx)|*.xlsx",
                FileName = $"BillProfitAndLossSummary_{DateTime.Now:yyyyMMdd}.xlsx"
            };
            // A cancelled dialog exits quietly; otherwise the server's export for the current
            // filter is written to the chosen path.
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            // The export uses the same filter as the list, so its rows cover the whole bill.
            await using (var stream = await _reportDataSourceService.BuildBillProfitAndLossSummaryExcelReportAsync(Filter))
            await using (var fs = new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                await stream.CopyToAsync(fs);
            }
        }
        catch (Exception ex)
        {
            // Errors from either the report service or the file write end here as an error dialog.
            _dialogHelper.Error($"Export failed: {ex.Message}");
        }
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var definitions = new List<ColumnSelectorItemViewModel>();
        foreach (var header in new[] { "Description", "Bill Cost - Piece / Total", "Quantity - Sold / Remaining", "Vendor Return - Quantity / Amount", "Total Sale Cost - Piece / Total", "Sales - Piece / Total", "Profit - Piece / Total", "Margin %", "Sold %" })
        {
            var columnViewModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnViewModel.Map(header);
            definitions.Add(columnViewModel);
        }

        return await ColumnSelector.Init(definitions, "BillProfitAndLossSummaryColumns", true);
    }

    protected override void ApplySearchParams()
    {
        Filter!.BillId = BillId;
        // The filter type is shared with the detail list, so any item id left from that use is
        // cleared to keep the summary covering all items.
        Filter.BillItemId = null;
    }

    /// <summary>
    /// Order matters: the base step runs first, then totals are fetched, and only then is Totals
    /// announced so bindings read the new record. True is returned whatever the base step returned.
    /// </summary>
    protected override async Task<bool> ActionAfterMapping(IList<BillProfitAndLossSummaryItemViewModel> items)
    {
        await base.ActionAfterMapping(items);
        await LoadTotalsAsync();
        RaisePropertyChanged(nameof(Totals));
        return true;
    }

    protected override IEnumerable<BillProfitAndLossSummaryItemViewModel> MapSearchResultToItems(IEnumerable<BillProfitAndLossSummaryDto> items)
    {
        var results = new List<BillProfitAndLossSummaryItemViewModel>();
        foreach (var item in items)
        {
            var viewModel = DependencyContainer.Resolve<BillProfitAndLossSummaryItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = item;
            results.Add(viewModel);
        }

        return results;
    }

    /// <summary>
    /// A null filter yields an empty totals record instead of a service call; exceptions from the
    /// service reach the caller.
    /// </summary>
    private async Task LoadTotalsAsync()
    {
        if (Filter == null)
        {
            _totals = new BillProfitAndLossTotalDto();
            return;
        }

        _totals = await _totalsService.LoadBillProfitAndLossTotalsAsync(Filter);
    }
}
