/*
 * Runs a summary screen of payments grouped by sales rep on top of a shared sales-rep report base
 * class. Initialization loads sales reps and a warehouse list chosen by a company setting, then
 * hands over to the base. Before each search, the selected customer, reps, warehouses and channels
 * are copied into Filter. That same Filter feeds the totals request and the Excel export, and its
 * selections are also carried into the detail-report drill-down. Result rows are wrapped in item
 * view models that point back to this screen.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.PaymentsByRepSummaryReport;

public class PaymentsByRepSummaryReportViewModel :
    BaseSalesRepReportViewModel<CustomerSalesRepSummaryPaymentsListItemDto, CustomerSalesRepPaymentsSummaryFilter, PaymentsByRepSummaryReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Customer lookup results. A first page replaces this collection and later pages append to it;
    /// see SearchCustomersByName.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private decimal _total;
    /// <summary>
    /// Recomputed only in SelectionChanged and reset in ClearFilter; SelectAll exposes it
    /// read-only.
    /// </summary>
    private bool _selectAll;


    public PaymentsByRepSummaryReportViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SalesRepresentativeService salesRepService,
        SecurityManager securityManager,
        ColumnSelectorViewModel columnSelector,
        CustomerService customerService,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        NavigationExplorer navigationExplorer,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        DynamicDictionaryService dynamicDictionaryService,
        UserService userService,
        CompanySettingsProvider companySettingsProvider) :
        base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        // The same service is also handed to the base; this class uses its own reference for the
        // totals and export calls.
        _reportService = service;
        _customerService = customerService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _companySettingsProvider = companySettingsProvider;
        // ColumnSelector is inherited and later used by InitColumnPicker and DestroyInternal.
        ColumnSelector = columnSelector;
    }

    /// <summary>
    /// Bound to the customer lookup; the filter's Skip value decides whether results replace or
    /// extend Customers.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand OpenDetailReportCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenDetailReportCommand, OpenDetailReport);

    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);
       
    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        private set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer);
        }
    }
        
    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        private set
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

    public decimal Total
    {
        get => _total;
        private set
        {
            _total = value;
            RaisePropertyChanged(() => Total);
        }
    }

    public bool SelectAll => _selectAll;

    /// <summary>
    /// Call this after any row's selection changes. SelectAll becomes true only when every row is
    /// selected, and it is also true for an empty Items list, because All returns true on an empty
    /// sequence.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        // Asks bound commands to re-evaluate whether they can run, now that the selection has
        // changed.
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Sales reps load first, and base initialization runs last, after Warehouses has been
        // filled.
        await InitializeSalesRepsInternal();

        var settings = await _companySettingsProvider.Get();
        // With the setting on, the allocation type is left null; otherwise only Merchandise
        // warehouses are requested.
        WarehouseAllocationType? allocationType = settings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.Merchandise;
        var warehouses = await _warehouseService.GetAllByAllocationType(allocationType);

        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        return await base.InitializeInternal();
    }

        
    /// <summary>
    /// Select is lazy, so a new item is resolved from the container each time the sequence is
    /// enumerated. Enumerating it twice yields different item instances.
    /// </summary>
    protected override IEnumerable<PaymentsByRepSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepSummaryPaymentsListItemDto> items) =>
        items.Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByRepSummaryReportItemViewModel>();
            // Each row links back to this screen before its data is attached.
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });

    protected override void ApplySearchParams()
    {
        // Base parameters are applied first, then this report's own selections are written into
        // Filter.
        base.ApplySearchParams();

        Filter.SetCustomer(SelectedCustomer?.Id);
        // Entries without an Id are dropped. A null selection leaves the list null rather than
        // empty.
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
    }

    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        // Warehouses are reset to an empty collection, not null, so the next ApplySearchParams
        // sends an empty id list.
        SelectedCustomer = null;
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // Data is reloaded only after all selections and SelectAll have been reset.
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // If the totals request returns null, Total keeps its previous value.
        var totals = await _reportService.LoadPaymentsByCustomerSalesRepSummaryReportTotals(Filter);
        if (totals == null)
        {
            return;
        }

        Total = totals.TotalAmount;
    }

    /// <summary>
    /// Registers three columns, Rep, Customer and Amount, each mapped with true. The key string
    /// passed to Init names this column set.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();

        var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Rep", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Customer", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Amount", true);
        columns.Add(column);

        return await ColumnSelector.Init(columns, "PaymentsByRepSummaryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        // Null-conditional, so destroying still completes if no column selector is set.
        ColumnSelector?.Destroy();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, true);
        // Skip 0 marks a new search and replaces the list; any other Skip appends a further page.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        // Reports whether this page had any results; for example, an empty page returns false.
        return result.Any();
    }

    private bool CanSearch() => ListFilterDateRange?.CanSearch() ?? false;

    private async Task ExportExcel()
    {
        var dialog = new SaveFileDialog
        {
            FileName = "AR_ByRep",
            DefaultExt = ".xlsx",
            Filter = "Excel Document (.xlsx)|*.xlsx"
        };

        // ShowDialog returns a nullable bool, so both cancel (false) and no result (null) exit
        // before any request is made.
        var resultDialog = dialog.ShowDialog();
        if (resultDialog != true)
        {
            return;
        }

        try
        {
            // Set only after a path is chosen. The finally block clears it even when the request
            // or the file write throws or returns early.
            IsDataLoading = true;

            var resultStream = await _reportService.BuildPaymentsByRepSummaryExcelReport(Filter);
            // A null stream ends the export without creating a file, because the FileStream is
            // opened only after this check.
            if (resultStream == null)
            {
                return;
            }

            // FileMode.Create overwrites any existing file at the chosen path.
            await using var filestream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write);
            await resultStream.CopyToAsync(filestream);

            await filestream.FlushAsync();
            filestream.Close();
        }
        finally
        {
            IsDataLoading = false;
        }
    }

    private async Task OpenDetailReport()
    {
        // The drill-down needs a selected summary row; with none, nothing happens.
        if (SelectedModel == null)
        {
            return;
        }
        
        // The detail screen's filter is passed through ViewParams. It carries the current date
        // range, the row's single rep and customer, and this screen's warehouse and channel
        // selections.
        ViewParams["InputFilterParams"] = new CustomerSalesRepPaymentsDetailFilter
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            SalesRepIds = new List<long> { SelectedModel.Model.SalesRepId!.Value },
            CustomerId = SelectedModel?.Model.CustomerId,
            WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            ExcludeChannels = ExcludeChannels,
            ChannelCustomerIds = SelectedChannels.ExtractCustomerIds()
        };

        var rep = await SalesRepService.Get(SelectedModel.Model.SalesRepId!.Value);

        // If the rep lookup returns null, a placeholder with Id -1 and the name "NO Rep" is passed
        // instead.
        ViewParams["InputModel"] = rep ?? new SalesRepresentativeDto
        {
            Id = -1,
            Name = "NO Rep"

        };

        // Both ViewParams entries are written before navigating to the detail screen.
        _navigationExplorer.ShowPaymentsByRepDetail();
    }

}
