/*
 * Drives a sales summary report screen. It gathers filter choices (warehouses, one customer,
 * customer types, sales reps, channels, a single item and several include/exclude flags) and
 * copies them into the shared Filter in ApplySearchParams. Loaded DTO rows are wrapped in item
 * view models, and the sales total comes from a separate totals call on the same Filter.
 * AutoLoadOnInit is overridden to false, and InitializeInternal fills the option lists before
 * handing off to the base class. Export streams a server-generated file to a path the user picks.
 * A selected row can be opened as a one-day drill-down into the sales-by-customer summary.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesSummary;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Reports.SalesSummaryReport;

public class SalesSummaryReportViewModel : BaseSalesRepReportViewModel<SalesSummaryListItemDto, SalesSummaryReportFilter, SalesSummaryReportItemViewModel>,
    ICustomerReportViewModel
{
    /// <summary>
    /// Stores the services it needs and configures the shared item search: it points that search
    /// back to this view model, sets IsNotNeedRefresh, and lets inactive items be found so they can
    /// still be used as a report filter.
    /// </summary>
    public SalesSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger,
        SalesRepresentativeService salesRepService, SecurityManager securityManager, WarehouseService warehouseService, DialogHelper dialogHelper,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, NavigationExplorer navigationExplorer,
        ColumnSelectorViewModel columnSelector, SearchItemViewModel searchItemViewModel,
        CustomerService customerService, CustomerTypeService customerTypeService, ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager, PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DynamicDictionaryService dynamicDictionaryService, UserService userService, CompanySettingsProvider companySettingsProvider)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel,
            userService, navigationExplorer)
    {
        _reportService = service;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _customerService = customerService;
        _customerTypeService = customerTypeService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _companySettingsProvider = companySettingsProvider;

        ColumnSelector = columnSelector;

        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }

    #region Commands

    public DelegateCommand OpenSalesByCustomerSummaryCommand => GetCommand(() => OpenSalesByCustomerSummaryCommand, OpenSalesByCustomerSummary);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    /// <summary>
    /// Backs a paged customer lookup; the command result tells the caller whether the requested
    /// page returned any customers.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    #endregion

    #region Properties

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

    public SearchItemViewModel SearchItemViewModel { get; }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    /// <summary>
    /// Every assignment, including the null set by ClearFilter, starts the sub-customer preset
    /// command without awaiting it, so the setter returns before that command finishes.
    /// </summary>
    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer);
            _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget();
        }
    }

    /// <summary>
    /// Only ApplySearchParams reads this, passing it into the filter unchanged, so a null here
    /// becomes a null CustomerIds filter.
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

    /// <summary>
    /// Stored in the positive form but sent inverted as ExcludeProforma, so the default false
    /// excludes proforma documents.
    /// </summary>
    public bool IncludeProforma
    {
        get => _includeProforma;
        set
        {
            _includeProforma = value;
            RaisePropertyChanged(() => IncludeProforma);
        }
    }

    public bool ExcludeInReview
    {
        get => _excludeInReview;
        set
        {
            _excludeInReview = value;
            RaisePropertyChanged(() => ExcludeInReview);
        }
    }

    public bool ExcludeGiftCardSales
    {
        get => _excludeGiftCardSales;
        set
        {
            _excludeGiftCardSales = value;
            RaisePropertyChanged(() => ExcludeGiftCardSales);
        }
    }

    public bool ExcludeVoucherSales
    {
        get => _excludeVoucherSales;
        set
        {
            _excludeVoucherSales = value;
            RaisePropertyChanged(() => ExcludeVoucherSales);
        }
    }

    /// <summary>
    /// Read-only view of _selectAll, which only SelectionChanged and ClearFilter change;
    /// LoadInternal uses it to mark freshly loaded rows as selected.
    /// </summary>
    public bool SelectAll => _selectAll;

    public decimal Total
    {
        get => _total;
        set
        {
            _total = value;
            RaisePropertyChanged(() => Total);
        }
    }

    #endregion

    #region Overrides

    public override bool AutoLoadOnInit => false;

    /// <summary>
    /// Runs after the base load has filled Items, then gives every row a back-reference to this
    /// view model. While SelectAll is true, every row present after the load is selected, so rows
    /// brought in by a later load are not left unselected.
    /// </summary>
    protected override async Task LoadInternal(bool concat = false, bool isSearch = false, bool forceLoader = false)
    {
        await base.LoadInternal(concat, isSearch, forceLoader);

        Items.ForEach(x => x.ParentViewModel = this);

        if (SelectAll)
        {
            Items.ForEach(x => x.SetSelection(true));
        }
    }

    /// <summary>
    /// SelectAll becomes true only when every row is selected; with 3 rows and 2 selected it is
    /// false. Because All returns true on an empty sequence, an empty Items list also yields true.
    /// Command availability is refreshed afterwards because it may depend on the selection.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Loads sales reps first, then customer types, then warehouses, and only then runs the base
    /// initialization.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await InitializeSalesRepsInternal();
        var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
        // The added entry has Id -1, which passes the HasValue checks, so choosing it sends -1 in
        // CustomerTypeIds and CustomerTypesIds.
        customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
        
        var settings = await _companySettingsProvider.Get();

        // When the company setting is on, a null allocation type is passed; otherwise the list is
        // limited to WarehouseAllocationType.Both.
        var warehouses = await _warehouseService.GetAllByAllocationType(settings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.Both);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        return await base.InitializeInternal();
    }

    /// <summary>
    /// Each row is resolved from the container, given its DTO, and has Initialize started without
    /// awaiting, so rows can still be initializing when the list is returned.
    /// </summary>
    protected override IEnumerable<SalesSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<SalesSummaryListItemDto> items)
    {
        var res = new List<SalesSummaryReportItemViewModel>();

        foreach (var item in items)
        {
            var itemViewModel = DependencyContainer.Resolve<SalesSummaryReportItemViewModel>();
            itemViewModel.Model = item;
            itemViewModel.Initialize().Forget();
            res.Add(itemViewModel);
        }

        return res;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    /// <summary>
    /// Runs after the base class has written its own parameters. For each selection list, entries
    /// with a null Id are dropped; a null selection gives a null id list, and an empty selection
    /// gives an empty one. Channels are turned into customer ids rather than channel ids.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.CustomerIds = CustomerIds;
        Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.ExcludeInReview = ExcludeInReview;
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.ExcludeGiftCardSales = ExcludeGiftCardSales;
        Filter.ExcludeVoucherSales = ExcludeVoucherSales;
    }

    /// <summary>
    /// Resets the local filter state after the base reset, then reloads the data. The option lists
    /// Warehouses, CustomerTypes and Customers are kept, and only the selections are cleared.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        IncludeProforma = false;
        ExcludeInReview = false;
        ExcludeGiftCardSales = false;
        ExcludeVoucherSales = false;

        // Going through the property rather than the field also triggers the sub-customer preset
        // command.
        SelectedCustomer = null;
        SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();

        SearchItemViewModel?.Clear();

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        await RefreshData();
    }

    /// <summary>
    /// Offers two pickable columns, Date and Total Sales; the table key names where the column
    /// choice is kept.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();

        var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Date");
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Sales");
        columns.Add(column);

        return await ColumnSelector.Init(columns, tableKey: "SalesSummaryReportColumns");
    }

    /// <summary>
    /// Uses the same Filter as the row search, so the total matches the last applied parameters; a
    /// null response leaves the previous Total unchanged.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var data = await _reportService.LoadSalesSummaryReportTotals(Filter);

        if (data is null)
        {
            return;
        }

        Total = data.TotalSales;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Runs in two steps, and cancelling either step stops the export without calling the service.
    /// First the user picks xlsx or csv, then a file path. The chosen type sets the default
    /// extension and a dialog filter shaped like "Type|*.ext".
    /// </summary>
    private async Task ExportExcel()
    {
        var exportDialog = new ExportTypeUserDialogInputMessageBox(new List<string>
        {
            ExportExtension.Xlsx.GetDescription(),
            ExportExtension.Csv.GetDescription()
        });

        var exportTypeResult = _dialogHelper.ShowWarning(new Lazy<UserDialogStepViewModel>(() => new ExportTypeUserDialogStep(exportDialog)),
            UserMessage.ActionSelectTypeExportFile, UserMessage.ActionSelectTypeExportFileMessage, UserMessage.ActionSelectTypeExportFileSubMessage);

        if (exportTypeResult.Result != UserDialogResult.Ok)
        {
            return;
        }

        var dialog = new SaveFileDialog()
        {
            OverwritePrompt = true,
            FileName = $"Sales Summary Report_{DateTime.Today.ToString("yyyy-MM-dd")}",
            DefaultExt = exportTypeResult.Input.Type.GetExtensionType(),
            Title = "Export",
            Filter = $"{exportTypeResult.Input.Type}|*.{exportTypeResult.Input.Type.GetExtensionType()}"
        };

        if (dialog.ShowDialog() != true)
        {
            return;
        }

        // FileMode.Create truncates an existing file; the dialog has already asked before
        // overwriting. If the copy throws, the progress overlay is never switched off and the
        // folder prompt is not shown.
        await using var streamReport = await _reportService.ExportSalesSummaryReport(Filter, exportTypeResult.Input.Type);
        await using var streamFile = File.Open(dialog.FileName, FileMode.Create);
        await streamReport.CopyToAsync(streamFile);

        Messenger.Send(MessengerChannel.Shortcut, ShortcutMessage.SetProgressOverlay(false));
        await _dialogHelper.AskToOpenDocumentFolder(dialog.FileName);
    }

    /// <summary>
    /// Does nothing unless a row is selected. Otherwise it hands the current selections to the next
    /// screen through ViewParams and navigates there.
    /// </summary>
    private void OpenSalesByCustomerSummary()
    {
        if (SelectedModel is null)
        {
            return;
        }

        // Null when no single customer is chosen.
        ViewParams["CustomerId"] = SelectedCustomer?.Id;

        // The range starts at the row's Date as stored, including any time part, and ends at
        // 23:59:59 of that same day. Unlike ApplySearchParams, channels are passed as channel ids
        // here. ItemId is taken from the last applied Filter, not from the live item search.
        ViewParams["InputFilterParams"] = new CustomerSalesRepSummaryFilter
        {
            DateFrom = SelectedModel.Date,
            DateTo = SelectedModel.Date.Date.AddDays(1).AddSeconds(-1),
            SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            ExcludeChannels = ExcludeChannels,
            ExcludeProforma = !IncludeProforma,
            ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            ExcludeInReview = ExcludeInReview,
            SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
            ColorIds = SelectedColors.NotEmptyList(x => x.Id),
            ItemId = Filter.ItemId
        };

        _navigationExplorer.ShowSalesByCustomerSummary();
    }

    /// <summary>
    /// A page with Skip 0 replaces the list; any other Skip appends. Appending relies on an earlier
    /// Skip 0 call having created Customers.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var data = await _customerService.SearchCustomersByName(filter, true);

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
    /// Searching is allowed only while the required date range reports no validation errors.
    /// </summary>
    private bool CanSearch()
    {
        return !ListFilterDateRange.HasErrors;
    }

    #endregion

    #region Fields

    private readonly CustomerService _customerService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly WarehouseService _warehouseService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly CompanySettingsProvider _companySettingsProvider;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

    /// <summary>
    /// Backing value for SelectAll; it is only written by SelectionChanged and ClearFilter, not by
    /// a public setter.
    /// </summary>
    private bool _selectAll;
    private decimal _total;

    private bool _excludeInReview;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

    private bool _excludeGiftCardSales;
    private bool _excludeVoucherSales;

    private bool _includeProforma;

    #endregion
}
