/*
 * Drives a customer credit list screen. It keeps the filter fields the user edits and copies them
 * into the shared Filter before each search. Returned rows become row view models, and sync
 * statuses are loaded for the page just fetched. Initialization reads company settings, which
 * decide which optional lookup lists (brands, categories, tags, attention reasons) are fetched,
 * and registers for approve and delete messages and user settings changes. Row commands act on the
 * checked rows or fall back to the focused row, pass ids to dialogs through ViewParams, and reload
 * or search again afterwards. Status, tag and reason counters are all loaded from the same Filter.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Helpers;
using OMS.Helpers.Excel;
using OMS.Helpers.Report;
using OMS.Helpers.Security;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Navigation;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Reports.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.CustomerCredit;

public partial class CustomerCreditListViewModel : ListViewModel<CustomerCreditListItemModel, CustomerCreditFilter, CustomerCreditListItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// Services and helpers handed in by the constructor; being readonly, none is replaced after
    /// construction.
    /// </summary>
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly NavigationExplorer _explorer;
    private readonly CustomerCreditService _customerCreditService;
    private readonly CustomerService _customerService;
    private readonly UserSettings _userSettings;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly CustomerCreditPrintService _customerCreditPrintService;
    private readonly DialogHelper _dialogHelper;
    private readonly SalesRepresentativeService _salesRepService;
    private readonly SecurityManager _securityManager;
    private readonly ISalesRepFilterRestrictionHelper _salesRepFilterRestrictionHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly IExcelHelper _excelHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly CustomerCreditMapper _customerCreditMapper;
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;

    /// <summary>
    /// Stores each dependency. The status starts at Open and is written to the field, not the
    /// property, so the SelectedStatus setter, which starts a search, does not run during
    /// construction.
    /// </summary>
    public CustomerCreditListViewModel(
        ViewParams viewParams,
        CustomerCreditService service,
        NavigationExplorer explorer,
        CustomerService customerService,
        NavigationManager navigationManager,
        UserSettings userSettings,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        BrandService brandService,
        CategoryService categoryService,
        CompanySettingsProvider companySettingsProvider,
        CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanel,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
        SyncEntityManager syncEntityManager,
        CustomerCreditPrintService cudCustomerCreditPrintService,
        DialogHelper dialogHelper,
        SalesRepresentativeService salesRepService,
        ISalesRepFilterRestrictionHelper salesRepFilterRestrictionHelper,
        SecurityManager securityManager,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        IExcelHelper excelHelper,
        NavigationExplorer navigationExplorer,
        OrderBulkActionStatusService orderBulkActionStatusService,
        CustomerCreditMapper customerCreditMapper,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        DocumentTagWorkflowService documentTagWorkflowService,
        WebPortalNavigationHelper webPortalNavigationHelper,
        UserTaskProvider userTaskProvider,
        IFormBuilderSettingsManager formBuilderSettingsManager) : base(viewParams, service, navigationManager, messenger)
    {
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _explorer = explorer;
        _customerService = customerService;
        _customerCreditService = service;
        _userSettings = userSettings;
        ColumnSelector = columnSelector;
        _selectedStatus = CustomerCreditStatus.Open;

        _brandService = brandService;
        _categoryService = categoryService;
        _companySettingsProvider = companySettingsProvider;
        _customerCreditPrintService = cudCustomerCreditPrintService;
        _dialogHelper = dialogHelper;
        _salesRepService = salesRepService;
        _securityManager = securityManager;
        _salesRepFilterRestrictionHelper = salesRepFilterRestrictionHelper;

        CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanel;
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        _syncEntityManager = syncEntityManager;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _excelHelper = excelHelper;
        _navigationExplorer = navigationExplorer;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _customerCreditMapper = customerCreditMapper;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _documentTagService = documentTagService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _documentTagWorkflowService = documentTagWorkflowService;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _userTaskProvider = userTaskProvider;
    }

    protected Guid ActionIdentifier { get; set; }

    /// <summary>
    /// Both export commands use CanExportToExcel as their can-run check, which is false while Items
    /// is null or empty.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportToExcelCommand =>
        GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel, CanExportToExcel);

    public SimpleAsyncDelegateCommand ExportToExcelWithItemsCommand =>
        GetAsyncCommand(() => ExportToExcelWithItemsCommand, ExportToExcelWithItems, CanExportToExcel);

    public SimpleAsyncDelegateCommand UploadFileCommand =>
        GetAsyncCommand(() => UploadFileCommand, UploadFile);

    public SimpleAsyncDelegateCommand ResyncCommand =>
        GetAsyncCommand(() => ResyncCommand, Resync);

    public DelegateCommand ShowQuickViewCommand =>
        GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    public DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

    public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// The row arrives as the command parameter; a null row returns false before any dialog opens.
    /// </summary>
    public AsyncDelegateCommand<CustomerCreditListItemViewModel> AssignTagToRowCommand =>
        GetAsyncCommand<AsyncDelegateCommand<CustomerCreditListItemViewModel>, CustomerCreditListItemViewModel>(
            () => AssignTagToRowCommand, AssignTagToRow);

    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand =>
        GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);

    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand =>
        GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

    /// <summary>
    /// The task comes in as the command parameter, and a task without an id is ignored by
    /// OpenTaskInWeb.
    /// </summary>
    public DelegateCommand OpenTaskInWebCommand =>
        GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

    /// <summary>
    /// The route id comes in as a nullable command parameter; OpenRoute ignores a null id.
    /// </summary>
    public DelegateCommand OpenRouteCommand =>
        GetCommand<DelegateCommand, long?>(() => OpenRouteCommand, OpenRoute);

    public DelegateCommand OpenUserTasksCommand =>
        GetCommand(() => OpenUserTasksCommand, OpenUserTasks);

    public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchSalesRepByNameCommand, SearchSalesRepByName);

    /// <summary>
    /// Approve, delete and print share one can-run check: at least one row is checked, or a row
    /// with an id is focused.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkApproveCommand =>
        GetAsyncCommand(() => BulkApproveCommand, BulkApprove, CanBulkApprove);

    public SimpleAsyncDelegateCommand BulkDeleteCommand =>
        GetAsyncCommand(() => BulkDeleteCommand, BulkDelete, CanBulkDelete);

    public SimpleAsyncDelegateCommand BulkPrintCommand =>
        GetAsyncCommand(() => BulkPrintCommand, BulkPrint, CanBulkPrint);
    /// <summary>
    /// Paged customer lookup for the customer filter box; see SearchCustomersByName for how pages
    /// are merged.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomersByNameCommand, SearchCustomersByName);

    #region Properties

    #region UI Properties

    /// <summary>
    /// Changed only by CheckSelection and ClearFilter. The property has no setter, so the
    /// select-all state is derived from the rows and not written by the view.
    /// </summary>
    private bool _selectAll;
    public bool SelectAll => _selectAll;

    private string _number;
    public string Number
    {
        get => _number;
        set
        {
            _number = value;
            RaisePropertyChanged(() => Number);
        }
    }

    private string _customerPo;
    public string CustomerPo
    {
        get => _customerPo;
        set
        {
            _customerPo = value;
            RaisePropertyChanged(() => CustomerPo);
        }
    }

    /// <summary>
    /// Filled by SearchCustomersByName: replaced on the first page and appended to on later pages.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers);
        }
    }

    private CustomerShortDto _selectedCustomer;
    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer);
            // Every assignment, null included, starts the preset sub-customers command with this
            // view model and does not wait for it, so its work may finish after the setter
            // returns; ClearFilter triggers it too.
            _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget();
        }
    }

    /// <summary>
    /// The filter's customer restriction comes from this list; ApplySearchParams does not read
    /// SelectedCustomer itself.
    /// </summary>
    public IList<long> CustomerIds { get; set; }

    private string _customerPhone;
    public string CustomerPhone
    {
        get => _customerPhone;
        set
        {
            _customerPhone = value;
            RaisePropertyChanged(() => CustomerPhone);
        }
    }

    /// <summary>
    /// A null range leaves both return date bounds of the filter null.
    /// </summary>
    private DateRange _returnDateRange;
    public DateRange ReturnDateRange
    {
        get => _returnDateRange;
        set
        {
            _returnDateRange = value;
            RaisePropertyChanged(() => ReturnDateRange);
        }
    }

    private decimal? _amountFrom;
    public decimal? AmountFrom
    {
        get => _amountFrom;
        set
        {
            _amountFrom = value;
            RaisePropertyChanged(() => AmountFrom);
        }
    }

    private decimal? _amountTo;
    public decimal? AmountTo
    {
        get => _amountTo;
        set
        {
            _amountTo = value;
            RaisePropertyChanged(() => AmountTo);
        }
    }

    private ObservableCollection<BrandDto> _brands;
    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set
        {
            _brands = value;
            RaisePropertyChanged(() => Brands);
        }
    }

    /// <summary>
    /// Entries without an Id are dropped when the filter is built.
    /// </summary>
    private List<BrandDto> _selectedBrands;
    public List<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set
        {
            _selectedBrands = value;
            RaisePropertyChanged(() => SelectedBrands);
        }
    }

    private ObservableCollection<NameDescriptionDto> _categories;
    public ObservableCollection<NameDescriptionDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    private List<NameDescriptionDto> _selectedCategories;
    public List<NameDescriptionDto> SelectedCategories
    {
        get => _selectedCategories;
        set
        {
            _selectedCategories = value;
            RaisePropertyChanged(() => SelectedCategories);
        }
    }

    private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
    public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
    {
        get => _salesReps;
        set
        {
            _salesReps = value;
            RaisePropertyChanged(() => SalesReps);
        }
    }

    private SalesRepresentativeDto _selectedSalesRep;
    public SalesRepresentativeDto SelectedSalesRep
    {
        get => _selectedSalesRep;
        set
        {
            _selectedSalesRep = value;
            RaisePropertyChanged(() => SelectedSalesRep);
        }
    }
    /// <summary>
    /// Set only for users with the central salesman role, so for everyone else ClearFilter sets
    /// SelectedSalesRep back to null.
    /// </summary>
    public SalesRepresentativeDto DefaultSalesRep { get; set; }

    /// <summary>
    /// Loaded once during initialization; ApplySalesRepRestrictions takes the enforced selection
    /// from this list.
    /// </summary>
    private ObservableRangeCollection<SalesRepresentativeDto> _altSalesReps;
    public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps
    {
        get => _altSalesReps;
        set
        {
            _altSalesReps = value;
            RaisePropertyChanged(() => AltSalesReps);
        }
    }

    private ObservableRangeCollection<SalesRepresentativeDto> _selectedAltSalesReps;
    public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps
    {
        get => _selectedAltSalesReps;
        set
        {
            _selectedAltSalesReps = value;
            RaisePropertyChanged(() => SelectedAltSalesReps);
        }
    }

    /// <summary>
    /// Starts true and is overwritten by ApplySalesRepRestrictions during initialization and on
    /// every clear.
    /// </summary>
    private bool _canChangeAltSalesRepFilter = true;
    public bool CanChangeAltSalesRepFilter
    {
        get => _canChangeAltSalesRepFilter;
        set
        {
            _canChangeAltSalesRepFilter = value;
            RaisePropertyChanged(() => CanChangeAltSalesRepFilter);
        }
    }

    private CustomerCreditStatus _selectedStatus;
    public CustomerCreditStatus SelectedStatus
    {
        get => _selectedStatus;
        set
        {
            _selectedStatus = value;
            RaisePropertyChanged(() => SelectedStatus);
            // Every assignment starts a new search without waiting, even when the value is
            // unchanged.
            Search().Forget();
        }
    }


    /// <summary>
    /// Replaced as a whole by RefreshCounters, and reset to an empty instance by InitCounters.
    /// </summary>
    private CustomerCreditCounters _counters;
    public CustomerCreditCounters Counters
    {
        get => _counters;
        set
        {
            _counters = value;
            RaisePropertyChanged(() => Counters);
        }
    }

    /// <summary>
    /// Filled only when credit tags are enabled in company settings; otherwise it stays null, and
    /// the tag filter and tag counters are skipped.
    /// </summary>
    public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags
    {
        get => _tags;
        set
        {
            _tags = value;
            RaisePropertyChanged(() => Tags);
        }
    }
    /// <summary>
    /// Filled only when credit tags are enabled; while null, no reason ids go into the filter and
    /// reason counters are skipped.
    /// </summary>
    public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
    {
        get => _attentionNeededReasons;
        set
        {
            _attentionNeededReasons = value;
            RaisePropertyChanged(() => AttentionNeededReasons);
        }
    }

    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly UserTaskProvider _userTaskProvider;

    private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
    private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;

    /// <summary>
    /// Read only by ApplySearchParams; unlike SelectedStatus, changing it does not start a search
    /// on its own.
    /// </summary>
    private bool _attentionNeededOnly;
    public bool AttentionNeededOnly
    {
        get => _attentionNeededOnly;
        set
        {
            _attentionNeededOnly = value;
            RaisePropertyChanged(() => AttentionNeededOnly);
        }
    }

    private bool _noAttentionNeededOnly;
    public bool NoAttentionNeededOnly
    {
        get => _noAttentionNeededOnly;
        set
        {
            _noAttentionNeededOnly = value;
            RaisePropertyChanged(() => NoAttentionNeededOnly);
        }
    }

    /// <summary>
    /// Like the attention flags, this only takes effect on the next search.
    /// </summary>
    private bool _createdFromRouteOnly;
    public bool CreatedFromRouteOnly
    {
        get => _createdFromRouteOnly;
        set
        {
            _createdFromRouteOnly = value;
            RaisePropertyChanged(() => CreatedFromRouteOnly);
        }
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_creditsNotFound;

    #endregion

    #region Settings properties

    /// <summary>
    /// The value is stored in the shared user settings object, not in this view model, so other
    /// views using that object see the same value. UserSettings_PropertyChanged raises it again
    /// when the settings change.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    /// <summary>
    /// Set from company settings during initialization; brands are loaded only when it is true, and
    /// the Brand column's visibility callback reads it.
    /// </summary>
    public bool UseBrands { get; set; }
    public bool UseCategories { get; set; }
    public bool ShowCustomerDisplayName { get; set; }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Recomputes the select-all state from the rows' Selected flags. A null Items list keeps the
    /// previous value and raises nothing.
    /// </summary>
    public void CheckSelection()
    {
        if (Items == null)
        {
            return;
        }

        // An empty Items list gives false, so the select-all box is not checked on an empty list.
        _selectAll = Items.Count > 0 && Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// Builds nine columns. Brand and Category get a visibility callback rather than a fixed value,
    /// so they follow UseBrands and UseCategories at the time the callback is evaluated, not when
    /// the list is built; InitializeInternal sets those flags and then refreshes the selector.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        // Resolves a new item from the dependency container on each call; with no callback given,
        // null is passed on as the visibility callback.
        ColumnSelectorItemViewModel CreateColumn(string columnName, Func<bool> showVisibility = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(columnName, true, showVisibility, null);
            return column;
        }

        var list = new List<ColumnSelectorItemViewModel>
        {
            CreateColumn("Credit #"),
            CreateColumn("Customer Po"),
            CreateColumn("Customer"),
            CreateColumn("Status"),
            CreateColumn("Return Date"),
            CreateColumn("Total"),
            CreateColumn("Brand", ShowBrandColumn),
            CreateColumn("Category", ShowCategoryColumn),
            CreateColumn("Route #")
        };

        return await ColumnSelector.Init(list, "Customer Credits", true);
    }

    /// <summary>
    /// Both quick view panels are initialized before the base list. Company settings are read once
    /// and decide which optional lists are fetched; the column selector is refreshed last, after
    /// every flag it depends on has been set.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await CustomerCreditQuickViewDetailedPanel.Initialize();
        await CustomerQuickViewDetailedPanel.Initialize();

        await base.InitializeInternal();
        // Approve messages reload the whole list, while delete messages remove one row locally;
        // this view model is registered as the recipient of both.
        Messenger.Register<CustomerCreditModel>(EventMessageTypes.ApproveCredit, ApproveCredit, this);
        Messenger.Register<long?>(EventMessageTypes.DeleteCredit, OnDeleteCredit, this);
        // A weak handler with an empty property name, so a change to any property of the settings
        // object raises ViewAll again; DestroyInternal removes it.
        PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        var settings = await _companySettingsProvider.Get();
        UseBrands = settings.CustomerUseBrands;
        // UseBrands, UseCategories and ShowCustomerDisplayName are auto-properties without change
        // notification, so it is raised here by hand.
        RaisePropertyChanged(() => UseBrands);

        UseCategories = settings.CustomerUseCategories;
        RaisePropertyChanged(() => UseCategories);

        ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
        RaisePropertyChanged(() => ShowCustomerDisplayName);


        // Central salesmen start filtered to their own rep, and DefaultSalesRep keeps that rep so
        // ClearFilter can restore it.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.CentralSalesman))
        {
            SelectedSalesRep = _securityManager.CurrentSalesRep;
            DefaultSalesRep = _securityManager.CurrentSalesRep;
        }

        var salesReps = await _salesRepService.GetAllDtoWithNoRep(true);
        AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        // Must run after AltSalesReps is filled, since the enforced selection is taken from that
        // list.
        ApplySalesRepRestrictions();

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);
        }

        if (UseCategories)
        {
            var categories = await _categoryService.GetAllShort(false);
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
        }

        // Tags and reasons are loaded before their counters are requested, because both refresh
        // methods return early on a null or empty list. The counter calls are not awaited.
        if (settings.EnableCustomerCreditTags)
        {
            await LoadCustomerCreditTags();
            await LoadAttentionNeededReasons();
            RefreshTagCounters().Forget();
            RefreshAttentionNeededReasonCounters().Forget();
        }

        ColumnSelector?.Refresh();

        return true;
    }

    /// <summary>
    /// Loads sync statuses only for the page just fetched. With Skip 50, Take 50 and 100 items
    /// loaded, rows 50 to 99 are passed; rows that are not ISyncEntityViewModel are dropped by
    /// OfType.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        var itemsWithStatus = Items.Skip((int)Filter.Skip).Take((int)Filter.Take)
            .OfType<ISyncEntityViewModel>().ToList();

        await _syncEntityManager.LoadStatuses(itemsWithStatus);
    }

    /// <summary>
    /// Removes the first row whose id matches, without reloading the list, and then reloads the
    /// counters without waiting. An id that matches no row changes nothing.
    /// </summary>
    private void OnDeleteCredit(long? customerCreditId)
    {
        var customerCredit = Items.FirstOrDefault(c => c.Id == customerCreditId);

        if (customerCredit != null)
        {
            Items.Remove(customerCredit);

            RefreshCounters().Forget();
        }
    }

    /// <summary>
    /// Starts with an empty counters object until RefreshCounters loads real values.
    /// </summary>
    protected override void InitCounters()
    {
        Counters = new CustomerCreditCounters();
    }

    /// <summary>
    /// Runs after the base has applied its own parameters. The status list always holds exactly the
    /// selected status. Id lists keep only entries that have a value, so brands with ids 3, null
    /// and 7 give [3, 7]. A null selection gives a null list in the filter, and an empty selection
    /// gives an empty list.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Number = Number;
        Filter.CustomerPO = CustomerPo;
        Filter.CustomerIds = CustomerIds;
        Filter.CustomerPhone = CustomerPhone;
        Filter.AmountFrom = AmountFrom;
        Filter.AmountTo = AmountTo;
        Filter.ReturnDateFrom = ReturnDateRange?.StartDate;
        Filter.ReturnDateTo = ReturnDateRange?.EndDate;
        Filter.Statuses = new List<CustomerCreditStatus>()
        {
            SelectedStatus
        };
        Filter.ViewAll = ViewAll;
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.SalesRepId = SelectedSalesRep?.Id;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // A tag counts only when it is checked and its value has an id. The Id -1 entry added by
        // LoadCustomerCreditTags passes this check, so -1 reaches the filter when that entry is
        // checked.
        Filter.TagIds = Tags?.Where(x => x.Selected && x.Value != null && x.Value.Id.HasValue)
            .Select(x => x.Value.Id!.Value).ToList();
        Filter.AttentionNeededReasonIds = AttentionNeededReasons?.Where(x => x.Selected && x.Value?.Id.HasValue == true)
            .Select(x => x.Value!.Id!.Value).ToList();
        Filter.AttentionNeededOnly = AttentionNeededOnly;
        Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;
        Filter.CreatedFromRouteOnly = CreatedFromRouteOnly;
    }

    /// <summary>
    /// Asks the restriction helper about the current user. When the alternate rep filter is
    /// restricted, the selection is replaced with the enforced entries picked from AltSalesReps;
    /// otherwise the current selection is kept. The editable flag is set in both cases.
    /// </summary>
    private void ApplySalesRepRestrictions()
    {
        var restriction = _salesRepFilterRestrictionHelper.Resolve(_securityManager);

        if (restriction.RestrictAltSalesRep)
        {
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(
                restriction.EnforcedAltSelection(AltSalesReps));
        }

        CanChangeAltSalesRepFilter = restriction.CanChangeAltSalesRep;
    }

    /// <summary>
    /// Resets the fields through their setters so the view updates. Setting SelectedCustomer to
    /// null also starts the preset sub-customers command. The sales rep goes back to
    /// DefaultSalesRep, and the alternate rep selection is emptied before the restrictions are
    /// applied again, so a restricted user gets the enforced selection back.
    /// </summary>
    protected override async Task ClearFilter()
    {
        Number = null;
        CustomerPo = null;
        SelectedCustomer = null;
        CustomerPhone = null;
        AmountFrom = null;
        AmountTo = null;
        ReturnDateRange = null;
        SelectedBrands = new List<BrandDto>();
        SelectedCategories = new List<NameDescriptionDto>();
        SelectedSalesRep = DefaultSalesRep;
        SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();

        if (Tags != null)
        {
            foreach (var tag in Tags)
            {
                tag.Selected = false;
            }
        }

        // These three flags are written to their fields, each followed by its own change
        // notification.
        _attentionNeededOnly = false;
        RaisePropertyChanged(() => AttentionNeededOnly);

        _noAttentionNeededOnly = false;
        RaisePropertyChanged(() => NoAttentionNeededOnly);

        _createdFromRouteOnly = false;
        RaisePropertyChanged(() => CreatedFromRouteOnly);

        if (AttentionNeededReasons != null)
        {
            foreach (var reason in AttentionNeededReasons)
            {
                reason.Selected = false;
            }
        }

        // Only the select-all state is cleared; the rows' own Selected flags are left as they are.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        ApplySalesRepRestrictions();

        // The search runs after all the fields have been reset, so it uses the cleared filter.
        await Search();
    }

    /// <summary>
    /// Runs the base step first, then opens the customer credit view through the navigation
    /// explorer.
    /// </summary>
    protected override void ShowEditDialog()
    {
        base.ShowEditDialog();

        _explorer.ShowCustomerCredit();
    }

    /// <summary>
    /// Status counters are awaited. Tag and reason counters are started without waiting, and each
    /// reads the Filter as it stands when its request is made.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        Counters = await _customerCreditService.LoadCounters(Filter);
        RefreshTagCounters().Forget();
        RefreshAttentionNeededReasonCounters().Forget();
    }

    /// <summary>
    /// Each row view model gets this list as its ParentViewModel. The result is built into a list
    /// so the mapping runs only once.
    /// </summary>
    protected override IEnumerable<CustomerCreditListItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerCreditListItemModel> items)
    {
        var result = items.Select(item => new CustomerCreditListItemViewModel(item)
        {
            ParentViewModel = this
        }).ToList();

        return result;
    }

    /// <summary>
    /// Removes the settings handler, destroys both quick view panels and sets them to null so they
    /// are skipped if this runs again, and then lets the base finish.
    /// </summary>
    protected override void DestroyInternal()
    {
        PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        if (CustomerCreditQuickViewDetailedPanel != null)
        {
            CustomerCreditQuickViewDetailedPanel.Destroy();
            CustomerCreditQuickViewDetailedPanel = null;
        }

        if (CustomerQuickViewDetailedPanel != null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }

        base.DestroyInternal();
    }

    /// <summary>
    /// Any change to the user settings raises ViewAll again, because its value lives in those
    /// settings.
    /// </summary>
    private void UserSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(() => ViewAll);
    }

    /// <summary>
    /// Paged lookup. Skip 0 replaces Customers with the first page, and any other Skip appends to
    /// it. An empty page returns false.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, true, showDisplayName: ShowCustomerDisplayName);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// The message payload is not used; the whole list is reloaded.
    /// </summary>
    private void ApproveCredit(CustomerCreditModel model)
    {
        RefreshData();
    }

    private bool ShowBrandColumn() => UseBrands;

    private bool ShowCategoryColumn() => UseCategories;

    /// <summary>
    /// Needs a focused row with a customer id. The credit quick view is hidden so that only the
    /// customer panel shows.
    /// </summary>
    private void ShowCustomerQuickView()
    {
        if (SelectedModel?.CustomerId == null)
        {
            return;
        }

        CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId.Value);
        CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    private async Task ExportToExcel() => await ExportToExcelInternal(false);

    private async Task ExportToExcelWithItems() => await ExportToExcelInternal(true);

    /// <summary>
    /// A null Items list gives a null count, which compares as false.
    /// </summary>
    private bool CanExportToExcel() => Items?.Count > 0;

    /// <summary>
    /// Keeps only active customer credit tags, then appends a made-up entry with Id -1 whose name
    /// comes from the form builder settings. A null service result still gives a list holding only
    /// that entry.
    /// </summary>
    private async Task LoadCustomerCreditTags()
    {
        var rawTags = await _documentTagService.GetAll(BusinessObjectType.CustomerCredit);
        var tags = (rawTags ?? Enumerable.Empty<DocumentTagDto>())
            .Where(t => t.Inactive == false)
            .Select(t => new SelectableViewModel<DocumentTagDto>
            {
                Value = t,
                IsNotNeedRefresh = true
            })
            .ToList();

        // Added after the real tags, so this entry is always last in the list.
        tags.Add(new SelectableViewModel<DocumentTagDto>
        {
            Value = new DocumentTagDto
            {
                Id = -1,
                Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.CustomerCredit),
                BusinessObjectType = BusinessObjectType.CustomerCredit
            },
            IsNotNeedRefresh = true
        });

        Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(tags);
    }

    /// <summary>
    /// Fetches every reason in a single page by setting Take to int.MaxValue. Unlike tags, no
    /// inactive filter or extra entry is applied, and a null result gives an empty list.
    /// </summary>
    private async Task LoadAttentionNeededReasons()
    {
        var raw = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
        {
            BusinessObjectType = BusinessObjectType.CustomerCredit,
            Skip = 0,
            Take = int.MaxValue
        });
        var reasons = (raw ?? Enumerable.Empty<AttentionNeededReasonListItemDto>())
            .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
            {
                Value = r,
                IsNotNeedRefresh = true
            })
            .ToList();

        AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(reasons);
    }

    /// <summary>
    /// Skips the call when there are no tags. Each tag gets the count whose Id matches its own, or
    /// 0 if there is none. With counters {5: 12} and tags 5 and -1, tag 5 shows 12 and -1 shows 0.
    /// A null response keeps the old counts.
    /// </summary>
    public async Task RefreshTagCounters()
    {
        if (Tags == null || Tags.Count == 0)
        {
            return;
        }

        var counters = await _customerCreditService.LoadTagCounters(Filter);
        if (counters == null)
        {
            return;
        }

        foreach (var tag in Tags)
        {
            var counter = counters.FirstOrDefault(c => c.Id == tag.Value?.Id);
            tag.Counter = counter?.Count ?? 0;
        }
    }

    /// <summary>
    /// Works like RefreshTagCounters: no request without reasons, 0 for reasons missing from the
    /// response, and old counts kept on a null response.
    /// </summary>
    public async Task RefreshAttentionNeededReasonCounters()
    {
        if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
        {
            return;
        }

        var counters = await _customerCreditService.LoadAttentionNeededReasonCounters(Filter);
        if (counters == null)
        {
            return;
        }

        foreach (var reason in AttentionNeededReasons)
        {
            var counter = counters.FirstOrDefault(c => c.Id == reason.Value?.Id);
            reason.Counter = counter?.Count ?? 0;
        }
    }

    /// <summary>
    /// Stops before the dialog opens when the input is null or empty, or when none of the rows has
    /// an id.
    /// </summary>
    private async Task AssignTagInternal(IList<CustomerCreditListItemViewModel>? customerCredits)
    {
        if (customerCredits == null || customerCredits.Count == 0)
        {
            return;
        }

        var ids = customerCredits
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id!.Value)
            .ToList();

        if (ids.Count == 0)
        {
            return;
        }

        // The number is passed on only when exactly one id remains. It is read from the row that
        // has that id.
        var singleEntityNumber = ids.Count == 1
            ? customerCredits.First(x => x.Id.HasValue).Number
            : null;

        await AssignTagToIds(ids, singleEntityNumber);
    }

    /// <summary>
    /// Does nothing for a null task or a task without an id.
    /// </summary>
    private void OpenTaskInWeb(INameModel? task)
    {
        if (task?.Id == null)
        {
            return;
        }

        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id!.Value);
    }

    private void OpenRoute(long? routeId)
    {
        if (!routeId.HasValue)
        {
            return;
        }

        _webPortalNavigationHelper.OpenRoute(routeId.Value);
    }

    /// <summary>
    /// Reuses the result when it is already an array, so it is not enumerated twice. Pages are
    /// merged as in SearchCustomersByName.
    /// </summary>
    private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
    {
        var result = await _salesRepService.Search(filter.GetNameFilter(), true);
        var salesReps = result as SalesRepresentativeDto[] ?? result.ToArray();

        if (filter.Skip == 0)
        {
            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        }
        else
        {
            SalesReps.AddRange(salesReps);
        }

        return salesReps.Any();
    }

    /// <summary>
    /// The ids of the checked rows, or of the focused row when nothing is checked.
    /// </summary>
    private List<long> GetSelectedIds()
    {
        var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        // The focused row is added only when no row is checked, so checked rows take precedence
        // even when the focused row is not among them.
        if (ids.Count == 0 && SelectedModel?.Id != null)
        {
            ids.Add(SelectedModel.Id.Value);
        }

        return ids;
    }

    /// <summary>
    /// True when any row is checked or a row with an id is focused; a null Items list falls through
    /// to the focused row check.
    /// </summary>
    private bool CanBulkApprove() => Items?.Any(x => x.Selected) == true || SelectedModel?.Id != null;

    private bool CanBulkDelete() => CanBulkApprove();

    private bool CanBulkPrint() => CanBulkApprove();

    /// <summary>
    /// Opens the bulk delete dialog for the checked credits (or the focused one) and reloads the
    /// list afterwards.
    /// </summary>
    private async Task BulkDelete()
    {
        // The dialog reads the ids from ViewParams, so they are set before it opens; the list
        // reloads once the navigation call returns.
        ViewParams["InputModel"] = GetSelectedIds();
        _navigationExplorer.BulkDeleteCustomerCreditsDialog();
        await RefreshData();
    }

    /// <summary>
    /// Prints the checked credits (or the focused one) in one merged job.
    /// </summary>
    private async Task BulkPrint()
    {
        var ids = GetSelectedIds();
        if (ids.Count == 0)
        {
            return;
        }

        // Every selected id goes to the print service in one call.
        await _customerCreditPrintService.PrintReportByIds(null, ids, false);
    }

    /// <summary>
    /// Saves the list under the current filter to an Excel file the user picks; with items the
    /// credits' lines are listed too.
    /// </summary>
    private async Task ExportToExcelInternal(bool withItems)
    {
        // A cancelled save dialog stops before any report is built or any file is written.
        var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "CustomerCredits" };
        if (saveFileDialog.ShowDialog() != true)
        {
            return;
        }

        // The filter is rebuilt from the current fields, so the export matches them even if they
        // changed after the last search. The checked row ids are sent as well, as an empty list
        // when no row is checked.
        ApplySearchParams();
        await using var report = await _customerCreditPrintService.CreateCustomerCreditListExcelReport(new CustomerCreditReportFilter
        {
            ObjectFilter = Filter,
            ShowItems = withItems,
            SelectedIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList()
        });
        // File.Create overwrites an existing file. Both the report and the file stream are
        // disposed when the method ends.
        await using var stream = System.IO.File.Create(saveFileDialog.FileName);
        await report.CopyToAsync(stream);
    }

    /// <summary>
    /// Parses the chosen file, has the server check its rows and opens the bulk save of the sound
    /// ones; the list is reloaded afterwards. A cancelled or failed upload stops here.
    /// </summary>
    private async Task UploadFile()
    {
        var parsed = await _excelHelper.UploadFile<CustomerCreditInfo>(ExcelUploadObjectType.CustomerCredit);
        if (parsed?.Result == null)
            return;

        // Rows the server marks with Error are dropped and the rest are mapped to models; of 10
        // parsed rows with 3 failing, the dialog gets 7. When all rows fail, nothing opens.
        var credits = (await _customerCreditService.CreateCustomerCreditsByInfo(parsed.Result))
            .Where(x => !x.Error).Select(_customerCreditMapper.Map).ToList();
        if (credits.Count == 0)
            return;

        // The bulk save dialog reads the rows and its action id from ViewParams.
        ViewParams["InputModel"] = credits;
        ViewParams["InputParameter"] = Guid.NewGuid();
        _navigationExplorer.ShowBulkSaveCustomerCreditsDialog();
        await RefreshData();
    }

    /// <summary>
    /// Sends the checked credits (or the focused one) to the integration again.
    /// </summary>
    private async Task Resync()
    {
        var ids = GetSelectedIds();
        if (ids.Count == 0)
        {
            return;
        }

        // The ids are sent as an array in one call, and then the list reloads to show the new
        // state.
        await _customerCreditService.ReSync(ids.ToArray());
        await RefreshData();
    }

    /// <summary>
    /// Shows the focused credit in the quick view; the customer panel is hidden.
    /// </summary>
    private void ShowQuickView()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
        CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    private async Task<bool> AssignTagToRow(CustomerCreditListItemViewModel row)
    {
        if (row == null)
        {
            return false;
        }

        // A single row goes through the same path as several rows, wrapped in a one-item list.
        await AssignTagInternal(new List<CustomerCreditListItemViewModel> { row });
        return true;
    }

    /// <summary>
    /// Assigns a tag to the given credits through the assign-tag dialog and searches again.
    /// </summary>
    private async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
    {
        // The dialog reads this input model from ViewParams, so it must be set before ShowDialog
        // runs.
        ViewParams["InputModel"] = new AssignDocumentTagDialogInputModel
        {
            EntityType = BusinessObjectType.CustomerCredit,
            EntityIds = ids,
            SingleEntityNumber = singleEntityNumber
        };

        var result = await new OMS.View.Core.Controls.Dialog.DialogControl<AssignDocumentTagDialogResult>(typeof(OMS.UserControls.DocumentTags.Dialogs.AssignDocumentTagDialog)).ShowDialog();
        // A cancelled dialog or one without a tag assigns nothing.
        if (result?.Tag == null)
        {
            return;
        }

        // The tag and the dialog's other choices (task, linked-task completion, pickup date
        // change) are sent together in one assign call, followed by a new search.
        await _documentTagWorkflowService.AssignTag(new OMS.Models.Shared.DocumentTag.AssignDocumentTagModel
        {
            EntityType = BusinessObjectType.CustomerCredit,
            EntityIds = ids,
            DocumentTagId = result.Tag.Id,
            Task = result.Task,
            CompleteLinkedTasks = result.CompleteLinkedTasks,
            UpdateRequestedPickupDate = result.RequestedPickupDateChanged,
            RequestedPickupDate = result.RequestedPickupDate
        });

        await Search();
    }

    /// <summary>
    /// Marks the focused credit as needing attention with a reason chosen in the attention dialog.
    /// </summary>
    private async Task MarkAttentionNeeded()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        // The dialog gets the credit through ViewParams as an id paired with its type.
        ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.CustomerCredit);
        // The credit's type and no leftover reason from another screen.
        ViewParams["InputParameter"] = BusinessObjectType.CustomerCredit;
        ViewParams["InputModel"] = null;
        var reason = await new OMS.View.Core.Controls.Dialog.DialogControl<AttentionNeededReasonDto>(typeof(OMS.UserControls.Dialogs.MarkAttentionNeededDialog)).ShowDialog();
        // Only the returned reason is checked here; a null result skips the search.
        if (reason == null)
        {
            return;
        }

        await Search();
    }

    /// <summary>
    /// Clears the attention flag of the checked credits (or the focused one).
    /// </summary>
    private async Task MarkNoAttentionNeeded()
    {
        var ids = GetSelectedIds();
        if (ids.Count == 0)
        {
            return;
        }

        // Each id is wrapped with the customer credit type, and all of them go in a single service
        // call.
        await _attentionNeededReasonService.MarkNoAttentionNeeded(ids.Select(x => new IdTypeModel(x, BusinessObjectType.CustomerCredit)).ToList());
        await Search();
    }

    /// <summary>
    /// Opens the task list of the focused credit.
    /// </summary>
    private void OpenUserTasks()
    {
        // The pattern match reads the focused id once; with no focused row, or no id, nothing
        // opens.
        if (SelectedModel?.Id is not { } id)
            return;

        _userTaskProvider.OpenUserTasks(id, SelectedModel.Number, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.Credits);
    }

    /// <summary>
    /// Sets the shared Filter to start at 0 with Take at int.MaxValue. It then collects the checked
    /// ids, or the focused id when none is checked, passes them through ViewParams to the approve
    /// dialog, and reloads the list after the navigation call returns.
    /// </summary>
    private async Task BulkApprove()
    {
        Filter.Skip = 0;
        Filter.Take = int.MaxValue;

        var creditIdsList = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (creditIdsList.Any() == false)
        {
            if (SelectedModel.Id != null)
            {
                creditIdsList.Add(SelectedModel.Id.Value);
            }
        }

        ViewParams["InputModel"] = creditIdsList;

        _navigationExplorer.BulkApproveCustomerCreditsDialog();
        await RefreshData();
    }

    #endregion
}
