/*
 * Loads a paged list of sales summaries grouped by an item dictionary (item class, department,
 * brand, category, color or size), together with the totals. From there the user can drill into
 * the matching detailed summary report or open dictionary lists. Bound properties such as dates,
 * date range, grouping, customer, sales rep, warehouse and invoice options are copied into the
 * shared Filter by ApplySearchParams. RefreshCounters then uses that same filter to load the
 * totals. OpenSummaryReport builds a separate filter from the same properties plus the clicked
 * row's Ids, stores it in ViewParams and navigates by GroupBy. The Open* list commands set a
 * ShowOnlyExcluded flag in ViewParams before navigating.
 */
namespace OMS.ViewModels.Dashboard.Sales
{
    #region Header

    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Models.Shared.Filter.Reports.SalesByReports;
    using OMS.Models.Shared.Reports;
    using OMS.Models.Shared.Reports.SalesByReports;
    using OMS.Navigation;
    using OMS.Reports.Client.Services;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.Utils.Helpers.Messenger;
    using OMS.Shared.Common;
    using OMS.Models.Shared.Customer;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using OMS.Models.Shared.Base.Filter;
    using OMS.Shared.Common.DateRange;
    using OMS.UnitOfMeasure.Models;
    using Wait = OMS.ViewModels.Core.Base.WaiterExtension;
    #endregion

    public class DashboardSalesByItemDictionariesViewModel :
            ListViewModel<SalesByItemDictionariesSummaryListItemDto, SalesByItemDictionariesSummaryFilter, SalesByItemDictionariesSummaryListItemDto>
    {
        /// <summary>
        /// The same service instance is also passed to the base list model; it is kept here for
        /// loading totals.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly NavigationExplorer _navigationExplorer;

        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private GroupByReports _groupBy;

        /// <summary>
        /// Total backing fields are written only by RefreshCounters, which raises their change
        /// notifications itself.
        /// </summary>
        private decimal _total;
        private decimal _totalPieces;
        private string _totalPiecesHeaderName;
        private decimal _totalCost;
        private decimal _landedCost;
        private decimal _cogs;
        private bool _showCost;
        private bool _includeProformaInvoices;
        private bool _excludeInReviewInvoices;

        public DashboardSalesByItemDictionariesViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger,
            NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _navigationExplorer = navigationExplorer;
        }

        #region Comands

        /// <summary>
        /// The typed GetCommand passes the command parameter as the row DTO, so the clicked row
        /// reaches OpenSummaryReport.
        /// </summary>
        public DelegateCommand OpenSummaryReportCommand =>
            GetCommand<DelegateCommand, SalesByItemDictionariesSummaryListItemDto>(() => OpenSummaryReportCommand,
                OpenSummaryReport);

        public DelegateCommand OpenItemClassesCommand =>
            GetCommand(() => OpenItemClassesCommand, OpenItemClasses);

        public DelegateCommand OpenDepartmentsCommand =>
            GetCommand(() => OpenDepartmentsCommand, OpenDepartments);

        public DelegateCommand OpenBrandsCommand => GetCommand(() => OpenBrandsCommand, OpenBrands);

        public DelegateCommand OpenCategoriesCommand =>
            GetCommand(() => OpenCategoriesCommand, OpenCategories);

        #endregion

        #region Properties

