/*
 * Drives a payments-by-customer summary report screen. It gathers filter choices (date range,
 * customer, warehouses, sales reps, customer types and e-commerce channels), copies them into the
 * summary filter, and maps the returned rows into item view models. A filter passed in ViewParams
 * under "InputFilterParams" is read in InitViewParamsInternal, which only stores its ids.
 * InitializeInternal then loads the lookup lists and uses those stored ids to preselect entries
 * before handing over to base initialization. The toolbar actions reuse the current filter:
 * RefreshCounters loads the total amount, ExportExcel saves a server-built workbook, and
 * OpenDetailReport passes a detail filter for the selected row to the detail screen.
 */
using Microsoft.VisualStudio.Threading;
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.Commands;
using System.IO;

namespace OMS.ViewModels.Reports.PaymentsByCustomerSummaryReport;

/// <summary>
/// Passes itself as ICustomerReportViewModel to PresetSubCustomersOnReportsCommand, both when a
/// customer is selected and during initialization.
/// </summary>
public class PaymentsByCustomerSummaryReportViewModel
    : BaseSalesRepReportViewModel<CustomerSalesRepSummaryPaymentsListItemDto, CustomerSalesRepPaymentsSummaryFilter,
        PaymentsByCustomerSummaryReportItemViewModel>, ICustomerReportViewModel
{
    #region Services

    private readonly ReportDataSourceService _reportService;
    private readonly CustomerService _customerService;
    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ECommerceChannelService _eCommerceChannelService;
    private readonly CustomerTypeService _customerTypeService;

    #endregion

    #region Members

    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;

    /// <summary>
    /// InitViewParamsInternal and ClearFilter write this backing field directly, bypassing the
    /// ExcludeChannels setter; ClearFilter raises the notification by hand.
    /// </summary>
    private bool _excludeChannels;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private decimal _total;
    /// <summary>
    /// The _init* fields hold ids from the incoming filter until InitializeInternal turns them into
    /// selected items once the lookup lists exist.
    /// </summary>
    private IList<long> _initWarehouseIds;
    private long? _initCustomerId;
    private ObservableCollection<ECommerceChannelListItemDto> _channels = [];
    private ObservableCollection<ECommerceChannelListItemDto> _selectedChannels = [];

    private IList<long> _initChannelIds;
    private IList<long> _initSalesRepIds;
    private IList<long> _initCustomerTypeIds;

    private bool _selectAll;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

    #endregion

    #region Constructor

    public PaymentsByCustomerSummaryReportViewModel(ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        CustomerService customerService,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        NavigationExplorer navigationExplorer,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        SalesRepresentativeService salesRepService,
        SecurityManager securityManager,
        CustomerTypeService customerTypeService,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DynamicDictionaryService dynamicDictionaryService,
        Remote.Services.User.UserService userService)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
            eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService,
            navigationExplorer)
    {
        _reportService = service;
        _customerService = customerService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _customerTypeService = customerTypeService;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        ColumnSelector = columnSelector;
        _eCommerceChannelService = eCommerceChannelService;
    }

    #endregion

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand,
            SearchCustomersByName);

    public SimpleAsyncDelegateCommand OpenDetailReportCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenDetailReportCommand, OpenDetailReport);
    
    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);

    #endregion

    #region Properties

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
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
            // The preset command is started without being awaited, so it may still be running
            // after the setter returns. Setting null, as ClearFilter does, also triggers it.
            _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget();
        }
    }

    /// <summary>
    /// ApplySearchParams sends this list as the customer filter, not SelectedCustomer.
    /// </summary>
    public IList<long> CustomerIds { get; set; }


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

    public decimal Total
    {
        get => _total;
        set
        {
            _total = value;
            RaisePropertyChanged(() => Total);
        }
    }

    public ObservableCollection<ECommerceChannelListItemDto> Channels
    {
        get => _channels;
        set
        {
            _channels = value;
            RaisePropertyChanged(() => Channels);
        }
    }

    public ObservableCollection<ECommerceChannelListItemDto> SelectedChannels
    {
        get => _selectedChannels;
        set
        {
            _selectedChannels = value;
            RaisePropertyChanged(() => SelectedChannels);
        }
    }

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

    public bool ExcludeChannels { get => _excludeChannels; set { _excludeChannels = value; RaisePropertyChanged(() => ExcludeChannels); } }

    /// <summary>
    /// The value is read-only for bindings; SelectionChanged recomputes it and ClearFilter resets
    /// it to false.
    /// </summary>
    public bool SelectAll => _selectAll;

    #endregion

    #region Method

    public void SelectionChanged()
    {
        // All returns true on an empty sequence, so with no items loaded SelectAll becomes true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    public override object GetHashId(ViewParams viewParams)
    {
        // A fresh Guid on every call means two openings with identical ViewParams never share a
        // hash id.
        return Guid.NewGuid();
    }

    #endregion

    #region Private Methods

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();
        // Without an input filter, every _init* field keeps its default and InitializeInternal
        // preselects nothing.
        if (!ViewParams.HasValue<CustomerSalesRepPaymentsSummaryFilter>("InputFilterParams")) return;
        var inputFilter = ViewParams.Get<CustomerSalesRepPaymentsSummaryFilter>("InputFilterParams");

        InitDateRange = new Shared.Common.DateRange.DateRange
        {
            StartDate = inputFilter.DateFrom,
            EndDate = inputFilter.DateTo
        };

        _initWarehouseIds = inputFilter.WarehouseIds;
        // Only the first customer id is kept; a null CustomerIds list yields null, which skips
        // customer preselection.
        _initCustomerId = inputFilter.CustomerIds?.FirstOrDefault();
        _initSalesRepIds = inputFilter.SalesRepIds;
        _initCustomerTypeIds = inputFilter.CustomerTypeIds;
        _excludeChannels = inputFilter.ExcludeChannels;
        // An empty channel list is treated like null, leaving _initChannelIds unset.
        if (inputFilter.ChannelIds is not null && inputFilter.ChannelIds.Any())
        {
            _initChannelIds = inputFilter.ChannelIds;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {

        // Sales reps are loaded first because the sales rep preselection further down searches
        // SalesReps.
        await InitializeSalesRepsInternal();

        var warehouses = await _warehouseService.GetAll();
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        // Skip 0 with Take int.MaxValue fetches every channel as a single page.
        var channelsResult = await _eCommerceChannelService.Search(new SearchFilterModel
        {
            Skip = 0,
            Take = int.MaxValue
        });
        Channels = new ObservableCollection<ECommerceChannelListItemDto>(channelsResult.ToList());
        if (_initChannelIds?.Count > 0)
        {
            // Example: with _initChannelIds [3, 7] and channels with Ids 3, 5 and null, only the
            // channel with Id 3 is selected.
            var selected = Channels.Where(s => s.Id.HasValue)
                .Where(s => _initChannelIds.Contains(s.Id.Value));
            // Channels without an Id can never be preselected.
            SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selected);
        }
        
        var customerTypesINitial = await _customerTypeService.GetAll(false);
        var customerTypes = customerTypesINitial.ToList();
            // A pseudo-entry with Id -1 is appended after the server list. When the user picks it,
            // ApplySearchParams sends -1 among CustomerTypeIds.
            customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });

        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

        // The `is {Count: > 0}` pattern skips both a null list and an empty one, so
        // SelectedWarehouses keeps its current value in either case.
        if (_initWarehouseIds is {Count: > 0})
        {
            var warehouseSelecteds = Warehouses.WhereInBy(_initWarehouseIds, (warehouse, id) => warehouse.Id == id)
                .ToList();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouseSelecteds);
        }

        if (_initSalesRepIds is { Count: > 0 })
        {
            var salesRepSelecteds = SalesReps.WhereInBy(_initSalesRepIds, (salesRep, id) => salesRep.Id == id)
                .ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepSelecteds);
        }

        if (_initCustomerId.HasValue)
        {
            // The backing field is written directly so the setter's fire-and-forget preset does
            // not run. The command is instead awaited on the next line, so it finishes before base
            // initialization.
            _selectedCustomer = await _customerService.LoadById(_initCustomerId.Value);
            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
        }

        if (_initCustomerTypeIds is { Count: > 0 })
        {
            // Matching uses the local list that includes the -1 entry, so an incoming -1 reselects
            // "NO Customer Type".
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(
                customerTypes.Where(x => x.Id != null && _initCustomerTypeIds.Contains((long)x.Id)));
        }

        // Base initialization runs last, after every preselection above has been applied.
        return await base.InitializeInternal();
    }

    protected override IEnumerable<PaymentsByCustomerSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerSalesRepSummaryPaymentsListItemDto> items)
    {
        return items.Select(x =>
        {
            // Select is lazy, so each item view model is resolved from the container only when the
            // sequence is enumerated. Each one gets this view model as its parent.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByCustomerSummaryReportItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            return viewModel;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.CustomerIds = CustomerIds;
        // Entries without an Id are dropped. A null selection collection produces a null id list
        // rather than an empty one.
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList();
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList();
        Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList();
        Filter.IsCustomerFlow = true;
        // SelectedChannels is dereferenced without a null check; the field initializer and
        // ClearFilter both keep an instance in place.
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
    }

    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        // Going through the property raises change notification and starts the preset command
        // again with no customer.
        SelectedCustomer = null;
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        SelectedChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>();
        _excludeChannels = false;
        RaisePropertyChanged(() => ExcludeChannels);
        // Target-typed new creates an empty ObservableRangeCollection<CustomerTypeDto>.
        SelectedCustomerTypes = new();
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        // The report is reloaded right away so the grid reflects the cleared filter.
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // The totals query uses the same Filter object that ApplySearchParams fills for the
        // search.
        var total = await _reportService.LoadPaymentsByCustomerSalesRepSummaryReportTotals(Filter);

        // A null totals result leaves the previous Total on screen.
        if (total == null)
            return;

        Total = total.TotalAmount;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();
        var customer = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        customer.Map("Customer", true);
        items.Add(customer);

        var price = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        price.Map("Total Payments", true);
        items.Add(price);

        // The two column entries go to ColumnSelector.Init together with a storage key, and Init's
        // result is returned unchanged.
        var result = await ColumnSelector.Init(items, "SalesByCustomerSummaryReportColumns");
        return result;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // ColumnSelector is null-checked because it is a settable property and may not hold an
        // instance.
        ColumnSelector?.Destroy();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // The command's Skip value drives paging of the customer list.
        var customers = await _customerService.SearchCustomersByName(filter);

        // Skip 0 starts a new result list; later pages are appended. Example: Skip 0 replaces
        // Customers, while Skip 20 adds the next page to the existing collection.
        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        else
            Customers.AddRange(customers);

        // Returns false when a page comes back empty.
        return customers.Any();
    }

    private bool CanSearch()
    {
        // Returns false when no date range view model is present.
        return ListFilterDateRange?.CanSearch() ?? false;
    }


    private async Task ExportExcel()
    {
        var fileName = "Payments by Customer Summary Report.xlsx";
        var dlg = new Microsoft.Win32.SaveFileDialog
        {
            FileName = fileName,
            DefaultExt = ".xlsx", // Default file extension
            Filter = "Excel sheet (.xlsx)|*.xlsx" // Filter files by extension
        };

        var resultDialog = dlg.ShowDialog();

        // A null result (dialog closed) and a false result (cancelled) both return before any
        // report is requested from the server.
        if (!resultDialog.HasValue) return;
        if (!resultDialog.Value) return;

        // The workbook is built from the current Filter only after a target file is chosen. Both
        // streams are disposed asynchronously in reverse order of creation.
        await using var stream = await _reportService.BuildPaymentsByCustomerSummaryExcelReport(Filter);
        // FileMode.Create overwrites an existing file of the same name.
        await using var fs = new FileStream(dlg.FileName, FileMode.Create);
        await stream.CopyToAsync(fs);

        _dialogHelper.ShowInformation("Report has been exported successfully");
    }

    private async Task OpenDetailReport()
    {
        // Nothing happens unless a report row is selected.
        if (SelectedModel == null) return;

        // The detail filter takes its dates from the current date range and reuses the same id
        // extraction as ApplySearchParams.
        var filter = new PaymentByCustomerDetailFilter
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            WarehouseIds = SelectedWarehouses?.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList(),
            SalesRepIds = SelectedSalesReps?.Where(x => x.Id is not null).Select(x => x.Id!.Value).ToList(),
            ChannelCustomerIds = SelectedChannels.ExtractCustomerIds(),
            ExcludeChannels = ExcludeChannels
        };

        // The selected row's customer id is passed through and may be null.
        filter.SetCustomer(SelectedModel?.Model?.CustomerId);

        // The filter is stored under the same key that InitViewParamsInternal reads, before
        // navigation starts.
        ViewParams["InputFilterParams"] = filter;

        // The full customer is loaded and stored under "InputModel" only when the row carries a
        // customer id.
        if (SelectedModel.Model.CustomerId != null)
        {
            var customer = await _customerService.LoadById(SelectedModel.Model.CustomerId.Value);
            ViewParams["InputModel"] = customer;
        }

        // Navigation happens after ViewParams has been filled.
        _navigationExplorer.ShowPaymentsByCustomerDetail();
    }

    #endregion
}
