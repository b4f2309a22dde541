/*
 * Backs a daily payment summary report screen, with filters for sales reps, warehouses, one
 * customer and customer types. InitViewParamsInternal reads an optional preset filter from the
 * view parameters into fields. InitializeInternal applies those presets once the customer types,
 * warehouses and sales reps are loaded, and only then calls the base initialization.
 * ApplySearchParams copies the current selections into the shared Filter, which RefreshCounters
 * and ExportExcel also use. A selected row can open the per-customer payment summary, passing a
 * filter built from the same selections through ViewParams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Navigation;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using MireDex.Client.Utils;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Extensions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Models.Shared.Warehouse;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Reports.DailyPaymentSummaryReport;

/// <summary>
/// Each result row becomes a DailyPaymentSummaryReportItemViewModel that points back to this view
/// model, so rows can call SelectionChanged.
/// </summary>
public class DailyPaymentSummaryReportViewModel : BaseSalesRepReportViewModel<PaymentDailySummaryListItemDto, PaymentDailySummaryFilter, DailyPaymentSummaryReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CustomerService _customerService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private decimal _total;
    /// <summary>
    /// Preset values taken from the "InputFilterParams" view parameter. They stay null when no
    /// preset was passed, and they are applied only in InitializeInternal, after the lists they
    /// refer to have been loaded.
    /// </summary>
    private long? _initSalesRepId;
    private IList<long> _initWarehouseIds;
    private IList<long> _initCustomerIds;
    private IList<long> _initCustomerTypeIds;
    /// <summary>
    /// True only when every item is Selected. It is recomputed by SelectionChanged and reset by
    /// ClearFilter.
    /// </summary>
    private bool _selectAll;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;


    /// <summary>
    /// Pages customer lookups. A filter with Skip 0 starts a new list, and any other Skip appends
    /// to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(nameof(SelectedWarehouses)); } }

    public ObservableRangeCollection<CustomerShortDto> Customers => _customers;

    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes => _customerTypes;

    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(nameof(SelectedCustomerTypes)); } }
    
    public decimal Total => _total;
    
    public bool SelectAll => _selectAll;

    public void SelectionChanged()
    {
        // Enumerable.All returns true on an empty sequence, so an empty result list reports
        // SelectAll as true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    public DailyPaymentSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        NavigationManager navigationManager, Messenger messenger,
        SalesRepresentativeService salesRepService, SecurityManager securityManager,
        WarehouseService warehouseService, DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector,
        NavigationExplorer navigationExplorer,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        CustomerService customerService, CustomerTypeService customerTypeService,
        ECommerceChannelService eCommerceChannelService, ICheckAdminVerificationManager checkAdminVerificationManager,
        DynamicDictionaryService dynamicDictionaryService, UserService userService)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService,
            dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        ColumnSelector = columnSelector;
        _customerService = customerService;
        _customerTypeService = customerTypeService;
    }

    /// <summary>
    /// Returns a new Guid on every call, so the id never repeats whatever the view parameters are.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<PaymentDailySummaryFilter>("InputFilterParams"))
        {
            var filterParams = ViewParams.Get<PaymentDailySummaryFilter>("InputFilterParams");
            InitDateRange = new Shared.Common.DateRange.DateRange
            {
                StartDate = filterParams.DateFrom,
                EndDate = filterParams.DateTo
            };

            // Only the first sales rep id is kept. The cast to long? makes an empty list yield
            // null instead of 0; for example, [7, 9] gives 7.
            _initSalesRepId = filterParams.SalesRepIds.Select(x => (long?)x).FirstOrDefault();
            _initWarehouseIds = filterParams.WarehouseIds;
            _initCustomerIds = filterParams.CustomerIds;
            _initCustomerTypeIds = filterParams.CustomerTypeIds;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await InitializeSalesRepsInternal();

        //Customer type setup
        var customerTypeFilter = new CustomerTypeFilter();
        // The loaded types are extended with a synthetic entry whose Id is -1. Because it has an
        // Id, selecting it sends -1 in CustomerTypeIds through ApplySearchParams.
        var customerTypes = (await _customerTypeService.Search(customerTypeFilter)).ToList();
        customerTypes.Add(new CustomerTypeDto
        {
            Id = -1,
            Name = "NO Customer Type"
        });
        _customerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
        RaisePropertyChanged(nameof(CustomerTypes));

        // Using ?.Any() == true covers both a null list and an empty one, leaving
        // SelectedCustomerTypes untouched in either case.
        if (_initCustomerTypeIds?.Any() == true)
        {
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(
                customerTypes.Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value)));
        }

        if (_initCustomerIds?.Count > 0)
        {
            // Only the first preset customer is loaded, since the screen holds a single
            // SelectedCustomer.
            SelectedCustomer = await _customerService.LoadById(_initCustomerIds[0]);
        }

        // The preset rep is only applied when the user may change reps. If the id is not in
        // SalesReps, the selection is left empty.
        if (_initSalesRepId != null && CanChangeSalesRep)
        {
            var rep = SalesReps.FirstOrDefault(x => x.Id == _initSalesRepId);
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();
            if (rep != null)
                SelectedSalesReps.Add(rep);
        }

        var warehouses = await _warehouseService.GetAll(true);
        _warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        RaisePropertyChanged(nameof(Warehouses));

        if (_initWarehouseIds?.Count > 0)
        {
            // Preset warehouses are matched by Id against the freshly loaded list, so the
            // selection holds the same instances as Warehouses.
            var initWarehouses = Warehouses
                .WhereInBy(_initWarehouseIds,
                    (warehouse, id) => warehouse.Id == id).ToList();
            _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>(initWarehouses);
            RaisePropertyChanged(nameof(SelectedWarehouses));
        }

        // Base initialization runs last, so all preset selections are already in place when it
        // continues.
        return await base.InitializeInternal();
    }

    protected override IEnumerable<DailyPaymentSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<PaymentDailySummaryListItemDto> items)
    {
        // Select is deferred, so every enumeration of the result resolves fresh item view models.
        return items.Select(x =>
        {
            var itemModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyPaymentSummaryReportItemViewModel>();
            itemModel.ParentViewModel = this;
            itemModel.Model = x;
            return itemModel;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // The null-conditional leaves the id list null when nothing is selected. Entries without
        // an Id are skipped.
        Filter.SalesRepIds = SelectedSalesReps?
            .Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        Filter.WarehouseIds = SelectedWarehouses?
            .Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        Filter.CustomerTypeIds = SelectedCustomerTypes?
            .Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        Filter.ExcludeChannels = ExcludeChannels;
        // Channels go into the filter as customer ids extracted from the selected channels, not as
        // channel ids.
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();

        Filter.SetCustomer(SelectedCustomer?.Id);
    }

    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        // These fields are reset directly and change notifications are raised by hand. ClearFilter
        // then reloads the data with the emptied filter.
        _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        RaisePropertyChanged(nameof(SelectedWarehouses));
        _selectedCustomer = null;
        RaisePropertyChanged(nameof(SelectedCustomer));
        _selectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
        RaisePropertyChanged(nameof(SelectedCustomerTypes));

        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // The total comes from a separate service call on the same Filter, not from summing the
        // loaded rows.
        _total = await _reportService.LoadDailyPaymentSummaryReportTotals(Filter);
        RaisePropertyChanged(nameof(Total));
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();

        // The picker offers two columns, Date and Total Payments, and both start visible. The
        // saved choice is keyed by "DailyPaymentSummaryReportColumns".
        var dateColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dateColumn.Map("Date", true);
        columns.Add(dateColumn);

        var basePeymentColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        basePeymentColumn.Map("Total Payments", true);
        columns.Add(basePeymentColumn);

        return await ColumnSelector.Init(columns, "DailyPaymentSummaryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    /// <summary>
    /// A missing date range view model counts as not searchable.
    /// </summary>
    private bool CanSearch() => ListFilterDateRange?.CanSearch() == true;

    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "DailyPaymentSummaryReport" };
        // If the dialog is cancelled or closed, nothing is requested from the service.
        if (saveFileDialog.ShowDialog() != true)
            return;

        // Both streams are disposed asynchronously at the end of the method. The report is built
        // from the current Filter, which holds the values from the last ApplySearchParams.
        await using var spreadsheet = await _reportService.BuildDailyPaymentSummaryExcelReport(Filter);
        await using var stream = File.Create(saveFileDialog.FileName);
        await spreadsheet.CopyToAsync(stream);

        stream.Close();
    }

    private void OpenDetailReport()
    {
        if (SelectedModel == null)
            return;

        // A row with a Date narrows the detail report to that whole day, from D 00:00:00 to D
        // 23:59:59. A row without a Date falls back to the filter's date range.
        var startDateTime = SelectedModel.Date ?? ListFilterDateRange?.DateRange?.StartDate;
        // The end bound is AddDays(1) followed by AddSeconds(-1) on the row's day. Only the start
        // is truncated to midnight below; a fallback end date is passed as it is.
        var endDateTime = SelectedModel.Date is null ? ListFilterDateRange?.DateRange?.EndDate : SelectedModel.Date.Value.Date.AddDays(1).AddSeconds(-1);

        var customerSalesRepPaymentsSummaryFilter = new CustomerSalesRepPaymentsSummaryFilter
        {
            DateFrom = startDateTime?.Date,
            DateTo = endDateTime,
            WarehouseIds = SelectedWarehouses?
            .Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            ExcludeChannels = ExcludeChannels,
            ChannelIds = SelectedChannels.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            CustomerTypeIds = Filter.CustomerTypeIds,
            SalesRepIds = Filter.SalesRepIds
        };

        customerSalesRepPaymentsSummaryFilter.SetCustomer(SelectedCustomer?.Id);
        // "InputFilterParams" is the same key this view reads in InitViewParamsInternal. The
        // target view receives its preset filter the same way.
        ViewParams["InputFilterParams"] = customerSalesRepPaymentsSummaryFilter;

        // The selected warehouses also go along as "InputModel", but only when at least one is
        // chosen.
        if (SelectedWarehouses?.Count > 0)
        {
            ViewParams["InputModel"] = SelectedWarehouses;
        }
        _navigationExplorer.ShowPaymentsByCustomerSummary();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var items = await _customerService.SearchCustomersByName(filter, withPostCodes: true);

        // A first page replaces the whole collection and raises a change notification. Later pages
        // are appended to the existing collection instead.
        if (filter.Skip == 0)
        {
            _customers = new ObservableRangeCollection<CustomerShortDto>(items);
            RaisePropertyChanged(nameof(Customers));
        }
        else
            Customers.AddRange(items);

        // An empty page returns false.
        return items.Any();
    }
}