        public DateTime? DateFrom { get => _dateFrom; set { _dateFrom = value; RaisePropertyChanged(nameof(DateFrom)); } }
        public DateTime? DateTo { get => _dateTo; set { _dateTo = value; RaisePropertyChanged(nameof(DateTo)); } }
        public GroupByReports GroupBy { get => _groupBy; set { _groupBy = value; RaisePropertyChanged(nameof(GroupBy)); } }
        /// <summary>
        /// When set, DateRange takes priority over DateFrom/DateTo in both filter builders; it is
        /// an auto-property and raises no change notification.
        /// </summary>
        public DateRange DateRange { get; set; }
        public decimal Total => _total;
        public decimal TotalPieces => _totalPieces;
        public decimal TotalCost => _totalCost;
        public decimal Cogs => _cogs;
        public decimal LandedCost => _landedCost;
        public string TotalPiecesHeaderName => _totalPiecesHeaderName;
        public bool ViewAll { get; set; }
        public bool HideExcludeItems { get; set; }
        public long? SelectedFilterWarehousesId { get; set; }
        public long? ParentCustomerId { get; set; }
        public IList<long> SelectedCustomerIds { get; set; }
        public IList<long> SalesRepIds { get; set; }
        public IList<long> AltSalesRepIds { get; set; }
        public IList<long> SelectedCustomerTypesIds { get; set; }
        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }
        public bool IncludeProformaInvoices { get => _includeProformaInvoices; set { _includeProformaInvoices = value; RaisePropertyChanged(nameof(IncludeProformaInvoices)); } }
        public bool ExcludeInReviewInvoices { get => _excludeInReviewInvoices; set { _excludeInReviewInvoices = value; RaisePropertyChanged(nameof(ExcludeInReviewInvoices)); } }
        public string DictionaryName { get; set; }

        #endregion

        #region Methods

     
        /// <summary>
        /// Search results already have the item type, so rows are returned unchanged.
        /// </summary>
        protected override IEnumerable<SalesByItemDictionariesSummaryListItemDto> MapSearchResultToItems(
            IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
        {
            return items;
        }

        protected override void ApplySearchParams()
        {
            // The base settings are applied first, so the assignments below override any
            // overlapping values.
            base.ApplySearchParams();

            // The fallback happens per bound: with DateRange null, or with DateRange set but
            // StartDate null, DateFrom is used.
            Filter.DateFrom = DateRange?.StartDate ?? DateFrom;
            Filter.DateTo = DateRange?.EndDate ?? DateTo;
            Filter.GroupBy = GroupBy;
            // The order key is the string name of the Priority property, taken from the department
            // DTO type.
            Filter.OrderBy = nameof(SalesByDepartmentSummaryListItemDto.Priority);
            Filter.CustomerIds = SelectedCustomerIds;
            Filter.CustomerTypeIds = SelectedCustomerTypesIds;
            // CheckDashboardSettings is always the inverse of ViewAll, so viewing all disables the
            // dashboard settings check.
            Filter.CheckDashboardSettings = !ViewAll;
            Filter.ViewAll = ViewAll;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.SalesRepIds = SalesRepIds;
            Filter.AltSalesRepIds = AltSalesRepIds;
            // Proforma is inverted from the Include flag, while ExcludeInReview is passed through
            // as it is.
            Filter.ExcludeProforma = !IncludeProformaInvoices;
            Filter.ExcludeInReview = ExcludeInReviewInvoices;


            // The warehouse goes through SetWarehouse instead of a plain property assignment, as
            // in OpenSummaryReport.
            Filter.SetWarehouse(SelectedFilterWarehousesId);
        }

        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);

            // A null result leaves the previous totals and raises no notifications.
            if (totals is null)
            {
                return;
            }

            _total = totals.TotalAmount;
            _totalPieces = totals.TotalPieces;
            _totalCost = totals.TotalCost;
            _cogs = totals.TotalCOGS;
            _landedCost = totals.TotalLandedCost;
            // The fields were written directly, so each total's change notification is raised
            // explicitly here.
            RaisePropertyChanged(() => Total);
            RaisePropertyChanged(() => TotalPieces);
            RaisePropertyChanged(() => TotalCost);
            RaisePropertyChanged(() => Cogs);
            RaisePropertyChanged(() => LandedCost);
        }

        private void OpenSummaryReport(SalesByItemDictionariesSummaryListItemDto dto)
        {
            // Set before the GroupBy switch, so it is stored even when GroupBy matches no case and
            // no navigation happens.
            ViewParams["CustomerId"] = ParentCustomerId;

            // A fresh filter is built instead of reusing Filter. Unlike ApplySearchParams, it
            // carries ShowCost and leaves ViewAll, CheckDashboardSettings and OrderBy at their
            // defaults.
            var filter = new SalesByItemDictionariesSummaryFilter
            {
                DateFrom = DateRange?.StartDate ?? DateFrom,
                DateTo = DateRange?.EndDate ?? DateTo,
                GroupBy = GroupBy,
                CustomerIds = SelectedCustomerIds,
                CustomerTypeIds = SelectedCustomerTypesIds,
                SalesRepIds = SalesRepIds,
                AltSalesRepIds = AltSalesRepIds,
                HideExcludeItems = HideExcludeItems,
                ShowCost = ShowCost,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices,
            };

            filter.SetWarehouse(SelectedFilterWarehousesId);

            // A null row or empty Ids adds no StringIds; otherwise the whole Ids string becomes a
            // single list entry.
            if (!string.IsNullOrEmpty(dto?.Ids))
            {
                filter.StringIds = new List<string> { dto.Ids };
            }

            switch (GroupBy)
            {
                case GroupByReports.ItemClass:
                    {
                        ViewParams["InputFilterParams"] = filter;
                        _navigationExplorer.ShowSalesByItemClassSummary();
                    }
                    break;
                case GroupByReports.Department:
                    {
                        if (!string.IsNullOrEmpty(dto?.Ids))
                        {
                            // Only the department report also gets parsed ids: Ids is split on ';'
                            // and each part converted, so "3;7" gives [3, 7]; a non-numeric part
                            // makes Convert.ToInt64 throw FormatException.
                            filter.DepartmentIds = dto.Ids.Split(";").Select(x => Convert.ToInt64(x)).ToList();
                        }

                        ViewParams["InputFilterParams"] = filter;
                        _navigationExplorer.ShowSalesByDepartmentSummary();
                    }
                    break;
                case GroupByReports.Brand:
                    {
                        ViewParams["InputFilterParams"] = filter;
                        _navigationExplorer.ShowSalesByBrandSummary();
                    }
                    break;
                case GroupByReports.Category:
                    {
                        ViewParams["InputFilterParams"] = filter;
                        _navigationExplorer.ShowSalesByCategorySummary();
                    }
                    break;
                case GroupByReports.Color:
                    {
                        ViewParams["InputFilterParams"] = filter;
                        // Color and size summaries also receive DictionaryName when navigating.
                        _navigationExplorer.ShowSalesByColorSummary(DictionaryName);
                    }
                    break;
                case GroupByReports.Size:
                    {
                        ViewParams["InputFilterParams"] = filter;
                        _navigationExplorer.ShowSalesBySizeSummary(DictionaryName);
                    }
                    break;
            }
        }

        /// <summary>
        /// The four Open* list methods each set ShowOnlyExcluded in ViewParams before navigating,
        /// so the flag is already there when the list opens.
        /// </summary>
        private void OpenItemClasses()
        {
            ViewParams["ShowOnlyExcluded"] = true;
            _navigationExplorer.ShowItemClassList();
        }

        private void OpenDepartments()
        {
            ViewParams["ShowOnlyExcluded"] = true;
            _navigationExplorer.ShowDepartmentList();
        }

        private void OpenBrands()
        {
            ViewParams["ShowOnlyExcluded"] = true;
            _navigationExplorer.ShowBrandList();
        }

        private void OpenCategories()
        {
            ViewParams["ShowOnlyExcluded"] = true;
            _navigationExplorer.ShowCategoryList();
        }

        #endregion
    }
}
