/*
 * Shows sales transaction payment totals by store and payment method. Before each search,
 * ApplySearchParams copies the date range, selected warehouses and payment type into Filter.
 * Results are mapped to row view models, and RefreshCounters fetches the grand total separately.
 * InitializeInternal loads the warehouse list and prefills the inputs from _initFilter, which
 * InitViewParamsInternal takes from ViewParams. Rows can drill into the sales transaction report,
 * and the list can be exported to an .xlsx file after a subscription check.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Base.Filter;
using OMS.Domain.Extensions;
using OMS.Shared.Common;
using OMS.Shared.Common.Columns.Reports;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.TransactionTotalByPaymentTypeReport
{
    public class TransactionTotalByPaymentTypeReportViewModel : ListViewModel<SalesTransactionPaymentTypeListItemDto,
        SalesTransactionsPaymentFilter, TransactionTotalByPaymentTypeReportItemViewModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Full warehouse list for the picker, filled once in InitializeInternal.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Null until assigned; while null, ApplySearchParams sends a null WarehouseIds list rather
        /// than an empty one.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private DashboardPaymentType? _selectedPaymentType;


        /// <summary>
        /// Grand total loaded by RefreshCounters from the report service, not summed from the
        /// loaded rows.
        /// </summary>
        private decimal _totalPayments;

        /// <summary>
        /// Filter handed over by another screen; when it is null, InitializeInternal does no
        /// prefill.
        /// </summary>
        private SalesTransactionsPaymentFilter _initFilter;

        /// <summary>
        /// Recomputed by SelectionChanged and reset to false by ClearFilter.
        /// </summary>
        private bool _selectAll;

        public TransactionTotalByPaymentTypeReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            NavigationExplorer navigationExplorer,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service,
            navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _warehouseService = warehouseService;
            _reportService = service;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel = this;
            ColumnSelector = columnSelector;
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// The command hands the chosen row to OpenSalesTransactionReport.
        /// </summary>
        public DelegateCommand OpenSalesTransactionReportCommand =>
            GetCommand(() => OpenSalesTransactionReportCommand, OpenSalesTransactionReport);

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public DashboardPaymentType? SelectedPaymentType
        {
            get => _selectedPaymentType;
            set
            {
                _selectedPaymentType = value;
                RaisePropertyChanged(() => SelectedPaymentType);
            }
        }

        /// <summary>
        /// Tells the base list that initialization does not trigger a load by itself.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        public decimal TotalPayments
        {
            get => _totalPayments;
            set
            {
                _totalPayments = value;
                RaisePropertyChanged(() => TotalPayments);
            }
        }

        public bool SelectAll => _selectAll;


        /// <summary>
        /// Items.All is true for an empty sequence, so with no rows SelectAll becomes true; command
        /// CanExecute states are refreshed afterwards.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Select is lazy, so every enumeration resolves new row view models; each gets this as
        /// parent before its Model is set.
        /// </summary>
        protected override IEnumerable<TransactionTotalByPaymentTypeReportItemViewModel> MapSearchResultToItems(
            IEnumerable<SalesTransactionPaymentTypeListItemDto> items)
        {
            return items.Select(x =>
            {
                var item = DependencyContainer.Resolve<TransactionTotalByPaymentTypeReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Only warehouses with an Id are sent; for example, picks with Ids 3, null and 7 give
            // [3, 7].
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Without a range control or range, both date bounds become null.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.PaymentType = SelectedPaymentType;
        }

        protected override async Task ClearFilter()
        {
            // Empty collection rather than null, so the next search sends an empty id list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SelectedPaymentType = null;
            // SelectAll has no setter, so the field is written directly and then notified by name.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            ListFilterDateRange?.Clear();
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals come from the Filter as ApplySearchParams last filled it.
            var totalsResult = await _reportService.LoadSalesTransactionsPaymentsReportTotals(this.Filter);
            // A null result keeps the previous TotalPayments.
            if (totalsResult is null) return;

            TotalPayments = totalsResult.TotalPayments;
        }


        protected override void InitViewParamsInternal()
        {
            _initFilter = this.ViewParams.Get<SalesTransactionsPaymentFilter>(ViewParamsDefaultKeys.InputFilterParams);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // The date range control is initialized before prefilling, so the passed-in dates are
            // written into a ready control.
            await ListFilterDateRange.Initialize();
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            if (_initFilter != null)
            {
                // A range is built if either bound exists; for example, only DateFrom gives a
                // range with a null end.
                if (_initFilter.DateFrom.HasValue || _initFilter.DateTo.HasValue)
                {
                    ListFilterDateRange.DateRange =
                        new(_initFilter.DateFrom, _initFilter.DateTo);
                }

                if (_initFilter.WarehouseIds?.Any() == true)
                {
                    // Passed ids are matched against the loaded list, so ids missing from
                    // Warehouses are dropped.
                    var selectedWarehouse = Warehouses
                        .WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouse);
                    RaisePropertyChanged(() => SelectedWarehouses);
                }

                // Copied even when null, which clears any current payment type choice.
                SelectedPaymentType = _initFilter.PaymentType;
                RaisePropertyChanged(() => SelectedPaymentType);
            }

            RaisePropertyChanged(() => Warehouses);
            return true;
        }

        /// <summary>
        /// Builds the four report columns in a fixed order and initializes the selector under the
        /// report's table key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();
            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(CustomerTransactionTotalByPaymentTypeReportColumns.Store);
            columns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(CustomerTransactionTotalByPaymentTypeReportColumns.PaymentMethod);
            columns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(CustomerTransactionTotalByPaymentTypeReportColumns.TotalPayment);
            columns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(CustomerTransactionTotalByPaymentTypeReportColumns.PaymentEntryCount);
            columns.Add(column);

            return await ColumnSelector.Init(columns, CustomerTransactionTotalByPaymentTypeReportColumns.TableKey);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
        }

        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            // Export continues only when the subscription check returns Success.
            if ((await this._checkAdminVerificationManager.SubscriptionChecker(Operation.AccessConfigurationScreen,
                    MessageConstants.CheckAccessForExportingFilesTitle,
                    MessageConstants.ShortDescriptionForExportingFileSubscription,
                    MessageConstants. CheckSubscriptionForExportingFilesTitle,
                    MessageConstants.DescriptionForExportingFileTitle)).VerificationStatus !=
                SubscriptionCheckResultType.Success)
            {
                return;
            }
            
            SaveFileDialog saveFileDialog = new()
            {
                FileName = "Transaction Total By Payment Type Report",
                DefaultExt = ".xlsx",
                Filter = "Microsoft Excel (*.xlsx)|*.xlsx"
            };
            // Cancelling the save dialog ends without exporting.
            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            // The stream is disposed before the prompt, so the file is complete by the time it may
            // be opened.
            await using (var stream = saveFileDialog.OpenFile())
            {
                await _reportService.ExportSalesTransactionPaymentsReport(
                    Filter,
                    stream
                );
            }
            
            _dialogHelper.ShowDocumentOpenDialog(MessageConstants.ExportCompleted,
                Shared.Resources.Resources.DoYouWantToOpenTheFile, () =>
                {
                    // UseShellExecute lets the shell open the saved file with its associated
                    // program.
                    var p = new System.Diagnostics.Process();
                    p.StartInfo = new System.Diagnostics.ProcessStartInfo(saveFileDialog.FileName)
                    {
                        UseShellExecute = true
                    };
                    p.Start();
                });
        }

        /// <summary>
        /// Builds the filter from this screen's current inputs, not from the last applied Filter.
        /// It then calls SetWarehouse with the row's Id and stores the filter in ViewParams under
        /// InputFilterParams, the same key InitViewParamsInternal reads on the target screen.
        /// </summary>
        private void OpenSalesTransactionReport(TransactionTotalByPaymentTypeReportItemViewModel item)
        {
            var filter = new SalesTransactionsFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                PaymentType = item.PaymentType.MapPaymentType(),
            };
            filter.SetWarehouse(item.Id);
            ViewParams[ViewParamsDefaultKeys.InputFilterParams] = filter;
            _navigationExplorer.ShowSalesTransactionReport();
        }
    }
}
