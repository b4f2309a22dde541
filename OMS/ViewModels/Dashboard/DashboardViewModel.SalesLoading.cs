/*
 * Loads the dashboard's sales tab by copying the current filter selections into each revenue block
 * and several fixed summary blocks, then starting their first initialization or a refresh
 * concurrently, together with the sales-by-item and daily sales loads. Each run cancels the
 * previous run's source, installs its own new source, and clears it only if no later run has
 * replaced it. A separate helper builds an AR summary filter from the same selections, attaches
 * the current sales source and asks the report service for totals.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Reports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Reports.ARSummary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dashboard;


public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
{
    #region bindings

    private async Task<ARSummaryInfoDtoTotals> LoadARSummaryReportTotalsAsync()
    {
        // DateTo is the last second of today, for example tomorrow at midnight minus one second
        // gives 23:59:59 today. A missing warehouse or a warehouse without an Id gives an empty
        // warehouse list, while null rep, alt rep, customer and customer type selections stay
        // null. The in-review flag is the inverse of ExcludeInReviewInvoices.
        var f = new ARSummaryFilter
        {
            DateTo = DateTime.Today.AddDays(1).AddSeconds(-1),
            OnlyOpenBalance = true,
            SalesRepIds = SelectedSalesReps?
                 .Where(x => x.Id.HasValue)
                 .Select(x => x.Id.Value).ToList(),
            AltSalesRepIds = SelectedAltSalesReps?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList(),
            WarehouseIds = !SelectedFilterWarehouse?.Id.HasValue ?? true ? new List<long>() : new List<long> { SelectedFilterWarehouse.Id.Value },

            CustomerIds = CustomerIds?.ToList(),
            CustomerTypeIds = SelectedCustomerTypes?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList(),
            ViewAll = ViewAll,
            IncludeProformaInvoices = IncludeProformaInvoices,
            IncludeInReviewInvoices = !ExcludeInReviewInvoices

        };
        // The source is read at call time, so this request uses whichever source the latest
        // LoadSalesData run has installed.
        f.SetCounterCancellationToken(SalesCancellationTokenSource);
        return await _reportService.LoadARSummaryReportTotals(f);

    }
    #endregion

    #region methods

  #region private

    /// <summary>
    /// The init flag only reaches InitSalesReps, and the tab is marked as initialized before any
    /// loading starts.
    /// </summary>
    private async Task LoadSalesData(bool init = true)
    {
        _initializeTabState[DashboardTabMenu.Sales] = true;
        // This run keeps its own source here so that the finally block can tell whether a newer
        // run has replaced it.
        System.Threading.CancellationTokenSource ownSource = null;
        try
        {
            // The previous run's source is cancelled before a new one is stored, so the old and
            // new loads never share a source.
            await CancelSalesToken();

            SalesCancellationTokenSource = ownSource = new System.Threading.CancellationTokenSource();

            // Sales reps are initialized first because the selections read below depend on them.
            await InitSalesReps(init);
            var blocksTasks = new List<Task>();

            // This one list instance is assigned to every revenue block.
            var warehouseIds = new List<long>();
            if (SelectedFilterWarehouse?.Id != null)
            {
                warehouseIds.Add(SelectedFilterWarehouse.Id.Value);
            }

            foreach (var block in RevenueBlocks)
            {
                // Null selections become empty lists here, which differs from the AR filter, where
                // they stay null; CustomerIds is passed through unchanged.
                block.Model.SalesRepIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList() ?? new List<long>();
                block.Model.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList() ?? new List<long>();

                block.Model.WarehouseIds = warehouseIds;
                block.Model.CustomerIds = CustomerIds;
                block.Model.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id != null)
                     .Select(x => x.Id.Value).ToList() ?? new List<long>();
                block.Model.ViewAll = ViewAll;
                block.Model.HideExcludeItems = HideExcludeItems;
                block.Model.IncludeProformaInvoices = IncludeProformaInvoices;
                block.Model.ExcludeInReviewInvoices = ExcludeInReviewInvoices;
                block.ShowCost = ShowCost;

                // A block is initialized on its first load and refreshed on every load after that.
                if (block.IsInitialized)
                {
                    var task = block.RefreshData();
                    blocksTasks.Add(task);
                }
                else
                {
                    var task = block.Initialize();
                    blocksTasks.Add(task);
                }
            }

            // The stats and AR aging blocks get no ShowCost value, while the draft and open order
            // blocks get it in both branches.
            if (SaleOrderStatsBlockViewModel.IsInitialized)
            {
                var task = SaleOrderStatsBlockViewModel.RefreshData();
                blocksTasks.Add(task);
            }
            else
            {
                var task = SaleOrderStatsBlockViewModel.Initialize();
                blocksTasks.Add(task);
            }

            if (OpenDraftSaleOrdersBlockViewModel.IsInitialized)
            {
                OpenDraftSaleOrdersBlockViewModel.ShowCost = ShowCost;
                var task = OpenDraftSaleOrdersBlockViewModel.RefreshData();
                blocksTasks.Add(task);
            }
            else
            {
                OpenDraftSaleOrdersBlockViewModel.ShowCost = ShowCost;
                var task = OpenDraftSaleOrdersBlockViewModel.Initialize();
                blocksTasks.Add(task);
            }

            if (OpenSaleOrdersBlockViewModel.IsInitialized)
            {
                OpenSaleOrdersBlockViewModel.ShowCost = ShowCost;
                var task = OpenSaleOrdersBlockViewModel.RefreshData();
                blocksTasks.Add(task);
            }
            else
            {
                OpenSaleOrdersBlockViewModel.ShowCost = ShowCost;
                var task = OpenSaleOrdersBlockViewModel.Initialize();
                blocksTasks.Add(task);
            }

            if (ArAgingSummaryBlockViewModel.IsInitialized)
            {

                var task = ArAgingSummaryBlockViewModel.RefreshData();
                blocksTasks.Add(task);
            }
            else
            {
                var task = ArAgingSummaryBlockViewModel.Initialize();
                blocksTasks.Add(task);
            }

            var salesItemDataTask = LoadSalesByItemDictionariesInfo();
            blocksTasks.Add(salesItemDataTask);

            var dailySalesTask = LoadDailySalesAndPayments();
            blocksTasks.Add(dailySalesTask);

            // WhenAll finishes only after every task has completed, and it rethrows if any of them
            // faulted, so the finally block runs only once all the work has stopped.
            await Task.WhenAll(blocksTasks);
        }
        finally
        {
            // The source is cleared only after every block task has finished or faulted, and
            // only if a later load has not replaced it with its own source.
            if (SalesCancellationTokenSource == ownSource)
                SalesCancellationTokenSource = null;
        }
    }

    #endregion
    
    #endregion

}
