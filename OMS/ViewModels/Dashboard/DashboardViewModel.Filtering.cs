/*
 * Drives the dashboard's tab-level behavior: picking a starting tab from the user's roles,
 * dispatching searches and filter resets to the loader of the selected tab, building the export
 * filter, and tearing child view models down. Filter state lives in backing fields that
 * ClearFilter and LoadWarehouseFilterAsync write directly and then announce with change
 * notifications. The e-commerce section loads the channel list once, then keeps one group block
 * per channel, refreshing those blocks or rebuilding them. The onboarding section checks command
 * parameters before forwarding them to its detail panel.
 */
using OMS.Models.Shared.Customer;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using Flurl.Http;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Controls;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Models.Shared.OnboardingPlan;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard.DetailedPanels;
using OMS.ViewModels.Dashboard.ECommerce;
using OMS.ViewModels.Dashboard.ECommerce.DetailedPanels;
using OMS.ViewModels.Dashboard.Onboarding;
using OMS.ViewModels.Dashboard.Onboarding.DetailedPanels;
using OMS.ViewModels.Dashboard.SalesReps;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dashboard
{
    public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
    {
        #region METHODS

        /// <summary>
        /// Runs base teardown first, then destroys every child view model. The two detailed panels
        /// are nulled after Destroy so their null checks skip them on any later pass. Single blocks
        /// use null-conditional calls because any of them may never have been created.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            if (DashboardRevenueDetailedPanel != null)
            {
                DashboardRevenueDetailedPanel.Destroy();
                DashboardRevenueDetailedPanel = null;
            }

            if (DashboardOnboardingDetailPanel != null)
            {
                DashboardOnboardingDetailPanel.Destroy();
                DashboardOnboardingDetailPanel = null;
            }

            SalesByItemClassBlock?.Destroy();
            SalesByDepartmentsBlock?.Destroy();
            SalesByBrandsBlock?.Destroy();
            SalesByCategoriesBlock?.Destroy();
            SalesByColorBlock?.Destroy();
            SalesBySizeBlock?.Destroy();
            DailySalesLast30Days?.Destroy();
            DailyPaymentsLast30Days?.Destroy();
            SelectedBlock?.Destroy();
            SelectedSecondaryBlock?.Destroy();
            OpenDraftSaleOrdersBlockViewModel?.Destroy();
            OpenSaleOrdersBlockViewModel?.Destroy();
            SaleOrderStatsBlockViewModel?.Destroy();
            ArAgingSummaryBlockViewModel?.Destroy();
            DailyDraftSalesOrdersLast30Days?.Destroy();
            DailyProcessedSalesOrdersLast30Days?.Destroy();

            // Forget discards the cancellation tasks, so teardown continues without awaiting them
            // and stays synchronous.
            CancelSalesToken().Forget();
            CancelShippingToken().Forget();

            foreach (var block in RevenueBlocks)
            {
                block.Destroy();
            }

            foreach (var block in PosBlocks)
            {
                block.Destroy();
            }

            foreach (var block in SalesRepBlocks)
            {
                block.Destroy();
            }

            // The hot-key service is disposed last, after all child blocks have been destroyed.
            _hotKeysService.Dispose();
        }

        /// <summary>
        /// Picks the starting tab by testing role combinations in a fixed priority order, and the
        /// first branch that matches wins. For example, a user holding Sales but not
        /// ViewSalesDashboard, outside POS mode and without the sales-rep dashboard roles, falls
        /// through to the plain Sales branch further down. A user with no matching roles ends on
        /// None.
        /// </summary>
        private async Task InitDefaultTab(IList<UserRoles> roles)
        {
            // A null role list is treated as empty, so every Contains check below is false and the
            // result depends only on IsPosMode.
            roles ??= new List<UserRoles>();

            if (roles.Contains(UserRoles.ViewSalesDashboard) && roles.Contains(UserRoles.Sales))
            {
                SelectedTab = DashboardTabMenu.Sales;
                // CanViewOtherStoresOnPosSales is set only in the two branches that pick Sales
                // here without a further Sales role check.
                CanViewOtherStoresOnPosSales = roles.Contains(UserRoles.CanViewOtherStoresOnPosSales);
                // Only the branches that choose the Sales tab load data here; the SelectedTab
                // setter's ChangeTab loads the other tabs.
                await LoadSalesData(true);
            }
            else if (roles.Contains(UserRoles.CanViewShippingDashboard) && roles.Contains(UserRoles.ShippingOrdersView))
            {
                SelectedTab = DashboardTabMenu.Shipping;
            }
            else if (roles.Contains(UserRoles.PosDashboard) && roles.Contains(UserRoles.PosSales))
            {
                SelectedTab = DashboardTabMenu.PosSales;
            }
            else if (roles.Contains(UserRoles.SalesRepsDashboard) && _securityManager.CurrentSalesRep != null && roles.Contains(UserRoles.SaleRepDashboardView))
            {
                SelectedTab = DashboardTabMenu.SalesByRep;
            }
            else if (IsPosMode)
            {
                this.RaisePropertyChanged(nameof(IsPosMode));
                CanViewOtherStoresOnPosSales = roles.Contains(UserRoles.CanViewOtherStoresOnPosSales);
                SelectedTab = DashboardTabMenu.Sales;
                await LoadSalesData(true);
                this.RaisePropertyChanged(nameof(SelectedTab));
            }
            else if (_securityManager.CurrentSalesRep != null && roles.Contains(UserRoles.SaleRepDashboardView))
            {
                SelectedTab = DashboardTabMenu.SalesByRep;
            }
            else if (roles.Contains(UserRoles.Sales))
            {
                SelectedTab = DashboardTabMenu.Sales;
                // ShowSalesReps is re-announced before loading, so the view re-reads it for this
                // Sales-only path.
                RaisePropertyChanged(() => ShowSalesReps);
                await LoadSalesData(true);
            }
            else if (roles.Contains(UserRoles.PosSales))
            {
                SelectedTab = DashboardTabMenu.PosSales;
            }
            else
            {
                SelectedTab = DashboardTabMenu.None;
            }
        }

        /// <summary>
        /// Calls the loader that matches the current tab. Tabs without a branch here, such as None
        /// and Accounting, trigger no load.
        /// </summary>
        private async Task Search()
        {
            if (SelectedTab == DashboardTabMenu.Sales)
            {
                await LoadSalesData();
            }

            if (SelectedTab == DashboardTabMenu.PosSales)
            {
                await LoadPosData();
            }

            if (SelectedTab == DashboardTabMenu.SalesByRep)
            {
                await LoadSalesRepsData();
            }

            if (SelectedTab == DashboardTabMenu.Shipping)
            {
                await ReloadShippingData();
            }

            if (SelectedTab == DashboardTabMenu.Onboarding)
            {
                await ReloadOnboardingData();
            }

            if (SelectedTab == DashboardTabMenu.Quickbooks)
            {
                await ReloadQuickbooksData();
            }

            if (SelectedTab == DashboardTabMenu.ECommerce)
            {
                await LoadECommerceData();
            }
        }

        /// <summary>
        /// Logger shared by the two export methods to mark when an export starts and ends.
        /// </summary>
        private static readonly Logger loggerWc = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates the sales-dashboard details report view model inside a loading wrapper. The
        /// filter is applied before the export runs, so the report reflects the dashboard's current
        /// filter values.
        /// </summary>
        private async Task ExportExcel()
        {
            loggerWc.Info("Start export Sales Dashboard report");
            await WindowController.ShowLoadingWrapper(() => OMS.Views.View.Extensions.ViewModelExtension.CreateAndInit(RouteRegistry.TsqlReports.OmsSalesDashboardDetails,
                (ITblSqlReportViewModel vm) =>
                {
                    vm.Filter.Set(GetExportFilter());
                    return OMS.Views.View.Extensions.ViewModelExtension.RunExportToExcel(vm);
                }));
            loggerWc.Info("End export Sales Dashboard report");
        }

        private async Task ExportPdf()
        {
            loggerWc.Info("Start Export Sales Dashboard report");
            // Same flow as the Excel export, but the prepared report view model is handed to the
            // PDF exporter.
            await WindowController.ShowLoadingWrapper(() => OMS.Views.View.Extensions.ViewModelExtension.CreateAndInit(RouteRegistry.TsqlReports.OmsSalesDashboardDetails,
               (ITblSqlReportViewModel vm) =>
               {
                   vm.Filter.Set(GetExportFilter());
                   return OMS.Views.View.Extensions.ViewModelExtension.RunExportToPdf(vm);
               }));
            loggerWc.Info("End Export Sales Dashboard report");
        }

        /// <summary>
        /// Builds the filter passed to both exports from the current dashboard selections. Ids are
        /// taken only from selected entries whose Id has a value, so entries without an Id are
        /// dropped. If a selection collection is null, its list is null.
        /// </summary>
        private DashboardSalesFilterModel GetExportFilter()
        {
            // Midnight at the start of tomorrow is the anchor. Subtracting one second gives
            // 23:59:59 today, which keeps the whole current day inside the range.
            DateTime now = DateTime.Now.Date.AddDays(1);
            DateTime dateTo = now.AddSeconds(-1);  // end of today
            // The start date comes from ReportDateHelper for the Year period, measured from the
            // same tomorrow-midnight anchor.
            DateTime dateFrom = ReportDateHelper.GetDateFrom(DashboardDateType.Year, now);

            DashboardSalesFilterModel filter = new DashboardSalesFilterModel()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                DateRangeStart = DateRange?.StartDate,
                DateRangeEnd = DateRange?.EndDate,
                CustomerIds = CustomerIds,
                CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                HideExcludeItems = HideExcludeItems,
                ViewAll = ViewAll,
                IncludeProformaInvoices = IncludeProformaInvoices,
                ExcludeInReviewInvoices = ExcludeInReviewInvoices,
                DayDateRangeType = RevenueBlocks.FirstOrDefault(x => x.Model.DateType == DashboardDateType.Day)?.SelectedDateRangeType,
                WeekDateRangeType = RevenueBlocks.FirstOrDefault(x => x.Model.DateType == DashboardDateType.Week)?.SelectedDateRangeType,
                MonthDateRangeType = RevenueBlocks.FirstOrDefault(x => x.Model.DateType == DashboardDateType.Month)?.SelectedDateRangeType,
                QuarterDateRangeType = RevenueBlocks.FirstOrDefault(x => x.Model.DateType == DashboardDateType.Quarter)?.SelectedDateRangeType,
                YearDateRangeType = RevenueBlocks.FirstOrDefault(x => x.Model.DateType == DashboardDateType.Year)?.SelectedDateRangeType,
                ShowCost = ShowCost,
            };
            // The warehouse is passed through SetWarehouse and is null when no filter warehouse is
            // selected.
            filter.SetWarehouse(SelectedFilterWarehouse?.Id);
            return filter;
        }

        /// <summary>
        /// Resets the current tab and reloads it. Sales resets the shared filter. PosSales clears
        /// its own blocks one after another. SalesByRep resets the filter and then restores the
        /// user's default warehouse. Other tabs are left as they are.
        /// </summary>
        private async Task Clear()
        {
            if (SelectedTab == DashboardTabMenu.Sales)
            {
                ClearFilter();
                await LoadSalesData(true);
            }

            if (SelectedTab == DashboardTabMenu.PosSales)
            {
                foreach (var block in PosBlocks)
                {
                    await block.Clear();
                }
            }

            if (SelectedTab == DashboardTabMenu.SalesByRep)
            {
                ClearFilter();
                // Must follow ClearFilter, which nulls the warehouse selection. This call may put
                // the user's default warehouse back before the sales-rep data reloads.
                await LoadWarehouseFilterAsync();
                await LoadSalesRepsData(true);
            }
        }

        /// <summary>
        /// Assigns backing fields rather than properties, so no setter logic runs for the
        /// individual filters. A single RaisePropertiesChanged then tells the view to re-read
        /// everything. CustomerIds is the one value assigned through its property.
        /// </summary>
        private void ClearFilter()
        {
            // The main date range returns to the preset from settings, while the sales-rep range
            // is reset separately to the current calendar month.
            _dateRange = SetDateRange();
            _salesRepDateRange = SetCurrentMonth();
            _selectedCustomer = null;
            CustomerIds = null;
            _selectedFilterWarehouse = null;
            _selectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            _selectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            _selectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            _hideExcludeItems = false;
            _viewAll = false;
            _showCost = false;
            _includeProformaInvoices = false;
            _excludeInReviewInvoices = false;
            RaisePropertiesChanged();
        }

        private DateRange SetDateRange() => DateRangePresetHelper.GetDateRangeByPreset(_settings.DefaultFilterDateForSalesDashboard);

        /// <summary>
        /// Builds the current calendar month from its first day at 00:00:00 to its last second. For
        /// a day in April, the start is April 1 00:00:00; the first of the next month is May 1, and
        /// one second earlier gives April 30 23:59:59.
        /// </summary>
        private DateRange SetCurrentMonth()
        {
            DateTime date = DateTime.Today;

            DateTime startDate = new DateTime(date.Year, date.Month, 1);
            DateTime firstOfNextMonth = new DateTime(startDate.Year, startDate.Month, 1).AddMonths(1);
            DateTime endDate = firstOfNextMonth.AddSeconds(-1);

            return new DateRange(startDate, endDate);
        }

        /// <summary>
        /// Paged customer search: a page with Skip 0 replaces the list, and any later page is
        /// appended to it. Returns false when the page came back empty.
        /// </summary>
        private async Task<bool> SearchCustomersByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
        {
            IList<CustomerShortDto> data = await _customerService.SearchCustomersByName(filter);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(data);
            }
            else
            {
                Customers.AddRange(data);
            }

            return data.Any();
        }

        /// <summary>
        /// Same replace-or-append paging as the customer search, but only the name part of the
        /// filter is sent to the warehouse service. Skip only decides whether the results replace
        /// the list or are appended.
        /// </summary>
        private async Task<bool> SearchFilterWarehouses(OMS.Domain.Models.Filter.SearchFilterModel filter)
        {
            WarehouseDto[] data = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
            if (filter.Skip == 0)
            {
                FilterWarehouses = new ObservableRangeCollection<WarehouseDto>(data);
            }
            else
            {
                FilterWarehouses.AddRange(data);
            }

            return data.Any();
        }

        /// <summary>
        /// Outside the SalesByRep tab, this only allows viewing other stores. On SalesByRep, a user
        /// without WarehouseSalesRepSegmentReview, or without a default warehouse, keeps the
        /// current selection and permission. Otherwise the default warehouse is preselected, and
        /// viewing other stores depends on SaleRepDashboardViewOtherWarehouses. A null role list
        /// counts as no permission.
        /// </summary>
        private async Task LoadWarehouseFilterAsync()
        {
            if (SelectedTab != DashboardTabMenu.SalesByRep)
            {
                CanViewOtherStoresOnSalesReps = true;
                return;
            }

            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.WarehouseSalesRepSegmentReview))
            {
                return;
            }

            var warehouseData = await _warehouseService.GetDefaultByUser();
            if (warehouseData is null)
            {
                return;
            }

            // Writing the backing field skips the property setter, so the change is announced by
            // hand on the next line.
            _selectedFilterWarehouse = warehouseData;

            RaisePropertyChanged(() => SelectedFilterWarehouse);

            var userRoles = _securityManager.CurrentUser.Roles;
            CanViewOtherStoresOnSalesReps = userRoles?.Contains(UserRoles.SaleRepDashboardViewOtherWarehouses) ?? false;
        }

        private void OpenCustomers()
        {
            // The excluded-only flag is stored in the shared ViewParams before the customer list
            // is opened.
            ViewParams["ShowOnlyExcluded"] = true;
            _navigationExplorer.ShowCustomerList();
        }

        private void OpenExcludedItems()
        {
            // Passes an item filter covering all item types and only excluded items through
            // ViewParams under InputFilterParams, then opens the item list.
            ViewParams["InputFilterParams"] = new OMS.Domain.Models.Filter.ItemFilterModel()
            {
                Type = Shared.Common.Enums.Item.ItemType.All,
                ShowOnlyExcluded = true
            };
            _navigationExplorer.ShowItemsList();
        }

        /// <summary>
        /// Switching the tab and then calling Search sends the load to LoadECommerceData.
        /// </summary>
        private async Task ToggleECommerceTab()
        {
            SelectedTab = DashboardTabMenu.ECommerce;
            await Search();
        }

        private async Task ToggleQuickbooksTab()
        {
            // Same pattern as the e-commerce toggle: Search dispatches to ReloadQuickbooksData
            // because the tab is set first.
            SelectedTab = DashboardTabMenu.Quickbooks;
            await Search();
        }

        /// <summary>
        /// Creates one entry per tab, each starting as false. LoadECommerceData sets its entry to
        /// true when it runs.
        /// </summary>
        private void InitializeTabState()
        {
            _initializeTabState = new Dictionary<DashboardTabMenu, bool>()
                                             {
                                                { DashboardTabMenu.Sales, false },
                                                { DashboardTabMenu.None, false },
                                                { DashboardTabMenu.Shipping, false },
                                                { DashboardTabMenu.Accounting, false },
                                                { DashboardTabMenu.PosSales, false },
                                                { DashboardTabMenu.SalesByRep, false },
                                                { DashboardTabMenu.Onboarding, false },
                                                { DashboardTabMenu.Quickbooks, false },
                                                { DashboardTabMenu.ECommerce, false },
                                             };
        }

        #endregion METHODS
    }

    public partial class DashboardViewModel
    {
        #region Properties & Commands

        public ECommerceOrderDetailedPanelViewModel ECommerceOrderDetailedPanelViewModel { get; set; }

        public ECommerceDetailedPanelViewModel ECommerceDetailedPanelViewModel { get; set; }

        public ObservableCollection<DashboardECommerceGroupBlockViewModel> ECommerceGroupBlocks => _eCommerceGroupBlocks;

        public ObservableCollection<ECommerceChannelListItemDto> Channels => _channels;

        #endregion
        #region Methods
        

        /// <summary>
        /// Marks the tab as initialized, then fetches the channel list, but only while Channels is
        /// still null. If there is already one block per channel, every block is refreshed.
        /// Otherwise one block is built for each channel that has an Id, and all of them are
        /// initialized.
        /// </summary>
        private async Task LoadECommerceData()
        {
            _initializeTabState[DashboardTabMenu.ECommerce] = true;

            //get channels
            if (Channels == null)
            {
                //get all channels, this is small amount so fine to get them all
                var channelFilter = new OMS.Domain.Models.Filter.SearchFilterModel { Skip = 0, Take = int.MaxValue };
                var channels = await _eCommerceChannelService.Search(channelFilter);
                _channels = new ObservableCollection<ECommerceChannelListItemDto>(channels);
                RaisePropertyChanged(nameof(Channels));          
            }


            // Only the counts are compared. If any channel lacks an Id, fewer blocks than channels
            // are built, the counts never match, and every later call rebuilds the blocks instead
            // of refreshing them.
            if (ECommerceGroupBlocks != null && ECommerceGroupBlocks.Count == Channels.Count)
            {
                // The refreshes run concurrently. If any one fails, WhenAll throws, and the change
                // notification below is not raised.
                List<Task> tasks = new();
                foreach (var block in ECommerceGroupBlocks)
                {
                    var t = block.Refresh();
                    tasks.Add(t);
                }

                await Task.WhenAll(tasks.ToArray());
                RaisePropertyChanged(nameof(ECommerceGroupBlocks));

                return;
            }

            //foreach channel, create a new group block
            List<DashboardECommerceGroupBlockViewModel> _blocks = new();
            foreach (var channel in Channels)
            {
                if (channel.Id.HasValue)
                {
                    // Each block is resolved from the dependency locator and given its channel's
                    // Id, name, store type and a reference back to this view model.
                    var block = DependencyLocatorBase.Resolve<DashboardECommerceGroupBlockViewModel>();
                    block.ChannelId = channel.Id.Value;
                    block.ChannelName = channel.Name;
                    block.ChannelStoreType = channel.StoreType;
                    block.ParentViewModel = this;
                    
                    _blocks.Add(block);
                }
            }

            // The new collection is stored without notifying the view. The notification waits
            // until every block has finished Initialize.
            _eCommerceGroupBlocks = new ObservableRangeCollection<DashboardECommerceGroupBlockViewModel>(_blocks);

            // The blocks are initialized concurrently, and an exception from any Initialize call
            // skips the final notification.
            List<Task> initTasks = new();
            foreach (var block in ECommerceGroupBlocks)
            {
                //populate channel group blocks
                var initT = block.Initialize();
                initTasks.Add(initT);
            }

            await Task.WhenAll(initTasks.ToArray());
            RaisePropertyChanged(nameof(ECommerceGroupBlocks));
        }

        /// <summary>
        /// Forwards the parameter to the e-commerce detailed panel, which must already have been
        /// assigned through its public property.
        /// </summary>
        public void ShowChannelPulseDetailedPanel(object param)
        {
            ECommerceDetailedPanelViewModel.Show(param);
        }

        public void ShowOrderDetailedPanel(object param)
        {
            ECommerceOrderDetailedPanelViewModel.Show(param);
        }

        #endregion
    }

    public partial class DashboardViewModel
    {
        #region Commands

        /// <summary>
        /// Command that runs ReloadOnboardingData, the same reload Search uses for the Onboarding
        /// tab.
        /// </summary>
        public SimpleAsyncDelegateCommand RefreshOnboardingData => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => RefreshOnboardingData, ReloadOnboardingData);

        #endregion

        #region Properties

        public DashboardOnboardingDetailPanelViewModel DashboardOnboardingDetailPanel { get; set; }

        /// <summary>
        /// The setter replaces the whole collection and raises a change notification, so the view
        /// rebinds to the new list.
        /// </summary>
        public ObservableCollection<OnboardingBlockViewModel> OnboardingBlocks { get => _onboardingBlocks; set { _onboardingBlocks = value; RaisePropertyChanged(nameof(OnboardingBlocks)); } }

        #endregion
        #region Methods

        public void ShowOnboardingItemsDetaildPanel(OnboardingPlanDto model)
        {
            DashboardOnboardingDetailPanel.Show(model);
        }

        /// <summary>
        /// Expects an object array of exactly two elements: an OnboardingItemViewModel followed by
        /// an OnboardingValueType. Any other shape returns without doing anything. The whole
        /// original array is passed on to the panel, not just the unpacked values.
        /// </summary>
        public void ShowOnboardingItemsPanel(object param)
        {
            if (param is not object[] objParam)
            {
                return;
            }

            if (objParam.Length != 2)
            {
                return;
            }

            if (objParam[0] is not OnboardingItemViewModel model)
            {
                return;
            }

            OnboardingValueType type;
            if (objParam[1] is OnboardingValueType onboardingType)
            {
                type = onboardingType;
            }
            else
            {
                return;
            }

            // Because && binds tighter than ||, the panel opens only in two cases: InProgress with
            // CountPanelEnabled, or IncorrectCount with IncorrectCountPanelEnabled. For example,
            // an InProgress value with CountPanelEnabled false does nothing, even if
            // IncorrectCountPanelEnabled is true.
            if (type == OnboardingValueType.InProgress && model.CountPanelEnabled || type == OnboardingValueType.IncorrectCount && model.IncorrectCountPanelEnabled)
            {
                DashboardOnboardingDetailPanel.Show(param);
            }
        }

        #endregion
    }
}
