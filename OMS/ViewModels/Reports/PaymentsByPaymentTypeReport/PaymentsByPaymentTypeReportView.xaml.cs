/*
 * A WPF view model for a payments-by-payment-type report. At startup it loads warehouse and
 * customer-type lists, then runs the base initialization. Before each search it copies the user's
 * selections into the shared Filter, which RefreshCounters also uses to fetch the Total.
 * OpenDetailReport sends the selected row's payment type and the current selections through
 * ViewParams to the customer detail view. Both Excel exports ask for a path, build the workbook
 * through the report service under a busy indicator, write it to disk and then offer to open it,
 * while customer search fills Customers page by page.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Reports.PaymentsByPaymentTypeReport;

namespace OMS.ViewModels.Reports.PaymentsByPaymentTypeReport
{
    /// <summary>
    /// Also acts as an ICustomerReportViewModel, which lets the preset command in the
    /// SelectedCustomer setter receive this instance.
    /// </summary>
    public class PaymentsByPaymentTypeReportViewModel : BaseSalesRepReportViewModel<Models.Shared.Reports.Payment.PaymentsByPaymentTypeListItemDto, PaymentsByPaymentTypeReportFilter, PaymentsByPaymentTypeReportItemViewModel>, ICustomerReportViewModel
    {
        private readonly OMS.Reports.Client.Services.ReportDataSourceService _reportService;
        private readonly Remote.Services.Dictionaries.WarehouseService _warehouseService;
        private readonly Utils.Helpers.DialogHelper _dialogHelper;
        private readonly Navigation.NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly Remote.Services.Customer.CustomerService _customerService;
        private readonly Remote.Services.Dictionaries.CustomerTypeService _customerTypeService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly Commands.PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> _warehouses;
        private ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> _selectedWarehouses;
        private ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> _customers;
        private Models.Shared.Customer.CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        /// <summary>
        /// Holds the figure loaded by RefreshCounters, exposed through Total.
        /// </summary>
        private decimal _total;
        /// <summary>
        /// Written only by SelectionChanged, because the SelectAll property has no setter.
        /// </summary>
        private bool _selectAll;

        public PaymentsByPaymentTypeReportViewModel(
            MireDex.Client.Utils.ViewParams viewParams,
            OMS.Reports.Client.Services.ReportDataSourceService service,
            Core.Navigation.NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            Remote.Services.Dictionaries.SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            Remote.Services.ECommerce.ECommerceChannelService eCommerceChannelService,
            Remote.Services.Dictionaries.WarehouseService warehouseService,
            Utils.Helpers.DialogHelper dialogHelper,
            Navigation.NavigationExplorer navigationExplorer,
            Remote.Services.Customer.CustomerService customerService,
            Remote.Services.Dictionaries.CustomerTypeService customerTypeService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            MessageDialog messageDialog,
            Commands.PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            Remote.Services.Dictionaries.DynamicDictionaryService dynamicDictionaryService,
            Remote.Services.User.UserService userService)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            _customerTypeService = customerTypeService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            _messageDialog = messageDialog;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        }

        /// <summary>
        /// The handler returns whether the requested page held any customers.
        /// </summary>
        public MireDex.Client.Commands.AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public MireDex.Client.Commands.DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public MireDex.Client.Commands.SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Enabled only while CanSearch returns true, that is, while the date range view model
        /// reports a searchable range.
        /// </summary>
        public MireDex.Client.Commands.SimpleAsyncDelegateCommand ExportGroupedExcelCommand => GetAsyncCommand(() => ExportGroupedExcelCommand, ExportGroupedExcel, CanSearch);

        public ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        // Customer
        public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public Models.Shared.Customer.CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
                // The preset command starts here without being awaited, and Forget discards its
                // task, so the setter returns before the command completes.
                _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget();
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification; the same list reference goes
        /// into both the search filter and the detail filter.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set
            {
                _customerTypes = value;
                RaisePropertyChanged(() => CustomerTypes);
            }
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set
            {
                _selectedCustomerTypes = value;
                RaisePropertyChanged(() => SelectedCustomerTypes);
            }
        }

        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// True only when every item is selected; this includes an empty Items list, because All
        /// returns true for no elements.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
        }

        /// <summary>
        /// Returning false tells the base class not to load data automatically on initialization.
        /// </summary>
        public override bool AutoLoadOnInit
        {
            get { return false; }
        }

        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Lets bound commands re-check whether they can run now that the selection has
            // changed.
            RaiseCanExecuteChanged();
        }

        public override object GetHashId(MireDex.Client.Utils.ViewParams viewParams)
        {
            // A new Guid on every call, so no two calls ever produce equal hash ids.
            return Guid.NewGuid();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The sales reps, warehouses and customer types are all populated before
            // base.InitializeInternal runs, at the end.
            await InitializeSalesRepsInternal();

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto>(warehouses);

            var customerTypes = (await _customerTypeService.Search(new Models.Shared.Filter.Dictionary.CustomerTypeFilter())).ToList();
            // A synthetic entry is added after the fetched types. Because its Id has a value,
            // choosing it sends -1 in Filter.CustomerTypeIds and in the detail filter.
            customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<Models.Shared.Dictionaries.Customer.CustomerTypeDto>(customerTypes);

            return await base.InitializeInternal();
        }

        protected override IEnumerable<PaymentsByPaymentTypeReportItemViewModel> MapSearchResultToItems(IEnumerable<Models.Shared.Reports.Payment.PaymentsByPaymentTypeListItemDto> items)
        {
            // Select is lazy, so every enumeration of the result resolves and maps a new set of
            // item view models.
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByPaymentTypeReportItemViewModel>();
                // Each item keeps a reference back to this view model.
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // A null selection gives a null id list rather than an empty one, and entries without
            // an Id are dropped. For example, warehouse Ids 3, null and 7 give [3, 7].
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Passed by reference, so later changes to the CustomerIds list also show up in
            // Filter.CustomerIds.
            Filter.CustomerIds = CustomerIds;
        }

        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            // The backing fields are replaced directly. RaisePropertiesChanged then tells the
            // bindings about all of them at once before the data is refreshed.
            _selectedWarehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto>();
            _selectedCustomer = null;
            _selectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();

            // Reset to an empty list, not null, unlike the null lists that ApplySearchParams
            // produces for a null selection.
            CustomerIds = new List<long>();
            RaisePropertiesChanged();
            // Reloads the report with the cleared selections.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Uses whatever state Filter holds at the time of the call.
            Total = await _reportService.LoadPaymentsByPaymentTypeReportTotals(Filter);
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var list = new List<ColumnSelectorItemViewModel>();
            // Each column entry is resolved from the container and mapped from its header text and
            // the flag true.
            ColumnSelectorItemViewModel item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Payment Type", true);
            list.Add(item);
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Amount", true);
            list.Add(item);

            // The column set is registered under the fixed key
            // "PaymentsByPaymentTypeReportColumns".
            return await ColumnSelector.Init(list, "PaymentsByPaymentTypeReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The null check avoids an exception when no column selector is set.
            ColumnSelector?.Destroy();
        }

        private bool CanSearch()
        {
            // False when there is no date range view model at all.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel Workbook (*.xlsx)|*.xlsx",
                FileName = $"Payments by Payment Type Report {GetDateForExcelTitle()}.xlsx"
            };

            var dialogShow = saveFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so both false and null are treated as a cancel.
            if (dialogShow != true) return;

            // The workbook is built before the file is created, so a failed build leaves no file.
            // FileMode.Create overwrites any existing file, and both streams are disposed before
            // the user is asked anything.
            using (var stream = await _dialogHelper.BusyIndicateOperation(async () => await _reportService.BuildPaymentsByPaymentTypeExcelReport(Filter)))
            await using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }

            // Only the prompt and the launch are guarded; exceptions from building or writing the
            // file leave this method.
            try
            {
                // Answering No keeps the file saved but not opened; any other answer goes on to
                // open it.
                if (_messageDialog.Show(Resources.Dictionary.PermissionDeniedException_OpenReport, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                var proc = new System.Diagnostics.Process { EnableRaisingEvents = true };
                proc.StartInfo.FileName = saveFileDialog.FileName;
                // Shell execute hands the .xlsx path to the operating system, which opens it with
                // the program associated with that file type.
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
            }
            catch (Exception e)
            {
                _messageDialog.Show(Resources.Dictionary.FailedToOpenReport, MessageType.Error);
                // The error is logged after the user has seen the failure message.
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// A single static NLog logger, shared by both export methods.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Same steps as ExportExcel, but it calls the grouped report builder and uses the
        /// "Grouped" file name prefix.
        /// </summary>
        private async Task ExportGroupedExcel()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel Workbook (*.xlsx)|*.xlsx",
                FileName = $"Grouped Payments by Payment Type Report {GetDateForExcelTitle()}.xlsx"
            };

            var dialogShow = saveFileDialog.ShowDialog();
            if (dialogShow != true) return;

            // As in ExportExcel, the file is written only after the grouped workbook has been
            // built.
            using (var stream = await _dialogHelper.BusyIndicateOperation(async () => await _reportService.BuildPaymentsGroupedByPaymentTypeExcelReport(Filter)))
            await using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }

            // Only the prompt and the launch of the saved file are inside this try block.
            try
            {
                if (_messageDialog.Show(Resources.Dictionary.PermissionDeniedException_OpenReport, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                var proc = new System.Diagnostics.Process { EnableRaisingEvents = true };
                proc.StartInfo.FileName = saveFileDialog.FileName;
                proc.StartInfo.UseShellExecute = true;
                proc.Start();
            }
            catch (Exception e)
            {
                _messageDialog.Show(Resources.Dictionary.FailedToOpenReport, MessageType.Error);
                Logger.LogError(e);
            }
        }

        private string GetDateForExcelTitle()
        {
            // The checks run in order and later ones override earlier ones. With both dates the
            // text is "start_end" in yyyy-MM-dd; with only an end date it is "before_end"; with
            // only a start date it is "after_start"; with neither, or with no date range view
            // model, it is today's date.
            string excelTitle = $"{ListFilterDateRange?.DateRange?.StartDate:yyyy-MM-dd}_{ListFilterDateRange?.DateRange?.EndDate:yyyy-MM-dd}";
            if (ListFilterDateRange?.DateRange?.StartDate == null)
            {
                excelTitle = $"before_{ListFilterDateRange?.DateRange?.EndDate:yyyy-MM-dd}";
            }

            if (ListFilterDateRange?.DateRange?.EndDate == null)
            {
                excelTitle = $"after_{ListFilterDateRange?.DateRange?.StartDate:yyyy-MM-dd}";
            }

            if (ListFilterDateRange?.DateRange?.StartDate == null && ListFilterDateRange?.DateRange?.EndDate == null)
            {
                excelTitle = $"{DateTime.Now:yyyy-MM-dd}";
            }

            return excelTitle;
        }

        private void OpenDetailReport()
        {
            // Does nothing when no row is selected.
            if (SelectedModel == null) return;

            // When CanSearch fails, the user sees the m_selectDate message and nothing opens.
            if (!CanSearch())
            {
                _messageDialog.Show(Resources.Dictionary.m_selectDate);
                return;
            }

            // The detail filter is built from the current selections rather than from Filter, so
            // it reflects selections made since the last search. Only the payment type comes from
            // the selected row.
            ViewParams["InputFilterParams"] = new PaymentByCustomerDetailFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CustomerIds = CustomerIds,
                ExtendedPaymentType = SelectedModel.Model.PaymentType
            };

            // The customer goes into ViewParams only when one is selected and its Id has a value.
            if (SelectedCustomer?.Id.HasValue == true)
            {
                ViewParams["InputModel"] = SelectedCustomer;
            }

            // Navigation comes last, so the ViewParams entries are in place before the detail view
            // opens.
            _navigationExplorer.ShowPaymentsByCustomerDetail();
        }

        private async Task<bool> SearchCustomersByName(Domain.Models.Filter.SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter, true, null, null, false, false, false, true, null);
            // A Skip of 0 means a first page, which replaces the list; any later page is appended
            // to the existing Customers.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>(result);
            }
            else
            {
                Customers.AddRange(result);
            }

            // An empty page returns false, which reports that there are no more results.
            return result.Any();
        }
    }
}
