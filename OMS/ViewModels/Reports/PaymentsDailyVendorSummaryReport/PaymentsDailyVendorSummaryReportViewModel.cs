/*
 * Drives the daily vendor payments summary list. Initialization prepares the required date range
 * and loads warehouses. ApplySearchParams copies the chosen dates and warehouse Ids into Filter,
 * returned rows are mapped into item view models, and RefreshCounters loads the payment total from
 * the report service using the same Filter. That Filter also feeds the Excel export. Opening a row
 * builds a filter for the by-vendor summary and navigates there.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Reports.Payment.Vendor;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Microsoft.Win32;

namespace OMS.ViewModels.Reports.PaymentsDailyVendorSummaryReport
{
    public class PaymentsDailyVendorSummaryReportViewModel : ListViewModel<PaymentDailySummaryVendorListItemDto,
        PaymentDailySummaryVendorFilter, PaymentsDailyVendorSummaryReportItemViewModel>
    {
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private decimal _total;
        private bool _selectAll;

        public PaymentsDailyVendorSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService, DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ICheckAdminVerificationManager checkAdminVerificationManager) :
            base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;

            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // Links the date range back to this list. It is set once here, before
            // InitializeInternal calls its Initialize.
            ListFilterDateRange.ParentViewModel = this;
        }

        public DelegateCommand OpenDetailReportCommand =>
            GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        public decimal Total => _total;

        public bool SelectAll => _selectAll;

        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Files (*.xlsx)|*.xlsx",
                Title = Messages.GiveNameForFile
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as no file chosen.
            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            // Exports using Filter as it stands, which ApplySearchParams fills; the returned
            // stream is disposed when the method ends.
            await using var stream = await _reportService.BuildPaymentDailyVendorSummaryExcelReport(Filter);

            // FileMode.Create overwrites any file that already exists at the chosen path.
            await using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }
        }

        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so with no rows SelectAll becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ListFilterDateRange.Initialize();
            var data = await _warehouseService.GetAll(true);
            // Warehouses has no setter, so the field is replaced and the change is raised by hand.
            _warehouses = new ObservableRangeCollection<WarehouseDto>(data);
            RaisePropertyChanged(() => Warehouses);

            return true;
        }

        protected override IEnumerable<PaymentsDailyVendorSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<PaymentDailySummaryVendorListItemDto> items)
        {
            // Select is deferred, so each enumeration of the result resolves a fresh set of item
            // view models. Each one gets its parent before its model.
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsDailyVendorSummaryReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }

        protected override void ApplySearchParams()
        {
            // Base parameters are applied first; the lines below then set this report's own dates
            // and warehouses.
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            // Warehouses without an Id are dropped, so a selection holding Ids 3 and null sends
            // [3]. A null selection sends null, while the empty selection left by ClearFilter
            // sends an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            // Replaced rather than cleared; the property raises its change, so the picker empties.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ListFilterDateRange?.Clear();
            // SelectAll has no setter, so the field is reset and the change is raised by name.
            _selectAll = false;
            RaisePropertyChanged("SelectAll");

            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // The total comes from a separate service call with the same Filter used for the rows;
            // only the backing field is set here.
            _total = await _reportService.LoadPaymentDailyVendorSummaryReportTotals(Filter);
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var list = new List<ColumnSelectorItemViewModel>();
            var date = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            date.Map("Date");
            list.Add(date);

            var totalPayments = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalPayments.Map("Total Payments");
            list.Add(totalPayments);

            // Two columns are registered, Date then Total Payments, under a key specific to this
            // report.
            return await ColumnSelector.Init(list, "PaymentsDailyVendorSummaryReportColumns");
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        private void OpenDetailReport()
        {
            // Opening needs a chosen row; with none, nothing is passed and no navigation happens.
            if (SelectedModel == null)
            {
                return;
            }

            // DateFrom and DateTo both take the row's date, so the detail report covers that
            // single day. Only a row without a date falls back to the outer range's start and end.
            ViewParams["InputFilterParams"] = new PaymentByVendorSummaryFilter
            {
                DateFrom = SelectedModel.Date ?? ListFilterDateRange?.DateRange?.StartDate,
                DateTo = SelectedModel.Date ?? ListFilterDateRange?.DateRange?.EndDate,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            };

            // The warehouse selection is passed as InputModel only when it holds at least one
            // entry; the null-conditional makes a null selection compare as false.
            if (SelectedWarehouses?.Count > 0)
            {
                ViewParams["InputModel"] = SelectedWarehouses;
            }

            _navigationExplorer.ShowPaymentsByVendorSummary();
        }
    }
}
