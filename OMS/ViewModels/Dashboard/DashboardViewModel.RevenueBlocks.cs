/*
 * Sets up and feeds the dashboard's tiles: five revenue blocks with fixed periods, a sale-order
 * stats block, draft and open sale-order counter blocks, and an AR aging summary block. Each block
 * is resolved from the dependency container and gets this view model as its parent. The
 * non-revenue blocks also get a loader delegate. Each loader turns the current dashboard
 * selections into a DashboardStatsFilter and calls the dashboard service with the shared
 * SalesCancellationTokenSource. The public methods pass the same selections on to the AR aging
 * report and to the revenue detail panel.
 */
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Utils;
using OMS.Managers;
using OMS.ViewModels.Dashboard.DetailedPanels;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Dashboard;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Dashboard
{
    public partial class DashboardViewModel : Core.Base.BaseViewModel, Reports.ICustomerReportViewModel
    {
        #region Public methods

        /// <summary>
        /// Overwrites the caller's sales rep, alt sales rep, customer name and customer type fields
        /// on the filter with the dashboard's current selections. Entries without an Id are
        /// dropped, and a null selection list leaves the field null rather than an empty list. The
        /// filter is then stored in ViewParams and the AR aging summary is shown.
        /// </summary>
        public void OpenArAgingReport(ARSummaryFilter? filter)
        {
            filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            filter.CustomerName = SelectedCustomer?.Name;
            filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

            // The filter and an IsSalesAgingReport flag of false are stored under fixed string
            // keys before ShowARAgingSummary(false) is called.
            ViewParams["InputFilterParams"] = filter;
            ViewParams["IsSalesAgingReport"] = false;
            _navigationExplorer.ShowARAgingSummary(false);
        }

        /// <summary>
        /// Copies the selected customer's Id and the proforma and in-review invoice flags onto the
        /// shared detail panel before Show, so the panel uses the dashboard's current settings. A
        /// null customer gives a null ParentCustomerId, and the model is passed on unchanged, even
        /// when null.
        /// </summary>
        public void ShowRevenueDetailedPanel(Models.Shared.Dashboard.DashboardBlockParamsModel? model)
        {
            DashboardRevenueDetailedPanel.ParentCustomerId = SelectedCustomer?.Id;
            DashboardRevenueDetailedPanel.IncludeProformaInvoices = IncludeProformaInvoices;
            DashboardRevenueDetailedPanel.ExcludeInReviewInvoices = ExcludeInReviewInvoices;
            DashboardRevenueDetailedPanel.Show(model);
        }

        #endregion

        #region Предварительная загрузка начальной статистики по главному экрану

        /// <summary>
        /// Builds one revenue block per period, in this order: today, current week, current month,
        /// current fiscal year to date and previous fiscal year. Each pairs a DateType with its
        /// matching DateRangeType; the list order sets the order of RevenueBlocks.
        /// </summary>
        private void InitStartRevenueInfo()
        {
            var modelsList = new List<Models.Shared.Dashboard.DashboardBlockParamsModel>();
            modelsList.Add(new Models.Shared.Dashboard.DashboardBlockParamsModel
            {
                BlockType = DashboardBlockType.Revenue,
                DateType = DashboardDateType.Day,
                DateRangeType = DashboardDateRangeType.Today,
            });
            modelsList.Add(new Models.Shared.Dashboard.DashboardBlockParamsModel
            {
                BlockType = DashboardBlockType.Revenue,
                DateType = DashboardDateType.Week,
                DateRangeType = DashboardDateRangeType.CurrentWeek,
            });
            modelsList.Add(new Models.Shared.Dashboard.DashboardBlockParamsModel
            {
                BlockType = DashboardBlockType.Revenue,
                DateType = DashboardDateType.Month,
                DateRangeType= DashboardDateRangeType.CurrentMonth,
            });
            modelsList.Add(new Models.Shared.Dashboard.DashboardBlockParamsModel
            {
                BlockType = DashboardBlockType.Revenue,
                DateType = DashboardDateType.FiscalYearToDate,
                DateRangeType = DashboardDateRangeType.CurrentFiscalYearToDate,
            });
            modelsList.Add(new Models.Shared.Dashboard.DashboardBlockParamsModel
            {
                BlockType = DashboardBlockType.Revenue,
                DateType = DashboardDateType.PreviousFiscalYear,
                DateRangeType = DashboardDateRangeType.PreviousFiscalYear,
            });

            var list = new List<RevenueBlockViewModel>();

            foreach (var model in modelsList)
            {
                // Each block is resolved separately, and ParentViewModel is set before SetModel so
                // the block already has its parent when it gets its parameters.
                var revenueBlockViewModel = DependencyContainer.Resolve<RevenueBlockViewModel>();
                revenueBlockViewModel.ParentViewModel = this;
                revenueBlockViewModel.SetModel(model);

                list.Add(revenueBlockViewModel);
            }

            RevenueBlocks = list;
            // RevenueBlocks always holds the five blocks built above, so First() cannot throw, and
            // the Day block is the one selected at start.
            SelectedBlock = RevenueBlocks.First();

            // The other blocks carry only a BlockType in their model and get their data source as
            // a method group through SetAction; nothing is loaded here.
            SaleOrderStatsBlockViewModel = DependencyContainer.Resolve<DashboardBlockViewModel<SaleOrderStatsModel>>();
            SaleOrderStatsBlockViewModel.Model = new Models.Shared.Dashboard.DashboardBlockParamsModel { BlockType = DashboardBlockType.SOStats };
            SaleOrderStatsBlockViewModel.ParentViewModel = this;
            SaleOrderStatsBlockViewModel.SetAction(LoadSaleOrderStatsAsync);

            OpenDraftSaleOrdersBlockViewModel = DependencyContainer.Resolve<DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>>>();
            OpenDraftSaleOrdersBlockViewModel.Model = new Models.Shared.Dashboard.DashboardBlockParamsModel { BlockType = DashboardBlockType.OpenDraftSO };
            // ShowCost is copied as a value when the blocks are built.
            OpenDraftSaleOrdersBlockViewModel.ShowCost = ShowCost;
            OpenDraftSaleOrdersBlockViewModel.ParentViewModel = this;
            OpenDraftSaleOrdersBlockViewModel.SetAction(LoadDraftOpenSaleOrdersDashboardCountersAsync);

            OpenSaleOrdersBlockViewModel = DependencyContainer.Resolve<DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>>>();
            OpenSaleOrdersBlockViewModel.Model = new Models.Shared.Dashboard.DashboardBlockParamsModel { BlockType = DashboardBlockType.OpenSO };
            OpenSaleOrdersBlockViewModel.ShowCost = ShowCost;
            OpenSaleOrdersBlockViewModel.ParentViewModel = this;
            OpenSaleOrdersBlockViewModel.SetAction(LoadOpenSaleOrdersDashboardCountersAsync);

            ArAgingSummaryBlockViewModel = DependencyContainer.Resolve<DashboardBlockViewModel<Models.Shared.Reports.ARSummary.ARSummaryInfoDtoTotals>>();
            ArAgingSummaryBlockViewModel.Model = new Models.Shared.Dashboard.DashboardBlockParamsModel { BlockType = DashboardBlockType.ArAgingSummary };
            ArAgingSummaryBlockViewModel.ParentViewModel = this;
            ArAgingSummaryBlockViewModel.SetAction(LoadARSummaryReportTotalsAsync);
        }

        /// <summary>
        /// Unlike the two counter loaders, this filter sets no DateFrom or DateTo. The warehouse
        /// list holds zero or one id: a selected warehouse with Id 7 gives [7], and no selection or
        /// a null Id gives an empty list.
        /// </summary>
        private async Task<SaleOrderStatsModel?> LoadSaleOrderStatsAsync()
        {
            var warehouseIds = new List<long>();
            if (SelectedFilterWarehouse?.Id != null) warehouseIds.Add(SelectedFilterWarehouse.Id.Value);

            // Null rep selections become empty lists, but a null customer-type selection stays
            // null. ExcludeProforma is the inverse of IncludeProformaInvoices, so including
            // proforma invoices sends ExcludeProforma = false.
            var filter = new Models.Shared.Filter.DashboardStatsFilter
            {
                SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                CustomerIds = CustomerIds,
                CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                WarehouseIds = warehouseIds,
                ViewAll = ViewAll,
                HideExcludeItems = HideExcludeItems,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };

            // All three loaders pass the same SalesCancellationTokenSource, so cancelling it
            // affects each request that uses it.
            return await _dashboardService.LoadSaleOrderStats(filter, SalesCancellationTokenSource);
        }

        /// <summary>
        /// Builds the same filter as LoadSaleOrderStatsAsync and adds the dashboard's DateRange. If
        /// DateRange is null, both DateFrom and DateTo are sent as null.
        /// </summary>
        private async Task<IList<DashboardOrderStatsItemDto>?> LoadDraftOpenSaleOrdersDashboardCountersAsync()
        {
            var warehouseIds = new List<long>();
            if (SelectedFilterWarehouse?.Id != null) warehouseIds.Add(SelectedFilterWarehouse.Id.Value);

            var filter = new Models.Shared.Filter.DashboardStatsFilter
            {
                DateFrom = DateRange?.StartDate,
                DateTo = DateRange?.EndDate,
                SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                CustomerIds = CustomerIds,
                CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                WarehouseIds = warehouseIds,
                ViewAll = ViewAll,
                HideExcludeItems = HideExcludeItems,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };

            return await _dashboardService.LoadDraftOpenSaleOrdersDashboardCounters(filter, SalesCancellationTokenSource);
        }

        /// <summary>
        /// Builds the same filter as the draft counter loader, date range included. Only the
        /// service method called differs.
        /// </summary>
        private async Task<IList<DashboardOrderStatsItemDto>?> LoadOpenSaleOrdersDashboardCountersAsync()
        {
            var warehouseIds = new List<long>();
            if (SelectedFilterWarehouse?.Id != null) warehouseIds.Add(SelectedFilterWarehouse.Id.Value);

            var filter = new Models.Shared.Filter.DashboardStatsFilter
            {
                DateFrom = DateRange?.StartDate,
                DateTo = DateRange?.EndDate,
                SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList() ?? new List<long>(),
                CustomerIds = CustomerIds,
                CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                WarehouseIds = warehouseIds,
                ViewAll = ViewAll,
                HideExcludeItems = HideExcludeItems,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };

            return await _dashboardService.LoadOpenSaleOrdersDashboardCounters(filter, SalesCancellationTokenSource);
        }

        #endregion
    }
}
