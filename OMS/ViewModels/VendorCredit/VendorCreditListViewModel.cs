/*
 * Drives the vendor credit list screen: it copies the bound filter fields into the shared Filter,
 * loads pages through the base list class, and keeps the status, tag and attention-reason counters
 * in step with that same Filter. During initialization it loads company settings, brands,
 * categories, labels, tags and attention reasons, and it listens for saved, created and deleted
 * credit messages. Most user actions hand their data to another screen through the ViewParams keys
 * "Id", "InputParameter" and "InputModel", then open that screen through a NavigationExplorer. The
 * four item picker panels report back through their Saved events, and each report leads to the
 * landed cost screen. DestroyInternal undoes the Saved subscriptions added in AttachEvents.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.UserTask;
using OMS.Domain;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.VendorCredit;
using OMS.Helpers;
using OMS.Managers;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorCredit;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Bill.List.DetailedPanels;
using OMS.ViewModels.Bill.List.DetailedPanels.Models;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.DetailedPanels.Models;
using OMS.ViewModels.VendorCredit.QuickView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.VendorCredit;
using Dictionary = OMS.Resources.Dictionary;

public partial class VendorCreditListViewModel : ListViewModel<VendorCreditListItemDto, VendorCreditFilter, VendorCreditListItemViewModel>
{
    #region Services
    /// <summary>
    /// Used only to get the display name of the synthetic "no tag" entry that LoadVendorCreditTags
    /// appends.
    /// </summary>
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    /// <summary>
    /// Opens the vendor credit editor and the item receipt dialog; the landed cost, import and
    /// bulk-save dialogs go through _navigationExplorer instead, which is a separate constructor
    /// argument of the same type.
    /// </summary>
    private readonly NavigationExplorer _explorer;
    /// <summary>
    /// Same object the base class receives as its service; used here for delete, status counters,
    /// tag counters and attention reason counters, all driven by Filter.
    /// </summary>
    private readonly VendorCreditService _vendorCreditService;
    private readonly VendorCreditReportService _vendorCreditReportService;
    private readonly VendorService _vendorService;
    private readonly UserSettings _userSettings;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly LabelService _labelService;
    /// <summary>
    /// Loads sync statuses for the rows of the page that was just loaded (see ActionAfterLoad).
    /// </summary>
    private readonly SyncEntityManager _syncEntityManager;
    /// <summary>
    /// Parses the uploaded Excel file into VendorCreditItemExcelInfo rows for ImportVendorCredits.
    /// </summary>
    private readonly IExcelHelper _excelHelper;
    private readonly DialogHelper _dialogHelper;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    private readonly VendorCreditMapper _vendorCreditMapper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly SecurityManager _securityManager;
    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    /// <summary>
    /// Writes tag assignments chosen in the assign-tag dialog.
    /// </summary>
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    /// <summary>
    /// Opens the task list of the focused credit.
    /// </summary>
    private readonly UserTaskProvider _userTaskProvider;

    #endregion

    #region Constructors

    /// <summary>
    /// Dependencies are injected and stored; nothing is loaded here. The detail panels are only
    /// stored, and InitializeInternal initializes them. The service argument goes to the base list
    /// class and is also kept as _vendorCreditService.
    /// </summary>
    public VendorCreditListViewModel(ViewParams viewParams,
        VendorCreditService service,
        VendorCreditReportService vendorCreditReportService,
        NavigationExplorer explorer,
        VendorService vendorService,
        UserSettings userSettings,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        NavigationManager navigationManager,
        BrandService brandService,
        CategoryService categoryService,
        CompanySettingsProvider companySettingsProvider,
        LabelService labelService,
        SyncEntityManager syncEntityManager,
        VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
        IExcelHelper excelHelper,
        DialogHelper dialogHelper,
        OrderBulkActionStatusService orderBulkActionStatusService,
        VendorCreditMapper vendorCreditMapper,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        PurchaseOrderItemsListDetailedPanelViewModel purchaseOrderItemsListDetailedPanelViewModel,
        ContainerLoadOrderItemsListDetailedPanelViewModel containerLoadOrderItemsListDetailedPanelViewModel,
        ShipOrderItemsListDetailedPanelViewModel shipOrderItemsListDetailedPanelViewModel,
        BillItemsListDetailedPanelViewModel billItemsListDetailedPanelViewModel,
        SecurityManager securityManager,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        DocumentTagWorkflowService documentTagWorkflowService,
        WebPortalNavigationHelper webPortalNavigationHelper,
        UserTaskProvider userTaskProvider,
        IFormBuilderSettingsManager formBuilderSettingsManager)  : base(viewParams, service, navigationManager, messenger)
    {
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _explorer = explorer;
        _vendorService = vendorService;
        _vendorCreditService = service;
        _vendorCreditReportService = vendorCreditReportService;
        _userSettings = userSettings;
        // ColumnSelector is a base-class property; InitColumnPicker calls Init on it, so it has to
        // be assigned here before the picker is set up.
        ColumnSelector = columnSelector;
        _brandService = brandService;
        _categoryService = categoryService;
        _companySettingsProvider = companySettingsProvider;
        _labelService = labelService;
        _syncEntityManager = syncEntityManager;
        _excelHelper = excelHelper;
        _dialogHelper = dialogHelper;
        _orderBulkActionStatusService = orderBulkActionStatusService;
        _vendorCreditMapper = vendorCreditMapper;
        _messageDialog = messageDialog;
        // The quick view panel follows the selected row while it is visible (see
        // OnSelectedModelChanged); DestroyInternal destroys it and sets it to null.
        VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
        _navigationExplorer = navigationExplorer;
        PurchaseOrderItemsListDetailedPanel = purchaseOrderItemsListDetailedPanelViewModel;
        ContainerLoadOrderItemsListDetailedPanel = containerLoadOrderItemsListDetailedPanelViewModel;
        ShipOrderItemsListDetailedPanel = shipOrderItemsListDetailedPanelViewModel;
        BillItemsListDetailedPanel = billItemsListDetailedPanelViewModel;
        _securityManager = securityManager;
        _documentTagService = documentTagService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _documentTagWorkflowService = documentTagWorkflowService;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _userTaskProvider = userTaskProvider;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Feeds the vendor picker one page at a time; the bool result reports whether the page held
    /// any vendors.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public DelegateCommand CreateReceiptCommand => GetCommand(() => CreateReceiptCommand, CreateReceipt);

    /// <summary>
    /// Both export commands share SaveVendorCreditsExcelReportInternal and differ only in whether
    /// item lines go into the workbook.
    /// </summary>
    public DelegateCommand SaveVendorCreditsExcelReportCommand => GetCommand(() => SaveVendorCreditsExcelReportCommand, SaveVendorCreditsExcelReport);

    public DelegateCommand SaveVendorCreditsExcelReportWithItemsCommand => GetCommand(() => SaveVendorCreditsExcelReportWithItemsCommand, SaveVendorCreditsExcelReportWithItems);

    /// <summary>
    /// Parses an Excel file and passes the valid rows to the bulk-save dialog.
    /// </summary>
    public SimpleAsyncDelegateCommand ImportVendorCreditsCommand => GetAsyncCommand(() => ImportVendorCreditsCommand, ImportVendorCredits);

    /// <summary>
    /// The row comes from the command parameter, not from SelectedModel, so a tag can be assigned
    /// from a row's own button.
    /// </summary>
    public AsyncDelegateCommand<VendorCreditListItemViewModel> AssignTagToRowCommand => GetAsyncCommand(() => AssignTagToRowCommand, AssignTagToRow);

    /// <summary>
    /// Both attention commands end by reloading the attention reasons and running the search again.
    /// </summary>
    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);

    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

    /// <summary>
    /// The parameter is the task shown in a row; entries without an Id are ignored.
    /// </summary>
    public DelegateCommand OpenTaskInWebCommand => GetCommand<INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

    /// <summary>
    /// The parameter is a route id; null is ignored.
    /// </summary>
    public DelegateCommand OpenRouteCommand => GetCommand<long?>(() => OpenRouteCommand, OpenRoute);

    public DelegateCommand OpenUserTasksCommand => GetCommand(() => OpenUserTasksCommand, OpenUserTasks);

    #endregion

    public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// Shows the focused credit in the quick view panel; nothing happens when no row with an Id is
    /// focused.
    /// </summary>
    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    /// <summary>
    /// Opens landed cost with the checked credits as source orders and no item lines.
    /// </summary>
    public DelegateCommand AddLandedCostCommand => GetCommand(() => AddLandedCostCommand, AddLandedCost);

    /// <summary>
    /// The four item commands open picker panels; each panel's Saved event then opens landed cost
    /// with the picked lines.
    /// </summary>
    public DelegateCommand AddPurchaseOrderItemsCommand => GetCommand(() => AddPurchaseOrderItemsCommand, AddPurchaseOrderItems);

    public DelegateCommand AddBillItemsCommand => GetCommand(() => AddBillItemsCommand, AddBillItems);

    public DelegateCommand AddContainerLoadOrderItemsCommand => GetCommand(() => AddContainerLoadOrderItemsCommand, AddContainerLoadOrdersItems);

    public DelegateCommand AddShipOrderOrderItemsCommand => GetCommand(() => AddShipOrderOrderItemsCommand, AddShipOrderItems);

    /// <summary>
    /// The private setters let DestroyInternal set the panels to null after unsubscribing from
    /// them.
    /// </summary>
    public PurchaseOrderItemsListDetailedPanelViewModel PurchaseOrderItemsListDetailedPanel { get; private set; }
    public ContainerLoadOrderItemsListDetailedPanelViewModel ContainerLoadOrderItemsListDetailedPanel { get; private set; }
    public ShipOrderItemsListDetailedPanelViewModel ShipOrderItemsListDetailedPanel { get; private set; }
    public BillItemsListDetailedPanelViewModel BillItemsListDetailedPanel { get; private set; }

    #region Search Filter

    /// <summary>
    /// Written only by CheckSelection and ClearFilter; SelectAll exposes it read-only for binding,
    /// and each write is followed by a manual change notification.
    /// </summary>
    private bool _selectAll;
    public bool SelectAll => _selectAll;

    private string _number;

    public string Number
    {
        get => _number;
        set { _number = value; RaisePropertyChanged(() => Number); }
    }

    private DateRange _returnDateRange;

    public DateRange ReturnDateRange
    {
        get => _returnDateRange;
        set { _returnDateRange = value; RaisePropertyChanged(() => ReturnDateRange); }
    }

    private decimal? _amount;

    public decimal? Amount
    {
        get => _amount;
        set { _amount = value; RaisePropertyChanged(() => Amount); }
    }

    private VendorCreditStatus _selectedStatus;

    /// <summary>
    /// Changing the status tab starts a search at once, while the other filter fields wait for an
    /// explicit search.
    /// </summary>
    public VendorCreditStatus SelectedStatus
    {
        get => _selectedStatus;
        set
        {
            _selectedStatus = value;
            RaisePropertyChanged(() => SelectedStatus);
            // The search is started without being awaited, so the setter returns right away and
            // this setter does not observe any error from the search.
            Search().Forget();
        }
    }

    /// <summary>
    /// Filled by SearchVendorsByName: the first page replaces the collection and later pages are
    /// appended to it.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set { _vendors = value; RaisePropertyChanged(() => Vendors); }
    }

    private VendorListDto _selectedVendor;

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
    }

    private string _vendorPhone;

    public string VendorPhone
    {
        get => _vendorPhone;
        set { _vendorPhone = value; RaisePropertyChanged(() => VendorPhone); }
    }

    #endregion

    #region Counters

    /// <summary>
    /// Set to an empty instance by InitCounters and replaced by the server result in
    /// RefreshCounters.
    /// </summary>
    private VendorCreditCounters _counters;

    public VendorCreditCounters Counters
    {
        get => _counters;
        set { _counters = value; RaisePropertyChanged(() => Counters); }
    }
    /// <summary>
    /// Holds the active vendor credit tags plus one synthetic entry with Id -1 that filters for
    /// credits without a tag.
    /// </summary>
    private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
    private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
    /// <summary>
    /// ClearFilter resets these flags to false; ApplySearchParams copies them into the Filter.
    /// </summary>
    private bool _attentionNeededOnly;
    private bool _noAttentionNeededOnly;

    public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags
    {
        get => _tags;
        set { _tags = value; RaisePropertyChanged(() => Tags); }
    }
    public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
    {
        get => _attentionNeededReasons;
        set { _attentionNeededReasons = value; RaisePropertyChanged(() => AttentionNeededReasons); }
    }
    public bool AttentionNeededOnly => _attentionNeededOnly;
    public bool NoAttentionNeededOnly => _noAttentionNeededOnly;

    #endregion

    #region no items

    /// <summary>
    /// Text shown when a search returns no credits.
    /// </summary>
    public override string NoItemsMessage => Dictionary.l_creditsNotFound;

    #endregion

    #region model binding

    /// <summary>
    /// The value is stored in the shared user settings. A change made there, from this screen or
    /// elsewhere, reaches UserSettings_PropertyChanged, which raises the ViewAll change and reloads
    /// the data.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableRangeCollection<LabelDto> _labels;
    /// <summary>
    /// A plain List, so only replacing the whole list raises a change notification; ClearFilter
    /// clears it that way.
    /// </summary>
    private List<LabelDto> _selectedLabels;

    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(() => Brands); }
    }
    public ObservableCollection<NameDescriptionDto> Categories
    {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(() => Categories); }
    }
    public ObservableCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
    }
    public ObservableCollection<NameDescriptionDto> SelectedCategories
    {
        get => _selectedCategories;
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
    }
    public ObservableRangeCollection<LabelDto> Labels
    {
        get => _labels;
        set { _labels = value; RaisePropertyChanged(() => Labels); }
    }
    public List<LabelDto> SelectedLabels
    {
        get => _selectedLabels;
        set { _selectedLabels = value; RaisePropertyChanged(() => SelectedLabels); }
    }

    /// <summary>
    /// Set from company settings during initialization; the Brand column's visibility callback and
    /// the brand filter loading both read it.
    /// </summary>
    public bool UseBrands { get; set; }
    public bool UseCategories { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// SelectAll is true only when every row is selected. An empty list gives false.
    /// </summary>
    public void CheckSelection()
    {
        // Null means no search has filled the list yet, and SelectAll keeps its last value.
        if (Items == null) return;

        // The Count check matters because All returns true on an empty sequence. With 3 rows and 2
        // checked the result is false; with all 3 checked it is true; with 0 rows it is false.
        _selectAll = Items.Count > 0 && Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// Builds the nine list columns. Each entry is a fresh instance resolved from the container,
    /// and the list is handed to the shared column selector under the "VendorCreditListColumns"
    /// key.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
            var columns = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Credit #", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Vendor", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Reference #", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Status", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Return Date", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total", true);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The visibility test is passed as a delegate, not as a value, so the column reads
            // UseBrands each time the picker calls it, including after InitializeInternal has set
            // it.
            item.Map("Brand", true, ShowBrandColumn);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Category", true, ShowCategoryColumn);
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Tag", true);
            columns.Add(item);

            // The method returns whatever the column selector's Init returns.
            return await ColumnSelector.Init(columns, "VendorCreditListColumns", true);
    }

    /// <summary>
    /// Order matters. The base runs first, then each detail panel is initialized in turn before
    /// messages are registered, so an incoming message never finds an uninitialized panel. The
    /// filter lists and tags are loaded afterwards.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        await VendorCreditQuickViewDetailedPanel.Initialize();
        await PurchaseOrderItemsListDetailedPanel.Initialize();
        await BillItemsListDetailedPanel.Initialize();
        await ContainerLoadOrderItemsListDetailedPanel.Initialize();
        await ShipOrderItemsListDetailedPanel.Initialize();

        // Saved and created credits both go to ApproveCredit, which only runs the search again.
        Messenger.Register<VendorCreditModel>(EventMessageTypes.USER_SAVED_VENDORCREDIT_MODEL, ApproveCredit, this);
        Messenger.Register<VendorCreditModel>(EventMessageTypes.USER_CREATED_VENDORCREDIT_MODEL, ApproveCredit, this);
        // A credit deleted elsewhere is removed from the loaded rows without a new search.
        Messenger.Register<long?>(EventMessageTypes.DeleteVendorCredit, OnDeleteCredit, this);

        // An empty property name makes the weak event manager forward changes to any property of
        // the settings, and the weak subscription does not keep this view model alive.
        PropertyChangedEventManager.AddHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);

        #region Filter info

        // The company settings decide whether the brand and category filters exist. When a flag is
        // off, the matching list is not loaded and stays null.
        var setting = await _companySettingsProvider.Get();
        UseBrands = setting.VendorUseBrands;
        RaisePropertyChanged(() => UseBrands);
        UseCategories = setting.VendorUseCategories;
        RaisePropertyChanged(() => UseCategories);

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();
            Brands = new ObservableCollection<BrandDto>(brands);
        }

        if (UseCategories)
        {
            // The two false arguments are passed through as given; the result fills the category
            // filter.
            var categories = await _categoryService.GetAll(false, false);
            Categories = new ObservableCollection<NameDescriptionDto>(categories);
        }

        // Labels are loaded whether or not brands and categories are enabled.
        var labels = await _labelService.GetAll();
        Labels = new ObservableRangeCollection<LabelDto>(labels);

        // Tags and reasons are awaited before their counters are refreshed, because both refresh
        // methods return early on a null or empty collection.
        await LoadVendorCreditTags();
        await LoadAttentionNeededReasons();
        // The counters load in the background, so initialization finishes without waiting for them
        // and uses whatever Filter holds at that moment.
        RefreshTagCounters().Forget();
        RefreshAttentionNeededReasonCounters().Forget();

        #endregion

        // The column selector is refreshed after UseBrands and UseCategories are known, so the
        // Brand and Category visibility callbacks see the final values.
        if (ColumnSelector != null) ColumnSelector.Refresh();

        return true;
    }

    /// <summary>
    /// DestroyInternal removes the Saved handlers and the label registration added here, so the two
    /// methods must stay paired.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();

        PurchaseOrderItemsListDetailedPanel.Saved.Add(PurchaseOrderItemsListDetailedPanelViewModel_Saved);
        BillItemsListDetailedPanel.Saved.Add(BillItemsListDetailedPanelViewModel_Saved);
        ContainerLoadOrderItemsListDetailedPanel.Saved.Add(ContainerLoadOrderItemsListDetailedPanelViewModel_Saved);
        ShipOrderItemsListDetailedPanel.Saved.Add(ShipOrderItemsListDetailedPanelViewModelOnSaved);

        // A label created from a label selector editor elsewhere triggers a reload of the label
        // filter list.
        Messenger.Register<LabelDto>(EventMessageTypes.LabelAddedFromLabelSelectorEditorControl, LabelAdded, this);
    }

    /// <summary>
    /// The whole label list is fetched again and replaces Labels; the argument is not inserted into
    /// the list.
    /// </summary>
    private async Task LabelAdded(LabelDto arg)
    {
        var labels = await _labelService.GetAll();
        Labels = new ObservableRangeCollection<LabelDto>(labels);
    }

    /// <summary>
    /// Only the page that was just loaded gets its sync statuses. For example, Skip 50 and Take 50
    /// over 100 loaded rows selects rows 50 to 99. Rows that do not implement ISyncEntityViewModel
    /// are filtered out.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        var items = Items
            .Skip((int)Filter.Skip)
            .Take((int)Filter.Take)
            .OfType<ISyncEntityViewModel>()
            .ToList();
        await _syncEntityManager.LoadStatuses(items);
    }

    /// <summary>
    /// While the quick view panel is open, it follows the new selection; when the panel is hidden
    /// or null, nothing extra happens.
    /// </summary>
    protected override void OnSelectedModelChanged()
    {
        base.OnSelectedModelChanged();
        if ((VendorCreditQuickViewDetailedPanel?.IsVisiblePanel ?? false))
        {
            ShowQuickView();
        }
    }

    /// <summary>
    /// Rows are matched by Id. If the deleted credit is not among the loaded rows, neither the list
    /// nor the counters change.
    /// </summary>
    private void OnDeleteCredit(long? customerCreditId)
    {
        var delete = Items.FirstOrDefault(c => c.Id == customerCreditId);

        if (delete != null)
        {
            Items.Remove(delete);
            RefreshCounters().Forget();
        }
    }

    protected override void InitCounters()
    {
        Counters = new VendorCreditCounters();
    }

    /// <summary>
    /// Runs before a search or counter load, so the services see the current field values. Amount
    /// is sent as text through ToString, and the status is sent as a one-element list.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Number = Number;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.VendorPhone = VendorPhone;
        Filter.Amount = Amount?.ToString();
        Filter.ReturnDateFrom = ReturnDateRange?.StartDate;
        Filter.ReturnDateTo = ReturnDateRange?.EndDate;
        Filter.Statuses = new List<VendorCreditStatus> { SelectedStatus };
        Filter.ViewAll = ViewAll;
        // Entries without an Id are dropped. A null selection gives a null list rather than an
        // empty one.
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.LabelIds = SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // Only checked tags count, and the synthetic "no tag" entry sends Id -1 along with any
        // real tag ids.
        Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList();
        // AttentionNeededReasonIds: thu thập ID từ các reason đang được chọn (checked) và có giá trị hợp lệ
        Filter.AttentionNeededReasonIds = AttentionNeededReasons?
            .Where(x => x.Selected && x.Value?.Id != null)
            .Select(x => x.Value.Id.Value)
            .ToList();
        // Both attention flags are sent as they are; nothing here stops both from being true at
        // once.
        Filter.AttentionNeededOnly = AttentionNeededOnly;
        Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;
    }

    /// <summary>
    /// Needs a focused row with an Id. After the user confirms with Yes, the credit is deleted on
    /// the server and the data is reloaded; any other answer leaves everything as it is.
    /// </summary>
    protected override async Task Delete()
    {
        if (SelectedModel?.Id == null)
            return;

        if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            await _vendorCreditService.Delete(SelectedModel.Id.Value);
            await RefreshData();
        }
    }

    /// <summary>
    /// Resets every filter field, then runs a single search at the end, so the resets do not each
    /// start a search. SelectedStatus is not reset, so the current status tab stays in place.
    /// </summary>
    protected override async Task ClearFilter()
    {
        Number = null;
        SelectedVendor = null;
        VendorPhone = null;
        Amount = null;
        ReturnDateRange = null;
        SelectedBrands = new ObservableCollection<BrandDto>();
        SelectedCategories = new ObservableCollection<NameDescriptionDto>();
        SelectedLabels = new List<LabelDto>();
        if (Tags != null) foreach (var t in Tags) t.Selected = false;
        // Backing fields are written directly because the properties are read-only, and the change
        // is then raised by name.
        _attentionNeededOnly = false;
        RaisePropertyChanged(nameof(AttentionNeededOnly));
        _noAttentionNeededOnly = false;
        RaisePropertyChanged(nameof(NoAttentionNeededOnly));
        // Bỏ chọn check tất cả các AttentionNeededReasons đang được check 
        if (AttentionNeededReasons != null) foreach (var r in AttentionNeededReasons) { r.Selected = false; }
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));
        await Search(true);
    }

    /// <summary>
    /// After the base handling, the vendor credit editor is opened through _explorer.
    /// </summary>
    protected override void ShowEditDialog()
    {
        base.ShowEditDialog();
        _explorer.ShowVendorCredit();
    }

    /// <summary>
    /// The status counters are awaited. The tag and attention reason counters are started without
    /// waiting and reuse the same Filter.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        Counters = await _vendorCreditService.LoadCounters(Filter);
        RefreshTagCounters().Forget();
        RefreshAttentionNeededReasonCounters().Forget();
    }

    /// <summary>
    /// Each DTO becomes a row view model, and each row gets a back-reference to this list view
    /// model through ParentViewModel.
    /// </summary>
    protected override IEnumerable<VendorCreditListItemViewModel> MapSearchResultToItems(IEnumerable<VendorCreditListItemDto> items)
    {
        var result = items.Select(item => new VendorCreditListItemViewModel(item)).ToList();
        foreach (var i in result) i.ParentViewModel = this;
        return result;
    }

    /// <summary>
    /// Each panel is unsubscribed before it is destroyed and then set to null, so a late Saved
    /// event cannot reach this view model. The base cleanup runs last.
    /// </summary>
    protected override void DestroyInternal()
    {
        if (VendorCreditQuickViewDetailedPanel != null)
        {
            VendorCreditQuickViewDetailedPanel.Destroy();
            VendorCreditQuickViewDetailedPanel = null;
        }

        if (PurchaseOrderItemsListDetailedPanel != null)
        {
            PurchaseOrderItemsListDetailedPanel.Saved.Remove(PurchaseOrderItemsListDetailedPanelViewModel_Saved);
            PurchaseOrderItemsListDetailedPanel.Destroy();
            PurchaseOrderItemsListDetailedPanel = null;
        }

        if (BillItemsListDetailedPanel != null)
        {
            BillItemsListDetailedPanel.Saved.Remove(BillItemsListDetailedPanelViewModel_Saved);
            BillItemsListDetailedPanel.Destroy();
            BillItemsListDetailedPanel = null;
        }
        if (ContainerLoadOrderItemsListDetailedPanel != null)
        {
            ContainerLoadOrderItemsListDetailedPanel.Saved.Remove(ContainerLoadOrderItemsListDetailedPanelViewModel_Saved);
            ContainerLoadOrderItemsListDetailedPanel.Destroy();
            ContainerLoadOrderItemsListDetailedPanel = null;
        }
        if (ShipOrderItemsListDetailedPanel != null)
        {
            ShipOrderItemsListDetailedPanel.Saved.Remove(ShipOrderItemsListDetailedPanelViewModelOnSaved);
            ShipOrderItemsListDetailedPanel.Destroy();
            ShipOrderItemsListDetailedPanel = null;
        }

        // Undoes the label message registration from AttachEvents and the settings subscription
        // from InitializeInternal.
        Messenger.Unregister(EventMessageTypes.LabelAddedFromLabelSelectorEditorControl, this);
        PropertyChangedEventManager.RemoveHandler(_userSettings, UserSettings_PropertyChanged, string.Empty);
        base.DestroyInternal();
    }

    /// <summary>
    /// The panel leaves the picked lines in ViewParams under "OutputParameter". The handler acts
    /// only when a value of the expected list type is there. It then packs those lines together
    /// with the checked credits as source orders into "InputParameter" and opens landed cost. When
    /// no matching value is there, nothing happens.
    /// </summary>
    private void ShipOrderItemsListDetailedPanelViewModelOnSaved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<ShipOrderItemListDto>>("OutputParameter"))
        {
            var result = ViewParams.Get<IList<ShipOrderItemListDto>>("OutputParameter");

            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = GetSourceOrders(),
                ShipOrderItems = result.ToList()
            };

            _navigationExplorer.ShowLandedCost();
        }
    }

    /// <summary>
    /// Same flow as the ship order handler, with purchase order lines placed in PurchaseItems.
    /// </summary>
    private void PurchaseOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<PurchaseOrderItemListItemDto>>("OutputParameter"))
        {
            var result = ViewParams.Get<IList<PurchaseOrderItemListItemDto>>("OutputParameter");

            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = GetSourceOrders(),
                PurchaseItems = result.ToList()
            };

            _navigationExplorer.ShowLandedCost();
        }
    }

    /// <summary>
    /// Same flow, with bill lines placed in BillItems.
    /// </summary>
    private void BillItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<BillItemListItemDto>>("OutputParameter"))
        {
            var result = ViewParams.Get<IList<BillItemListItemDto>>("OutputParameter");

            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = GetSourceOrders(),
                BillItems = result.ToList()
            };

            _navigationExplorer.ShowLandedCost();
        }
    }
    /// <summary>
    /// Same flow, with container load order lines placed in ContainerLoadOrderItems.
    /// </summary>
    private void ContainerLoadOrderItemsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<ContainerLoadOrderItemListItemModel>>("OutputParameter"))
        {
            var result = ViewParams.Get<IList<ContainerLoadOrderItemListItemModel>>("OutputParameter");

            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = GetSourceOrders(),
                ContainerLoadOrderItems = result.ToList()
            };

            _navigationExplorer.ShowLandedCost();
        }
    }

    /// <summary>
    /// Landed cost opens with the checked credits as source orders and no item lines.
    /// </summary>
    private void AddLandedCost()
    {
        ViewParams["InputParameter"] = new LandedCostInputParameter
        {
            SourceOrders = GetSourceOrders(),
        };

        _navigationExplorer.ShowLandedCost();
    }

    /// <summary>
    /// Uses checked rows that have an Id. For example, a checked row with Id 5 and number 5 and an
    /// unchecked row give one NameDto with Id 5, Name 5 and type VendorCredit. A null Items gives
    /// an empty list.
    /// </summary>
    private List<NameDto> GetSourceOrders()
    {
        if (Items == null)
            return new List<NameDto>();

        var sourceOrders = new List<NameDto>();
        var selectedItems = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

        foreach (var item in selectedItems)
        {
            sourceOrders.Add(new NameDto
            {
                Id = item.Id,
                Name = item.Number,
                BusinessObjectType = BusinessObjectType.VendorCredit,
            });
        }

        return sourceOrders;
    }

    /// <summary>
    /// Any settings property change is treated as a possible ViewAll change: the binding is
    /// refreshed and the data is reloaded without being awaited.
    /// </summary>
    private void UserSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(() => ViewAll);
        RefreshData().Forget();
    }

    /// <summary>
    /// Searches active vendors by the typed name. Skip 0 marks the first page, which replaces the
    /// list; later pages are appended. Returning false tells the picker that no vendors came back.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active, null, null, false, false));

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            // Appending relies on an earlier Skip 0 call having created Vendors.
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private bool ShowBrandColumn() => UseBrands;

    private bool ShowCategoryColumn() => UseCategories;

    /// <summary>
    /// "Id" is cleared so the receipt dialog opens a new receipt. When a row is focused, its credit
    /// id is passed in VendorCreditIds; otherwise this method sets no input parameter before
    /// opening the dialog.
    /// </summary>
    private void CreateReceipt()
    {
        ViewParams["Id"] = null;
        if (SelectedModel != null)
        {
            ViewParams["InputParameter"] = new ItemReceiptParamModel
            {
                VendorCreditIds = new List<long> { SelectedModel.Id.Value }
            };
        }
        _explorer.ShowItemReceiptDialog();
    }

    private void SaveVendorCreditsExcelReport()
    {
        SaveVendorCreditsExcelReportInternal(false).Forget();
    }

    private void SaveVendorCreditsExcelReportWithItems()
    {
        SaveVendorCreditsExcelReportInternal(true).Forget();
    }

    /// <summary>
    /// Asks for the target file first and returns if the dialog is cancelled. It then builds the
    /// report on the server from the current Filter, writes the stream to the chosen file and shows
    /// it through the dialog helper.
    /// </summary>
    private async Task SaveVendorCreditsExcelReportInternal(bool showItems)
    {
        var saveFileDialog = new Microsoft.Win32.SaveFileDialog { FileName = "Credit Report", Filter = "(.xlsx)|*.xlsx" };
        var result = saveFileDialog.ShowDialog();

        if (result != true)
            return;

        Stream vendorCreditReportStream;
        // The busy indicator is turned off in finally, so a failed report request does not leave
        // the screen blocked.
        Wait(true);
        try
        {
            // Selected rows are exported; with none selected, every credit of the current filter
            // is.
            vendorCreditReportStream = await _vendorCreditReportService.CreateVendorCreditsListExcelReport(new VendorCreditReportFilter
            {
                ObjectFilter = Filter,
                ReportType = OMS.Models.Shared.Item.Filters.ReportExportType.Excel,
                SelectedIds = Items?.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
                ShowItems = showItems
            });
        }
        finally
        {
            Wait(false);
        }

        // A null stream means the server returned nothing to export. The user is told, and no file
        // is written.
        if (vendorCreditReportStream == null)
        {
            _messageDialog.Show(Dictionary.l_ExportEmpty, MessageType.Info);
            return;
        }

        await using var file = File.Create(saveFileDialog.FileName);
        // The stream is rewound when it can seek, so the copy starts at its beginning and not
        // wherever the stream was left.
        if (vendorCreditReportStream.CanSeek)
        {
            vendorCreditReportStream.Seek(0, SeekOrigin.Begin);
        }
        await vendorCreditReportStream.CopyToAsync(file);

        // Runs only after the copy has finished; the file handle is released when the method ends.
        _dialogHelper.ShowDialog(saveFileDialog.FileName);
    }

    private async Task ImportVendorCredits()
    {
        // The chosen file is parsed against the vendor credit columns; a cancelled or failed
        // upload stops here.
        var parsed = await _excelHelper.UploadFile<VendorCreditItemExcelInfo>(ExcelUploadObjectType.VendorCredit);
        if (parsed?.Result == null)
            return;

        // Rows the parser flagged are reported first; the rest still go to the bulk save.
        if (parsed.Result.Any(x => x.Error))
        {
            ViewParams["InputModel"] = new OMS.Models.Shared.Dictionaries.ImportMessage.ImportMessageModel
            {
                Type = ExcelUploadObjectType.VendorCredit,
                ErrorMessage = Dictionary.m_VendorCreditsImportWarningMessage,
                BaseErrorMessage = Dictionary.m_BaseVendorCreditsImportWarningMessage,
                ImportResult = parsed.Result
            };
            _navigationExplorer.ShowImportMessageDialog();
        }

        // Only rows without a parse error go into the bulk save. A missing return date becomes
        // today's date; for example, a row with a blank date gets DateTime.Today.
        var credits = parsed.Result.Where(x => !x.Error).Select(x => new BulkCreateVendorCreditsModel
        {
            Vendor = x.Vendor,
            VendorId = x.VendorId,
            CreditNumber = x.CreditNumber,
            ReferenceNumber = x.ReferenceNumber,
            CreditId = x.CreditId,
            ReturnDate = x.ReturnDate ?? DateTime.Today,
            Warehouse = x.Warehouse,
            WarehouseId = x.WarehouseId,
            ItemName = x.ItemName,
            ItemId = x.ItemId,
            ItemUnitOfMeasureId = x.ItemUnitOfMeasureId,
            ItemQty = x.ItemQty,
            ItemLocation = x.ItemLocation,
            ItemLocationId = x.ItemLocationId,
            ItemCost = x.ItemCost,
            Account = x.Account,
            AccountId = x.AccountId,
            ExpenseAmount = x.ExpenseAmount,
            QbId = x.QbId,
            QbSyncToken = x.QbSyncToken
        }).ToList();

        // Zero remaining rows stops the import here, even after the warning dialog has listed the
        // failed rows.
        if (credits.Count == 0)
        {
            _messageDialog.Show(Dictionary.l_NoDataToImport, MessageType.Error);
            return;
        }

        // The bulk save dialog reads the rows and its action id from ViewParams and creates the
        // credits with a progress bar.
        ViewParams["InputModel"] = credits;
        // A new Guid is created for each import, so each bulk save gets its own id.
        ViewParams["InputParameter"] = Guid.NewGuid();
        _navigationExplorer.ShowBulkSaveVendorCreditsDialog();

        // The list is searched again once the dialog call returns.
        await Search();
    }

    /// <summary>
    /// Offers only inventory and assembly items from purchase orders that are pending receipt or
    /// pending billing.
    /// </summary>
    private void AddPurchaseOrderItems()
    {
        PurchaseOrderItemsListDetailedPanel.Show(new PurchaseOrderItemsListDetailedPanelModel
        {
            ItemTypes = new List<ItemType> { ItemType.InventoryItem, ItemType.AssemblyItem },
            PurchaseOrderStatuses = new List<PurchaseOrderStatus> { PurchaseOrderStatus.PendingReceipt, PurchaseOrderStatus.PendingBilling }
        });
    }

    /// <summary>
    /// Offers inventory and assembly items from bills in the custom, pending approve, pending or
    /// partially paid states.
    /// </summary>
    private void AddBillItems()
    {
        BillItemsListDetailedPanel.Show(new BillItemsListDetailedPanelModel
        {
            ItemTypes = new List<ItemType> { ItemType.InventoryItem, ItemType.AssemblyItem },
            BillStatuses = new List<BillType> { BillType.Custom, BillType.PendingApprove, BillType.Pending, BillType.PartiallyPaid },
        });
    }

    /// <summary>
    /// Offers inventory and assembly items only; no order status is passed.
    /// </summary>
    private void AddContainerLoadOrdersItems()
    {
        ContainerLoadOrderItemsListDetailedPanel.Show(new ContainerLoadOrderItemsListDetailedPanelModel()
        {
            ItemTypes = new List<ItemType>() { ItemType.InventoryItem, ItemType.AssemblyItem }
        });
    }

    private void AddShipOrderItems()
    {
        ShipOrderItemsListDetailedPanel.Show(new ShipOrderItemsListDetailedPanelModel()
        {
            ItemTypes = new List<ItemType>() { ItemType.InventoryItem, ItemType.AssemblyItem }
        });
    }

    /// <summary>
    /// Builds new tag entries each time, so earlier checked states are not carried over. Inactive
    /// tags are skipped, and a null result is treated as an empty list.
    /// </summary>
    private async Task LoadVendorCreditTags()
    {
        var tags = await _documentTagService.GetAll(BusinessObjectType.VendorCredit);

        Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(
            (tags ?? new List<DocumentTagDto>())
                .Where(t => t.Inactive != true)
                .Select(t => new SelectableViewModel<DocumentTagDto>
                {
                    Value = t,
                    IsNotNeedRefresh = true
                }).ToList())
            {
            // The collection initializer runs Add after the constructor has copied the real tags,
            // so the -1 "no tag" entry always comes last.
            new SelectableViewModel<DocumentTagDto>
            {
                Value = new DocumentTagDto { Id = -1, Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.VendorCredit), BusinessObjectType = BusinessObjectType.VendorCredit },
                IsNotNeedRefresh = true,
            }
        };
    }

    private async Task LoadAttentionNeededReasons()
    {
        // Take is int.MaxValue, so all reasons for vendor credits arrive in one page.
        var list = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter()
        {
            BusinessObjectType = BusinessObjectType.VendorCredit,
            Skip = 0,
            Take = int.MaxValue
        });

        // A null result gives an empty collection, so RefreshAttentionNeededReasonCounters returns
        // early.
        AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(
            (list ?? new List<AttentionNeededReasonListItemDto>()).Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
            {
                Value = r,
                IsNotNeedRefresh = true
            }).ToList());
    }

    /// <summary>
    /// Server counts are matched to tags by Id, and tags without a count get 0. For example, counts
    /// [{Id 3, Count 7}] set tag 3 to 7 and every other tag, including -1, to 0. A null response
    /// leaves the old counts.
    /// </summary>
    public async Task RefreshTagCounters()
    {
        if (Tags == null || Tags.Count == 0)
            return;

        var tagCounters = await _vendorCreditService.LoadTagCounters(Filter);
        if (tagCounters == null) return;

        foreach (var tag in Tags)
        {
            var counter = tagCounters.FirstOrDefault(c => c.Id == tag.Value?.Id);
            tag.Counter = counter?.Count ?? 0;
        }
    }

    /// <summary>
    /// Works like RefreshTagCounters: counts are matched by Id, reasons without a count show 0, and
    /// a null response leaves the old counts.
    /// </summary>
    public async Task RefreshAttentionNeededReasonCounters()
    {
        if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
            return;

        var attentionNeededReasonCounters = await _vendorCreditService.LoadAttentionNeededReasonCounters(Filter);
        
        if (attentionNeededReasonCounters == null) 
            return;

        foreach (var reason in AttentionNeededReasons)
        {
            var counter = attentionNeededReasonCounters.FirstOrDefault(c => c.Id == reason.Value?.Id);
            reason.Counter = counter?.Count ?? 0;
        }
    }

    /// <summary>
    /// Assign tag to list of ids (several vendor credits)
    /// </summary>
    public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
    {
        // The dialog reads its input from ViewParams "InputModel"; SingleEntityNumber is null when
        // several credits are tagged.
        ViewParams["InputModel"] = new AssignDocumentTagDialogInputModel
        {
            EntityType = BusinessObjectType.VendorCredit,
            EntityIds = ids,
            SingleEntityNumber = singleEntityNumber
        };
        var dialogResult = await new OMS.View.Core.Controls.Dialog.DialogControl<AssignDocumentTagDialogResult>(typeof(OMS.UserControls.DocumentTags.Dialogs.AssignDocumentTagDialog)).ShowDialog();

        // A cancelled dialog or a result without a tag changes nothing.
        if (dialogResult?.Tag == null) return;

        // The tag, the optional task and the complete-linked-tasks choice from the dialog are
        // applied to every id in one call.
        await _documentTagWorkflowService.AssignTag(new OMS.Models.Shared.DocumentTag.AssignDocumentTagModel
        {
            EntityType = BusinessObjectType.VendorCredit,
            EntityIds = ids,
            DocumentTagId = dialogResult.Tag.Id,
            Task = dialogResult.Task,
            CompleteLinkedTasks = dialogResult.CompleteLinkedTasks
        });

        // Other open views are told that vendor credit workflow tags changed, so they can reload
        // them; the tag counters and the list are refreshed here.
        Messenger.Send(EventMessageTypes.RefreshWorkflowTagsToViewForm, BusinessObjectType.VendorCredit);
        await LoadVendorCreditTags();
        await Search();
    }

    /// <summary>
    /// Returns false only for a null row; otherwise it returns true whether or not a tag was
    /// chosen.
    /// </summary>
    private async Task<bool> AssignTagToRow(VendorCreditListItemViewModel row)
    {
        if (row == null) return false;
        await AssignTagInternal(new List<VendorCreditListItemViewModel> { row });
        return true;
    }

    /// <summary>
    /// Rows without an Id are dropped, and nothing happens when none remain.
    /// </summary>
    private async Task AssignTagInternal(IList<VendorCreditListItemViewModel> vendorCredits)
    {
        if (vendorCredits == null || vendorCredits.Count == 0) return;

        var vendorCreditIds = vendorCredits.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        if (vendorCreditIds.Count == 0) return;

        // The credit number is shown only for a single credit. For example, two rows where only
        // one has an Id give one id and that row's number; three rows with Ids give no number.
        var singleEntityNumber = vendorCreditIds.Count == 1 ? vendorCredits.First(x => x.Id.HasValue).Number : null;
        await AssignTagToIds(vendorCreditIds, singleEntityNumber);
    }

    /// <summary>
    /// Acts on the checked rows, not the focused one, and asks the user to confirm before calling
    /// the service.
    /// </summary>
    private async Task MarkNoAttentionNeeded()
    {
        if (Items == null || Items.Count == 0) 
            return;

        var selectedVendorCredits = Items.Where(x => x.Selected).ToList();

        if (selectedVendorCredits.Count == 0) 
            return;

        var vendorCreditIds = selectedVendorCredits.Select(x => x.Id.Value).ToList();
        
        // One credit is named by its number; otherwise the count is shown, for example "from 4
        // vendor credits".
        string confirmationMessage = vendorCreditIds.Count == 1
            ? $"Are you sure you want to remove Attention Needed from Credit {selectedVendorCredits[0].Number}?"
            : $"Are you sure you want to remove Attention Needed from {vendorCreditIds.Count} vendor credits?";

        var confirmation = _messageDialog.Show(confirmationMessage, MessageType.Question, MessageBoxButton.YesNo);
        
        if (confirmation != MessageBoxResult.Yes)
            return;

        if (vendorCreditIds.Count > 0)
        {
            // The attention flag is cleared on every selected credit in one call.
            await _attentionNeededReasonService.MarkNoAttentionNeeded(vendorCreditIds.Select(x => new IdTypeModel(x, BusinessObjectType.VendorCredit)).ToList());
            // Reasons are reloaded and the search rerun, so both the reason list and the rows
            // reflect the cleared flags.
            await LoadAttentionNeededReasons();
            await Search();
        }
    }

    /// <summary>
    /// Opens the mark-attention dialog for the focused credit; the list is refreshed once a reason
    /// is chosen.
    /// </summary>
    private async Task MarkAttentionNeeded()
    {
        // Binds the focused credit's Id to id and returns when there is no focused row or it has
        // no Id.
        if (SelectedModel?.Id is not { } id)
            return;

        // The dialog reads the target credit from "Id" as an id and type pair.
        ViewParams["Id"] = new IdTypeModel(id, BusinessObjectType.VendorCredit);
        // The credit's type and no leftover reason from another screen.
        ViewParams["InputParameter"] = BusinessObjectType.VendorCredit;
        ViewParams["InputModel"] = null;
        var result = await new OMS.View.Core.Controls.Dialog.DialogControl<AttentionNeededReasonDto>(typeof(OMS.UserControls.Dialogs.MarkAttentionNeededDialog)).ShowDialog();

        // A null result means no reason was chosen, and the list is left as it is.
        if (result != null)
        {
            await LoadAttentionNeededReasons();
            await Search();
        }
    }

    /// <summary>
    /// Opens the task list of the focused credit.
    /// </summary>
    private void OpenUserTasks()
    {
        if (SelectedModel?.Id is not { } id)
            return;

        // The credit number is passed along with the id, and the task list is scoped to vendor
        // credits.
        _userTaskProvider.OpenUserTasks(id, SelectedModel.Number, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.VendorCredits);
    }

    /// <summary>
    /// Shows the focused credit in the quick view panel.
    /// </summary>
    private void ShowQuickView()
    {
        if (SelectedModel?.Id is not { } id)
            return;

        // The panel is given only the credit id.
        VendorCreditQuickViewDetailedPanel.Show(id);
    }

    /// <summary>
    /// An approved credit changes its status and counters, so the list is loaded again.
    /// </summary>
    private void ApproveCredit(VendorCreditModel model)
    {
        // The model is not used; any saved or created credit message leads to a new search,
        // started without waiting.
        Search().Forget();
    }

    private void OpenTaskInWeb(INameModel task)
    {
        // Tasks without an Id are ignored.
        if (task?.Id == null)
            return;

        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }

    private void OpenRoute(long? routeId)
    {
        // A null route id is ignored; otherwise the route opens in the web portal.
        if (!routeId.HasValue)
            return;

        _webPortalNavigationHelper.OpenRoute(routeId.Value);
    }

    #endregion
}
