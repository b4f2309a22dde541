/*
 * Drives the payments-by-vendor detail report screen. It collects vendor, warehouse, payment
 * number and date range choices and copies them into the grid's filter before each search. It
 * loads a total alongside the rows and can export the full result to an Excel file. Initial values
 * can arrive through view parameters: InitViewParamsInternal stores them, and InitializeInternal
 * applies them after the date range control and the warehouse list are loaded. The export streams
 * the server's file to disk, then removes the columns that the column selector hides. Opening a
 * row passes its payment id and vendor id to the transaction navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Filter.Reports.Payment.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Reports.PaymentsByVendorDetailReport
{
    public class PaymentsByVendorDetailReportViewModel : ListViewModel<PaymentByVendorDetailListItemDto, PaymentByVendorDetailFilter, PaymentsByVendorDetailReportItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private string _paymentNumber;
        private decimal _total;

        /// <summary>
        /// Holds the filter passed in through view parameters; it stays null when none is given,
        /// and each use of it checks for null.
        /// </summary>
        private PaymentByVendorDetailFilter _initFilter;

        public PaymentsByVendorDetailReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ITransactionNavigationHelper transactionNavigationHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;

            ColumnSelector = columnSelector;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel = this;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }
        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }
        /// <summary>
        /// Has no setter and raises no change notification; it is filled once in
        /// InitializeInternal.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }
        public string PaymentNumber
        {
            get => _paymentNumber;
            set { _paymentNumber = value; RaisePropertyChanged(() => PaymentNumber); }
        }
        public decimal Total
        {
            get => _total;
            set { _total = value; RaisePropertyChanged(() => Total); }
        }

        private bool _selectAll;
        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // Enumerable.All returns true on an empty list, so SelectAll becomes true when there
            // are no items.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Asks the commands to re-evaluate whether they can run, since the selection has
            // changed.
            this.RaiseCanExecuteChanged();
        }

        public override object GetHashId(ViewParams viewParams)
        {
            // Returns a fresh Guid on every call, so no two calls give equal ids, whatever the
            // view parameters are.
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            
            // The vendor from InputModel is read only when an InputFilterParams filter is present.
            // It is written to the backing field, so no change notification is raised at this
            // stage.
            if (ViewParams.HasValue<PaymentByVendorDetailFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<PaymentByVendorDetailFilter>("InputFilterParams");
                
                var model = ViewParams.Get<VendorModel>("InputModel");
                if (model != null)
                {
                    _selectedVendor = new VendorListDto() { Id = model.Id, Name = model.CompanyName };
                }
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await ListFilterDateRange.Initialize();

            // The date range is replaced only when the passed filter sets at least one end. The
            // other end may stay null: for example, DateFrom set with DateTo null gives an
            // open-ended range.
            if (_initFilter?.DateFrom != null || _initFilter?.DateTo != null)
            {
                ListFilterDateRange.DateRange = new OMS.Shared.Common.DateRange.DateRange
                {
                    StartDate = _initFilter.DateFrom,
                    EndDate = _initFilter.DateTo
                };
            }

            var warehouses = await _warehouseService.GetAll();
            // Assigned to the backing field without notification; base initialization is awaited
            // only after the warehouse list and any preselection are in place.
            _warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            if (_initFilter?.WarehouseIds?.Count > 0)
            {
                // Picks the loaded warehouses whose Id matches one of the passed ids.
                var selectedWarehouse = _warehouses
                    .WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                    .ToList();
                _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouse);
            }

            return await base.InitializeInternal();
        }

        protected override IEnumerable<PaymentsByVendorDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<PaymentByVendorDetailListItemDto> items)
        {
            return items.Select(x =>
            {
                // Each row view model is resolved from the container, given this screen as its
                // parent, then given its DTO. Select is lazy, so this runs only when the result is
                // enumerated.
                var paymentsByCustomerDetailListItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByVendorDetailReportItemViewModel>();
                paymentsByCustomerDetailListItemViewModel.ParentViewModel = this;
                paymentsByCustomerDetailListItemViewModel.Model = x;
                return paymentsByCustomerDetailListItemViewModel;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // The null-conditional reads leave DateFrom and DateTo null when no range is set.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;

            Filter.VendorId = SelectedVendor?.Id;
            // Warehouses without an Id are skipped. If no selection was ever made, WarehouseIds is
            // null; after ClearFilter it is an empty list instead.
            Filter.WarehouseIds = _selectedWarehouses?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

            Filter.Number = PaymentNumber;
        }

        protected override async Task ClearFilter()
        {
            SelectedVendor = null;
            // Set to an empty collection rather than null, so the next search sends an empty
            // warehouse id list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            PaymentNumber = null;
            
            ListFilterDateRange?.Clear();
            
            _selectAll = false;
            this.RaisePropertyChanged(nameof(SelectAll));
            
            // Reloads the grid with the cleared search values.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Uses the same Filter object as the grid search, so the total follows the search
            // values applied last.
            Total = await _reportService.LoadPaymentsByVendorDetailReportTotals(Filter);
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // These names must match the values in ExportExcel's columnNameMap. If a name is
            // renamed here alone, the map value is no longer among the shown columns, and that
            // column is deleted from every export.
            var columns = new List<ColumnSelectorItemViewModel>
            {
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Date", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Payment #", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Amount", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", true)
            };

            return await ColumnSelector.Init(columns, "PaymentsByVendorDetailReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            // A Skip of 0 starts a new search and replaces the list; later pages are appended. The
            // return value tells whether this page had any vendors.
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                // Relies on an earlier first-page call having created Vendors.
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }
        
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }
        
        /// <summary>
        /// A copy of the grid's filter with the screen's current search values, so changes to it
        /// leave the grid's paging as it is.
        /// </summary>
        private object GetSearchFilter()
        {
            // ApplySearchParams writes into the live Filter first, so the grid's own filter also
            // takes the current values before the copy is made.
            ApplySearchParams();
            return Filter.DeepClone();
        }

        /// <summary>
        /// The names of the columns shown in the grid, in display order.
        /// </summary>
        private IList<string> GetColumnSelectorColumns()
        {
            return ColumnSelector.GetSelectedColumns();
        }

        /// <summary>
        /// Removes from the saved workbook's first sheet the columns the grid does not show: a
        /// header is matched to its grid column through the map, and headers not in the map stay.
        /// </summary>
        private static Task PostProcessExcel(string fileName, IList<string> shownColumns, IDictionary<string, string> columnNameMap)
        {
            return Task.Run(() =>
            {
                using var workbook = new ClosedXML.Excel.XLWorkbook(fileName);
                var sheet = workbook.Worksheets.FirstOrDefault();
                if (sheet == null)
                    return;

                // Columns are walked from last to first, so deleting one does not shift the
                // numbers of those still to be checked. An empty sheet gives 0, and the loop does
                // not run.
                var lastColumn = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
                for (var c = lastColumn; c >= 1; c--)
                {
                    // Headers are read from row 1. For example, a "Location Name" header maps to
                    // "Store"; if Store is not among the shown columns, that whole column is
                    // deleted.
                    var header = sheet.Cell(1, c).GetString();
                    if (columnNameMap.TryGetValue(header, out var gridColumn) && !shownColumns.Contains(gridColumn))
                    {
                        sheet.Column(c).Delete();
                    }
                }

                // Saves back to the same file path.
                workbook.Save();
            });
        }

        private async Task ExportExcel()
        {
            try
            {
                var sfd = new Microsoft.Win32.SaveFileDialog();

                sfd.DefaultExt = ".xlsx";
                sfd.FileName = "PaymentsByVendorDetailReport";
                sfd.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
                var result = sfd.ShowDialog();

                if (result == true)
                {
                    // Works on the copy, so setting Skip to 0 and Take to int.MaxValue asks for
                    // every matching row without touching the grid's paging.
                    var searchFilter = (PaymentByVendorDetailFilter)GetSearchFilter();

                    searchFilter.Skip = 0;
                    searchFilter.Take = int.MaxValue;

                    await using Stream stream = await _reportService.Export(searchFilter);
                    await using var fileStream = new FileStream(sfd.FileName, System.IO.FileMode.Create, FileAccess.Write);

                    // Rewinds the export stream so the copy starts from its first byte.
                    stream.Seek(0, SeekOrigin.Begin);
                    await stream.CopyToAsync(fileStream);
                    await fileStream.FlushAsync();
                    // The file is closed here, before PostProcessExcel opens the same path; the
                    // await using disposes it again at the end of the block.
                    await fileStream.DisposeAsync();

                    var properties = this.GetColumnSelectorColumns();
                    var columnNameMap = new Dictionary<string, string>
                    {
                        { "Date", "Date" },
                        { "Payment Number", "Payment #" },
                        { "Amount", "Amount" },
                        { "Vendor Name", "Vendor" },
                        { "Location Name", "Store" }
                    };

                    // Runs only after the download is fully written and closed.
                    await PostProcessExcel(sfd.FileName, properties, columnNameMap);
                }
            }
            catch (Exception ex)
            {
                // A failure at any step, including the dialog, the download, the file write or
                // post-processing, ends as a warning showing the exception message.
                _dialogHelper.ShowWarning($"{Resources.Strings.ExportEror}:{Environment.NewLine}{ex.Message}");
            }
        }

        protected void OpenSelectedItem()
        {
            if (SelectedModel == null)
            {
                return;
            }

            // Opens the row as a vendor payment, using the payment id and vendor id from the row's
            // DTO.
            _transactionNavigationHelper.OpenTransaction(
                BusinessObjectType.VendorPayment, 
                SelectedModel.Model.Id, 
                SelectedModel.Model.VendorId);
        }
    }
}
