/*
 * Drives a report that compares sale order and invoice totals and open balances, filters it,
 * exports it to Excel, opens quick-view panels and sends discrepancy fixes to the payment service.
 * InitializeInternal loads the warehouse list. ApplySearchParams copies the bound filter
 * properties into the shared Filter. MapSearchResultToItems wraps each result row in an item view
 * model that points back to this one. Resolve reads the Selected flags on Items, sends the
 * qualifying rows in up to two batches and reloads the list through RefreshData after each batch
 * that succeeds.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.QuickView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.SaleOrderAndInvoicePaymentDifferenceReport
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// The generic arguments are the row DTO, the filter type and the row view model. Items,
    /// Filter, ListFilterDateRange, ColumnSelector and RefreshData come from the base report class.
    /// </summary>
    public class SaleOrderAndInvoicePaymentDifferenceReportViewModel : BaseReportViewModel<SaleOrderAndInvoicePaymentDifferenceListItemDto, SaleOrderAndInvoicePaymentDifferenceFilter, SaleOrderAndInvoicePaymentDifferenceItemReportViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly PaymentService _paymentService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Holds every warehouse offered in the dropdown and is filled once in InitializeInternal.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Holds the user's choice. It stays null until a binding or ClearFilter assigns it, and
        /// ApplySearchParams handles the null case.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private string _saleOrderNumber;
        private string _invoiceNumber;
        /// <summary>
        /// Each range bound is optional. A null value is copied into the filter unchanged.
        /// </summary>
        private decimal? _discrepancyFromNumber;
        private decimal? _discrepancyToNumber;
        private decimal? _openBalanceFromNumber;
        private decimal? _openBalanceToNumber;
        /// <summary>
        /// Cached result of SelectionChanged. It is exposed read-only through SelectAll, and
        /// ClearFilter resets it.
        /// </summary>
        private bool _selectAll;
        private bool _discrepancy;

        public MireDex.Client.Commands.SimpleAsyncDelegateCommand ExportExcelCommand
        {
            get
            {
                return GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
            }
        }

        public SimpleAsyncDelegateCommand ResolveCommand
        {
            get
            {
                return GetAsyncCommand(() => ResolveCommand, Resolve);
            }
        }

        public DelegateCommand ShowSaleOrderQuickViewPanelCommand
        {
            get
            {
                return GetCommand<DelegateCommand, INameModel>(() => ShowSaleOrderQuickViewPanelCommand, async model =>
                {
                    // The task is awaited, so any exception from opening the panel is raised
                    // on the calling context.
                    await ShowSaleOrderQuickViewPanel(model);
                });
            }
        }

        public DelegateCommand ShowInvoiceQuickViewPanelCommand
        {
            get
            {
                // The parameter is ignored unless it also implements IIdModel with a non-null Id.
                return GetCommand<DelegateCommand, INameModel>(() => ShowInvoiceQuickViewPanelCommand, async model =>
                {
                    await ShowInvoiceQuickViewPanel(model);
                });
            }
        }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; private set; }
        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; private set; }

        public string SaleOrderNumber
        {
            get => _saleOrderNumber;
            set
            {
                _saleOrderNumber = value;
                RaisePropertyChanged(() => SaleOrderNumber);
            }
        }

        public string InvoiceNumber
        {
            get => _invoiceNumber;
            set
            {
                _invoiceNumber = value;
                RaisePropertyChanged(() => InvoiceNumber);
            }
        }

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

        public bool Discrepancy
        {
            get => _discrepancy;
            set
            {
                _discrepancy = value;
                RaisePropertyChanged(() => Discrepancy);
            }
        }

        public decimal? DiscrepancyFromNumber
        {
            get => _discrepancyFromNumber;
            set
            {
                _discrepancyFromNumber = value;
                RaisePropertyChanged(() => DiscrepancyFromNumber);
            }
        }

        public decimal? DiscrepancyToNumber
        {
            get => _discrepancyToNumber;
            set
            {
                _discrepancyToNumber = value;
                RaisePropertyChanged(() => DiscrepancyToNumber);
            }
        }

        public decimal? OpenBalanceFromNumber
        {
            get => _openBalanceFromNumber;
            set
            {
                _openBalanceFromNumber = value;
                RaisePropertyChanged(() => OpenBalanceFromNumber);
            }
        }

        public decimal? OpenBalanceToNumber
        {
            get => _openBalanceToNumber;
            set
            {
                _openBalanceToNumber = value;
                RaisePropertyChanged(() => OpenBalanceToNumber);
            }
        }

        /// <summary>
        /// There is no setter. The value changes only through SelectionChanged or ClearFilter.
        /// </summary>
        public bool SelectAll => _selectAll;

        public SaleOrderAndInvoicePaymentDifferenceReportViewModel(ViewParams viewParams, ReportDataSourceService reportService, PaymentService paymentService, NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService,
            DialogHelper dialogHelper, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ColumnSelectorViewModel columnSelector, ICheckAdminVerificationManager checkAdminVerificationManager,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel, MessageDialog messageDialog,
            DynamicDictionaryService dynamicDictionaryService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer)
            : base(viewParams, reportService, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            _reportService = reportService;
            _warehouseService = warehouseService;
            _paymentService = paymentService;
            _dialogHelper = dialogHelper;
            ColumnSelector = columnSelector;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _messageDialog = messageDialog;
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            this._companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// Recomputes whether every row is ticked. All returns true on an empty sequence, so an
        /// empty Items list reports SelectAll as true. RaiseCanExecuteChanged lets command
        /// availability follow the new selection.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // This writes the backing field, so no change notification is raised here. ClearFilter
            // goes through the property to get back to the same default.
            _discrepancy = true;

            var companySettings = await _companySettingsProvider.Get();

            // When the company setting is on, the allocation type passed is null instead of
            // RegularWarehouse.
            var warehouses = await _warehouseService.GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.RegularWarehouse);

            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);
            return true;
        }

        protected override IEnumerable<SaleOrderAndInvoicePaymentDifferenceItemReportViewModel> MapSearchResultToItems(IEnumerable<SaleOrderAndInvoicePaymentDifferenceListItemDto> items)
        {
            // Select is lazy, so every enumeration of the result resolves fresh row view models
            // from the container. ParentViewModel gives each row a way back to this report.
            return items.Select(x =>
            {
                var model = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderAndInvoicePaymentDifferenceItemReportViewModel>();
                model.ParentViewModel = this;
                model.Model = x;
                return model;
            });
        }

        /// <summary>
        /// Builds the report's seven columns. Each is mapped with true, and the fixed key passed to
        /// Init names this report's column set.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            ColumnSelectorItemViewModel CreateColumn(string name)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                // The order of this list is the order the columns are handed to the selector.
                column.Map(name, true);
                return column;
            }

            var columns = new List<ColumnSelectorItemViewModel>()
            {
                 CreateColumn("SO #"),
                 CreateColumn("SO Total"),
                 CreateColumn("SO Open Balance"),
                 CreateColumn("Invoice #"),
                 CreateColumn("Invoice Total"),
                 CreateColumn("Invoice Open Balance"),
                 CreateColumn("Discrepancy"),
            };

            return await ColumnSelector.Init(columns, "SaleOrderAndInvoicePaymentDifferenceReportColumns", true);
        }

        /// <summary>
        /// The quick-view panels are destroyed and cleared after the base teardown. Null checks
        /// make the teardown skip a panel that is already gone.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }

            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            ColumnSelector?.Destroy();
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first. The report-specific fields are then written
            // onto the same Filter.
            base.ApplySearchParams();

            Filter.SaleOrderNumber = SaleOrderNumber;
            Filter.InvoiceNumber = InvoiceNumber;
            // Warehouses with no Id are dropped. For example, three selected warehouses with one
            // null Id yield two ids. A null SelectedWarehouses gives null WarehouseIds, while an
            // empty collection gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.Discrepancy = Discrepancy;
            Filter.DiscrepancyFromNumber = DiscrepancyFromNumber;
            Filter.DiscrepancyToNumber = DiscrepancyToNumber;
            Filter.OpenBalanceFromNumber = OpenBalanceFromNumber;
            Filter.OpenBalanceToNumber = OpenBalanceToNumber;
        }

        protected override async Task ClearFilter()
        {
            // Every report field returns to its starting state, including Discrepancy back to
            // true. The list is then reloaded by RefreshData.
            await base.ClearFilter();
            SaleOrderNumber = null;
            InvoiceNumber = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            Discrepancy = true;
            DiscrepancyFromNumber = null;
            DiscrepancyToNumber = null;
            OpenBalanceFromNumber = null;
            OpenBalanceToNumber = null;
            // The field is set directly because SelectAll has no setter, and the notification
            // below tells the view about it.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await RefreshData();
        }

        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Cancelling or closing the dialog leaves ShowDialog without a true result, so nothing is
        /// exported.
        /// </summary>
        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = $"{Dictionary.ExcelFiles}|*.xlsx;",
                Title = $"{Dictionary.Save} {Dictionary.File}"
            };

            bool? dialogShowResult = saveFileDialog.ShowDialog();

            // The pattern test treats both false and null as "not confirmed".
            if (dialogShowResult is true)
            {
                // The export uses whatever Filter currently holds, the chosen columns and the
                // current date range. The stream is disposed when the block ends.
                await using Stream exportStream = await _reportService.GenerateCustomReportExcelStream(ClassName, Filter.GetFilter(), ColumnSelector, ListFilterDateRange.FilterDateRangeType,
                    ListFilterDateRange.FromDate, ListFilterDateRange.ToDate);

                // FileMode.Create overwrites a file that already exists at the chosen path.
                await using FileStream fileStream = new(saveFileDialog.FileName, FileMode.Create);
                await exportStream.CopyToAsync(fileStream);
            }
        }

        /// <summary>
        /// The name the server knows this report by.
        /// </summary>
        private static string ClassName => nameof(SaleOrderAndInvoicePaymentDifferenceReportViewModel);

        /// <summary>
        /// Checks the selection step by step and stops at the first warning. It then sends negative
        /// and positive discrepancies as two separate requests, so the first batch can be saved
        /// even when the second fails.
        /// </summary>
        private async Task Resolve()
        {
            // A null or empty list gives the same warning as having no ticked rows.
            if (Items == null || Items.Count == 0)
            {
                _messageDialog.Show(Dictionary.CheckAtLeastOneOrderToResolveDiscrepancyMessage, MessageType.Warning);
                return;
            }

            // Ticked rows without a SaleOrderId are left out of every later step.
            var selectedItems = Items.Where(x => x.Selected && x.SaleOrderId.HasValue).ToList();

            if (selectedItems.Count == 0)
            {
                _messageDialog.Show(Dictionary.CheckAtLeastOneOrderToResolveDiscrepancyMessage, MessageType.Warning);
                return;
            }

            // A row counts as unpaid when its total minus its open balance is zero. For example, a
            // total of 100 with an open balance of 100 is unpaid, while a total of 100 with 40
            // open is paid. Every selected row lands in exactly one of the two lists.
            var notPaidSOItemIds = selectedItems.Where(item => item.SaleOrderTotal - item.SaleOrderOpenBalance == 0).Select(item => item.SaleOrderId).ToList();
            var paidSOItemIds = selectedItems.Where(item => item.SaleOrderTotal - item.SaleOrderOpenBalance != 0).Select(item => item.SaleOrderId).ToList();

            // This warning appears only when no selected row has any payment.
            if (selectedItems.All(item => notPaidSOItemIds.Contains(item.SaleOrderId)))
            {
                _messageDialog.Show(Dictionary.DiscrepancyCouldBeFixedOnlyForSaleOrdersWithPaymentMessage, MessageType.Warning);
                return;
            }

            // Discrepancy is nullable, and a null value is not equal to 0. A row with a null
            // discrepancy therefore keeps this check from stopping the method.
            if (selectedItems.All(x => x.Discrepancy == 0))
            {
                _messageDialog.Show(Dictionary.DiscrepancyForCheckedOrdersIsZeroMessage, MessageType.Warning);
                return;
            }

            // Only paid rows with a negative discrepancy form the first batch.
            var selectedItemsWithNegativeDiscrepancy = selectedItems.Where(item => item.Discrepancy < 0 && paidSOItemIds.Contains(item.SaleOrderId)).ToList();

            if (selectedItemsWithNegativeDiscrepancy.Any())
            {
                // When every negative row has too little open invoice balance to absorb its
                // discrepancy, the method warns and returns. This also skips the positive batch.
                // For example, a discrepancy of -30 against an invoice open balance of 20 cannot
                // be resolved.
                if (selectedItemsWithNegativeDiscrepancy.All(item => item.InvoiceOpenBalance < Math.Abs(item.Discrepancy.Value)))
                {
                    _messageDialog.Show(Dictionary.NegativeDiscrepancyCannotBeResolvedWriteOffCannotCreateMessage, MessageType.Warning);
                    return;
                }

                // Only rows whose invoice open balance covers the absolute discrepancy are sent.
                // Any others are left out without a message.
                var selection = selectedItemsWithNegativeDiscrepancy.Where(item => item.InvoiceOpenBalance >= Math.Abs(item.Discrepancy.Value)).ToList();

                if (selection.Any())
                {
                    List<ResolveDiscrepancyModel> resolveDiscrepancyModels = [];

                    foreach (var item in selection)
                    {
                        var resolveDiscrepancyModel = new ResolveDiscrepancyModel()
                        {
                            SaleOrderId = item.SaleOrderId,
                            Discrepancy = item.Discrepancy.Value,
                            InvoiceIds = item.InvoiceIds
                        };
                        resolveDiscrepancyModels.Add(resolveDiscrepancyModel);
                    }

                    // A non-empty ErrorMessage stops the method before the positive batch is sent.
                    var result = await _paymentService.ResolveDiscrepancy(resolveDiscrepancyModels);

                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        _messageDialog.Show(result.ErrorMessage, MessageType.Warning);
                        return;
                    }

                    // After this reload, the positive batch below still uses the row objects
                    // captured before it.
                    await RefreshData();
                }
            }

            // Positive discrepancies on paid rows are sent without an open-balance check.
            var selectedItemsWithPositiveDiscrepancy = selectedItems.Where(item => item.Discrepancy > 0 && paidSOItemIds.Contains(item.SaleOrderId)).ToList();

            if (selectedItemsWithPositiveDiscrepancy.Any())
            {
                List<ResolveDiscrepancyModel> resolveDiscrepancyModels = [];

                foreach (var item in selectedItemsWithPositiveDiscrepancy)
                {
                    var resolveDiscrepancyModel = new ResolveDiscrepancyModel()
                    {
                        SaleOrderId = item.SaleOrderId,
                        Discrepancy = item.Discrepancy.Value,
                        InvoiceIds = item.InvoiceIds
                    };
                    resolveDiscrepancyModels.Add(resolveDiscrepancyModel);
                }

                var result = await _paymentService.ResolveDiscrepancy(resolveDiscrepancyModels);

                // If this batch fails, the negative batch sent above stays applied and the list is
                // not reloaded.
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    _messageDialog.Show(result.ErrorMessage, MessageType.Warning);
                    return;
                }

                await RefreshData();
            }
        }

        /// <summary>
        /// The model must be an IIdModel with a non-null Id; otherwise nothing happens. The panel
        /// is initialized on first use and then reused.
        /// </summary>
        private async Task ShowSaleOrderQuickViewPanel(INameModel model)
        {
            if (model is not IIdModel { Id: not null })
            {
                return;
            }

            if (!SaleOrderQuickViewDetailedPanel.IsInitialized)
            {
                await SaleOrderQuickViewDetailedPanel.Initialize();
            }

            // The cast is valid because the pattern test above has already matched.
            SaleOrderQuickViewDetailedPanel.Show(((IIdModel)model).Id.Value);
        }

        /// <summary>
        /// Mirrors the sale-order version for invoices and uses the invoice panel.
        /// </summary>
        private async Task ShowInvoiceQuickViewPanel(INameModel model)
        {
            if (model is not IIdModel { Id: not null })
            {
                return;
            }

            if (!InvoiceQuickViewDetailedPanel.IsInitialized)
            {
                await InvoiceQuickViewDetailedPanel.Initialize();
            }

            InvoiceQuickViewDetailedPanel.Show(((IIdModel)model).Id.Value);
        }
    }
}
