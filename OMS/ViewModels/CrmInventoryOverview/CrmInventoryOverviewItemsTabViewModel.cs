/*
 * Drives a CRM inventory item list: filter fields are copied into a CRMInventoryFilter, search
 * results become row view models, and a selection is tracked across pages in SelectedItems,
 * optionally widened to a mass selection held by FullResultSelection. Row checkbox changes arrive
 * through OnPropertyChanged, which keeps SelectedItems, SelectAll and the mass selection in step
 * and requeries the commands. Commands then get their rows or ids from ResolveSelectedRowsAsync or
 * ResolveSelectedItemIdsAsync and open the offer, bulk pricing, catalog, sale order or purchase
 * order flows, or save MSRP values. Offer and catalog creation first ask whether unsaved case
 * price edits should also become the items' regular price A. Excel, PDF and Outlook exports clone
 * the filter, add on-screen row values and manual lots, and write under a unique name in the
 * export directory.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using OMS.Core;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.SaleOrder;
using OMS.ViewModels;
using OMS.Remote.Services;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Shared.Common.Columns;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Email.Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Managers.Email.OutlookDraft;
using OMS.Models.Shared.Filter.Item;
using OMS.Remote.Services.Crm;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Customer;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Reports.DataSources.CrmItems;
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.Remote.Services.Item;
using OMS.Measurements;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using OMS.ViewModels.CrmInventoryOverview.Models;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Pricing;
using NLog;
using OMS.ViewModels.Core.Helpers;
using OMS.Remote.Services.Customer;
using OMS.Domain.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Item;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.CrmInventoryOverview;

public partial class CrmInventoryOverviewItemsTabViewModel : ListViewModel<CRMInventoryItemDto, CRMInventoryFilter, CrmInventoryOverviewItemsTabItemViewModel>
{
    #region Services

    private readonly NavigationExplorer _navigationExplorer;
    private readonly CrmInventoryReportService _crmInventoryReportService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly SaleOrderService _saleOrderService;
    private readonly CRMInventoryService _crmInventoryService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly CustomerService _customerService;
    private readonly ColorSelectorService _colorSelectorService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    /// <summary>
    /// Taken from loggerFactory.Logger in the constructor; the catalog flow logs a failed price A
    /// save through it.
    /// </summary>
    private readonly Logger _log;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly FileStorageService _fileStorageService;
    private readonly MessageDialog _messageDialog;
    private readonly EmailManager _sendEmailManager;
    /// <summary>
    /// Kept besides _log because SendToOutlook logs the Outlook-unavailable error through
    /// _loggerFactory.Logger directly.
    /// </summary>
    private readonly LoggerFactory _loggerFactory;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly OfferCatalogService _offerCatalogService;
    private readonly ItemService _itemService;
    private readonly UserSettings _userSettings;
    /// <summary>
    /// Turns the raw result of the save-price-changes dialog into a SavePriceChangesChoice in
    /// AskWherePriceChangesGo.
    /// </summary>
    private readonly SavePriceChangesChoiceReader _saveChoiceReader = new();

    #endregion
    #region Crm Popup properties
    /// <summary>
    /// Read back through Target; the getter yields null until a parent has been assigned, which is
    /// why the panel properties further down use ?. on it.
    /// </summary>
    private WeakReferenceEx<CrmInventoryOverviewViewModel> _parentViewModel;

    public CrmInventoryOverviewViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CrmInventoryOverviewViewModel>(value);
    }

    #endregion

    #region Filter text fields

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _soldToCustomer;
    private string _soldInOrder;
    /// <summary>
    /// Seeded from the company settings in InitializeInternal when they carry a value, and also
    /// copied into every export filter.
    /// </summary>
    private decimal? _limitInStockQty;
    private bool _onlyWithImage;
    /// <summary>
    /// True when every row of the loaded page is ticked; recomputed from Items on each Selected
    /// change and reset by UnselectAll.
    /// </summary>
    private bool _selectAll;
    /// <summary>
    /// Bumped on every InvalidateFullSelectionResolve call, so any value captured before that call
    /// no longer matches the current one.
    /// </summary>
    private int _selectAllGeneration;
    /// <summary>
    /// Mass selection state: OnPropertyChanged adds or removes single ids while it is active,
    /// ClearAllSelected empties it, and ResolveIds and Count feed the commands and the counter.
    /// </summary>
    private readonly FullResultSelection _fullResultSelection = new FullResultSelection();
    /// <summary>
    /// While true, the offer, bulk pricing and catalog commands report they cannot run;
    /// InvalidateFullSelectionResolve resets it to false.
    /// </summary>
    private bool _isResolvingFullSelection;
    /// <summary>
    /// When set, OnPropertyChanged returns at once for Selected changes, so ticks made by code do
    /// not touch SelectedItems, SelectAll or the mass selection.
    /// </summary>
    private bool _suppressSelectionSync;
    private string _itemName;
    private string _itemDescription;
    private string _mpNumber;
    private string _upc;
    private decimal? _casePackFrom;
    private decimal? _casePackTo;
    private decimal? _availableQtyFrom;
    private decimal? _availableQtyTo;
    private decimal? _inStockFrom;
    private decimal? _inStockTo;
    private decimal? _unitPriceFrom;
    private decimal? _unitPriceTo;
    private decimal? _casePriceFrom;
    private decimal? _casePriceTo;
    private DateRange _dateCreatedRange;
    private DateRange _expirationDateRange;
    private DateRange _receivedDateRange;
    private ObservableCollection<NameDto> _brands;

    /// <summary>
    /// Plain auto-property, so InitializeInternal raises the change notification by hand after
    /// loading it.
    /// </summary>
    public IList<ColorSelectorDto> ColorSelectors { get; set; }

    /// <summary>
    /// Read-only for bindings; only the selection code in this class writes the backing field.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// True when the current <see cref="SelectAll"/> state was produced by resolving the active
    /// filter (mass selection), as opposed to a simple toggle over the loaded page.
    /// </summary>
    public bool AllSelected => _fullResultSelection.IsActive;

    /// <summary>
    /// Drops any mass selection and invalidates a pending resolve of it.
    /// </summary>
    private void ClearAllSelected()
    {
        // The pending resolve is invalidated before the selection is emptied, so a lookup still
        // running cannot refill a selection that was just dropped.
        InvalidateFullSelectionResolve();
        _fullResultSelection.Clear();
        this.RaisePropertyChanged(() => AllSelected);
    }

    /// <summary>
    /// Resolves the concrete item ids the current selection points at. Order matters: <see cref="AllSelected"/>
    /// must be checked before reading <see cref="SelectedItems"/> because when the user checked the
    /// header checkbox, <see cref="SelectedItems"/> may be stale (it only reflects visible-page rows the
    /// user touched) and <see cref="SelectedItemsCount"/> returns <see cref="FullResultSelection.Count"/>
    /// instead of the looped count.
    /// </summary>
    public Task<List<long>> ResolveSelectedItemIdsAsync()
    {
        // The mass selection wins: its ids come from FullResultSelection and SelectedItems is not
        // read at all.
        if (AllSelected)
            return Task.FromResult(_fullResultSelection.ResolveIds());

        // Without a mass selection, ids come from ticked SelectedItems rows that have an id, with
        // duplicates removed; rows 5, 5, 7 and an unticked 9 give [5, 7]. The result is ready at
        // once, the Task only wraps it.
        return Task.FromResult(SelectedItems
            .Where(x => x.Selected && x.Id.HasValue)
            .Select(x => x.Id.Value)
            .Distinct()
            .ToList());
    }

    /// <summary>
    /// Returns the view models for every selected row. With a mass selection, rows missing from the
    /// loaded page are loaded and appended as view models so commands can iterate one canonical shape.
    /// </summary>
    public async Task<IList<CrmInventoryOverviewItemsTabItemViewModel>> ResolveSelectedRowsAsync()
    {
        // Example: mass selection of ids 1, 2, 3 with rows 1 and 2 on the loaded page; id 3 is
        // searched, mapped to a new row view model and appended after the displayed selected rows.
        if (AllSelected)
        {
            var ids = await ResolveSelectedItemIdsAsync();
            var loadedIds = Items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToHashSet();
            // Only ids not already present as loaded rows are fetched, so rows the user can see
            // keep their on-screen edits.
            var missingIds = ids.Where(id => !loadedIds.Contains(id)).ToList();
            if (missingIds.Count > 0)
            {
                // Take is int.MaxValue so one call returns every requested id; OnlySelected with
                // Ids limits the search to those ids.
                var searchModel = new CRMInventoryFilter
                {
                    OnlySelected = true,
                    Take = int.MaxValue,
                    Ids = missingIds
                };
                var items = await _crmInventoryService.Search(searchModel);
                // ToList runs the lazy mapping once, so each fetched row gets exactly one
                // PropertyChanged handler; its Selected flag comes from SelectedItems like any
                // other mapped row.
                var mapped = MapSearchResultToItems(items).ToList();
                var rows = GetDisplayedSelectedRows();
                rows.AddRange(mapped);
                return rows;
            }
        }

        // Reached with no mass selection or when every resolved id is already loaded.
        return GetDisplayedSelectedRows();
    }

    /// <summary>
    /// Selected rows of the list currently shown (the selected-items view or the loaded page).
    /// </summary>
    private List<CrmInventoryOverviewItemsTabItemViewModel> GetDisplayedSelectedRows()
    {
        // Follows the list the user sees: the selected-items view reads SelectedItems, otherwise
        // the loaded page.
        var source = ShowOnlySelected ? SelectedItems : Items;
        return source.Where(x => x.Selected).ToList();
    }

    public bool IsResolvingFullSelection => _isResolvingFullSelection;

    /// <summary>
    /// Invalidates any pending "resolve all selected ids" task so its result will be ignored if
    /// the user changes selection (toggles off) while the lookup is still loading. Used both when
    /// the user toggles off <see cref="SelectAll"/> and when they refresh / clear the filter.
    /// </summary>
    private void InvalidateFullSelectionResolve()
    {
        // Incrementing rather than resetting lets any holder of an earlier generation value detect
        // that it is outdated.
        _selectAllGeneration++;
        _isResolvingFullSelection = false;
        this.RaisePropertyChanged(() => IsResolvingFullSelection);
        // Commands are requeried because the resolving flag gates several of their can-execute
        // checks.
        this.RaiseCanExecuteChanged();
    }
    /// <summary>
    /// These setters only store and notify; the values reach the query when ApplySearchParams
    /// copies them into Filter, and ClearFilter resets the backing fields without going through the
    /// setters.
    /// </summary>
    public string ItemName { get => _itemName; set { _itemName = value; RaisePropertyChanged(() => ItemName); } }
    public string ItemDescription { get => _itemDescription; set { _itemDescription = value; RaisePropertyChanged(() => ItemDescription); } }
    public string MPNumber { get => _mpNumber; set { _mpNumber = value; RaisePropertyChanged(() => MPNumber); } }
    public string UPC { get => _upc; set { _upc = value; RaisePropertyChanged(() => UPC); } }
    public decimal? CasePackFrom { get => _casePackFrom; set { _casePackFrom = value; RaisePropertyChanged(() => CasePackFrom); } }
    public decimal? CasePackTo { get => _casePackTo; set { _casePackTo = value; RaisePropertyChanged(() => CasePackTo); } }
    public decimal? AvailableQtyFrom { get => _availableQtyFrom; set { _availableQtyFrom = value; RaisePropertyChanged(() => AvailableQtyFrom); } }
    public decimal? AvailableQtyTo { get => _availableQtyTo; set { _availableQtyTo = value; RaisePropertyChanged(() => AvailableQtyTo); } }
    public decimal? InStockFrom { get => _inStockFrom; set { _inStockFrom = value; RaisePropertyChanged(() => InStockFrom); } }
    public decimal? InStockTo { get => _inStockTo; set { _inStockTo = value; RaisePropertyChanged(() => InStockTo); } }
    public decimal? UnitPriceFrom { get => _unitPriceFrom; set { _unitPriceFrom = value; RaisePropertyChanged(() => UnitPriceFrom); } }
    public decimal? UnitPriceTo { get => _unitPriceTo; set { _unitPriceTo = value; RaisePropertyChanged(() => UnitPriceTo); } }
    public decimal? CasePriceFrom { get => _casePriceFrom; set { _casePriceFrom = value; RaisePropertyChanged(() => CasePriceFrom); } }
    public decimal? CasePriceTo { get => _casePriceTo; set { _casePriceTo = value; RaisePropertyChanged(() => CasePriceTo); } }
    public DateRange DateCreatedRange { get => _dateCreatedRange; set { _dateCreatedRange = value; RaisePropertyChanged(() => DateCreatedRange); } }
    public DateRange ExpirationDateRange { get => _expirationDateRange; set { _expirationDateRange = value; RaisePropertyChanged(() => ExpirationDateRange); } }
    public DateRange ReceivedDateRange { get => _receivedDateRange; set { _receivedDateRange = value; RaisePropertyChanged(() => ReceivedDateRange); } }

    /// <summary>
    /// SearchCustomers replaces this collection for the first page of a search and appends to it
    /// for later pages.
    /// </summary>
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
    /// Only the customer's Id goes into the filter.
    /// </summary>
    public CustomerShortDto SoldToCustomer { get => _soldToCustomer; set { _soldToCustomer = value; RaisePropertyChanged(() => SoldToCustomer); } }
    public string SoldInOrder { get => _soldInOrder; set { _soldInOrder = value; RaisePropertyChanged(() => SoldInOrder); } }
    /// <summary>
    /// Also written by InitializeInternal from the company settings before the first load.
    /// </summary>
    public decimal? LimitInStockQty
    {
        get => _limitInStockQty;
        set
        {
            _limitInStockQty = value;
            RaisePropertyChanged(() => LimitInStockQty);
        }
    }
    public bool OnlyWithImage { get => _onlyWithImage; set { _onlyWithImage = value; RaisePropertyChanged(() => OnlyWithImage); } }

    public ObservableCollection<NameDto> Brands
    {
        get => _brands;
        set
        {
            _brands = value;
            RaisePropertyChanged(() => Brands);
        }
    }
    private ObservableCollection<NameDto> _selectedBrandsFilter;
    /// <summary>
    /// Entries without an Id are skipped when the brand ids are copied into the filter.
    /// </summary>
    public ObservableCollection<NameDto> SelectedBrandsFilter { get => _selectedBrandsFilter; set { _selectedBrandsFilter = value; RaisePropertyChanged(() => SelectedBrandsFilter); } }

    /// <summary>
    /// Options loaded from LoadSelectableIncomingPos, reloaded each time the include dialog opens.
    /// </summary>
    private ObservableCollection<IncomingPoOptionDto> _incomingPos;
    /// <summary>
    /// The chosen incoming purchase orders; their PoId values become Filter.IncomingPoIds.
    /// </summary>
    private ObservableCollection<IncomingPoOptionDto> _selectedIncomingPos;

    public ObservableCollection<IncomingPoOptionDto> IncomingPos
    {
        get => _incomingPos;
        set
        {
            _incomingPos = value;
            RaisePropertyChanged(() => IncomingPos);
        }
    }
    /// <summary>
    /// IncludeIncomingPos assigns a new collection instead of changing this one, so the setter's
    /// notification fires.
    /// </summary>
    public ObservableCollection<IncomingPoOptionDto> SelectedIncomingPos
    {
        get => _selectedIncomingPos;
        set
        {
            _selectedIncomingPos = value;
            RaisePropertyChanged(() => SelectedIncomingPos);
        }
    }

    private ObservableCollection<NameDto> _categories;
    public ObservableCollection<NameDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    private ObservableCollection<NameDto> _selectedCategoriesFilter;
    public ObservableCollection<NameDto> SelectedCategoriesFilter { get => _selectedCategoriesFilter; set { _selectedCategoriesFilter = value; RaisePropertyChanged(() => SelectedCategoriesFilter); } }

    #endregion

    private bool _canShowSelectedItemsPanel;

    /// <summary>
    /// Updated only while the view is in Select mode, becoming true once SelectedItems holds at
    /// least one row.
    /// </summary>
    public bool CanShowSelectedItemsPanel
    {
        get => _canShowSelectedItemsPanel;
        set
        {
            _canShowSelectedItemsPanel = value;
            RaisePropertyChanged(() => CanShowSelectedItemsPanel);
        }
    }

    private bool _showOnlySelected;

    /// <summary>
    /// Switches several readers between SelectedItems and Items: displayed selected rows, pending
    /// MSRP rows, lot overlays and export inputs. ApplySearchParams turns it off again when
    /// SelectedItems is empty.
    /// </summary>
    public bool ShowOnlySelected
    {
        get => _showOnlySelected;
        set
        {
            _showOnlySelected = value;
            RaisePropertyChanged(() => ShowOnlySelected);
        }
    }

    /// <summary>
    /// Selection across pages: rows stay here after their page is replaced, and
    /// MapSearchResultToItems ticks new rows whose id matches an entry.
    /// </summary>
    private ObservableCollection<CrmInventoryOverviewItemsTabItemViewModel> _selectedItems = new();

    public ObservableCollection<CrmInventoryOverviewItemsTabItemViewModel> SelectedItems => _selectedItems;

    /// <summary>
    /// Total of the checkboxes the user has actually flipped, or the size of the mass selection when
    /// "Select All (results)" has been resolved against the current filter.
    /// </summary>
    public int SelectedItemsCount =>
        AllSelected ? _fullResultSelection.Count : SelectedItems?.Count(x => x.Selected) ?? 0;

    /// <summary>
    /// The singular resource is used for exactly one item; zero and larger counts go through the
    /// plural format.
    /// </summary>
    public string SelectedItemsCountText =>
        SelectedItemsCount == 1
            ? OMS.Resources.Dictionary.l_CrmItemSelectedOne
            : string.Format(OMS.Resources.Dictionary.l_CrmItemSelectedMany, SelectedItemsCount);

    /// <summary>
    /// Column visibility and display names below read this lazily through lambdas, so later
    /// settings changes are seen when the columns are re-evaluated.
    /// </summary>
    public IInventoryOverviewFormBuilderSettingsViewModel FormBuilderSettings => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InventoryOverview;

    /// <summary>
    /// False when no form builder settings are available.
    /// </summary>
    public bool IsSuggestedQuantityMode => FormBuilderSettings?.QuantityMode == InventoryOverviewQuantityMode.SuggestedQuantity;

    /// <summary>
    /// The base list receives service for its own searches, while crmInventoryService is kept in a
    /// field for this class's direct calls such as id lookups and incoming purchase order options.
    /// </summary>
    public CrmInventoryOverviewItemsTabViewModel(
        ViewParams viewParams,
        CRMInventoryService service,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        CrmInventoryReportService crmInventoryReportService,
        ColumnSelectorViewModel columnSelector,
        BrandService brandService,
        CategoryService categoryService,
        PurchaseOrderService purchaseOrderService,
        SaleOrderService saleOrderService,
        CustomerService customerService,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        ColorSelectorService colorSelectorService,
        UniqueFileNameChecker uniqueFileNameChecker,
        FileStorageService fileStorageService,
        MessageDialog messageDialog,
        EmailManager sendEmailManager,
        LoggerFactory loggerFactory,
        CRMInventoryService crmInventoryService,
        CompanySettingsProvider companySettingsProvider,
        OfferCatalogService offerCatalogService,
        ItemService itemService,
        UserSettings userSettings) : base(viewParams, service, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _crmInventoryReportService = crmInventoryReportService;
        _brandService = brandService;
        _categoryService = categoryService;
        _purchaseOrderService = purchaseOrderService;
        _saleOrderService = saleOrderService;
        _customerService = customerService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _colorSelectorService = colorSelectorService;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _fileStorageService = fileStorageService;
        _messageDialog = messageDialog;
        _sendEmailManager = sendEmailManager;
        _loggerFactory = loggerFactory;
        _log = loggerFactory.Logger;
        _crmInventoryService = crmInventoryService;
        _companySettingsProvider = companySettingsProvider;
        _offerCatalogService = offerCatalogService;
        _itemService = itemService;
        _userSettings = userSettings;

        // The selector is only stored here; InitColumnPicker fills it with columns later.
        ColumnSelector = columnSelector;
    }
    /// <summary>
    /// Each command pairs an action with a can-execute check; the RaiseCanExecuteChanged calls in
    /// this class requery these checks after selection changes. The export commands pass no check.
    /// </summary>
    public SimpleAsyncDelegateCommand CreateOfferCommand => GetAsyncCommand(() => CreateOfferCommand, ShowCreateOfferPanel, CanShowCreateOfferPanel);
    public SimpleAsyncDelegateCommand BulkPricingCommand => GetAsyncCommand(() => BulkPricingCommand, ShowBulkPricingPanel, CanBulkPrice);
    public SimpleAsyncDelegateCommand CreateCatalogCommand => GetAsyncCommand(() => CreateCatalogCommand, ShowCreateCatalogDialog, CanCreateCatalog);
    public SimpleAsyncDelegateCommand CreateSoCommand => GetAsyncCommand(() => CreateSoCommand, CreateSoAsync, CanCreateOrders);
    public SimpleAsyncDelegateCommand CreatePoCommand => GetAsyncCommand(() => CreatePoCommand, CreatePoAsync, CanCreateOrders);
    public DelegateCommand UnselectAllCommand => GetCommand(() => UnselectAllCommand, UnselectAll);
    public SimpleAsyncDelegateCommand SaveExcelReportCommand => GetAsyncCommand(() => SaveExcelReportCommand, SaveExcelReport);
    public SimpleAsyncDelegateCommand SaveExcelWithImagesReportCommand => GetAsyncCommand(() => SaveExcelWithImagesReportCommand, SaveExcelWithImagesReport);
    public SimpleAsyncDelegateCommand SaveExcelByBrandReportCommand => GetAsyncCommand(() => SaveExcelByBrandReportCommand, SaveExcelByBrandReport);
    public SimpleAsyncDelegateCommand SaveExcelByBrandWithImagesReportCommand => GetAsyncCommand(() => SaveExcelByBrandWithImagesReportCommand, SaveExcelByBrandWithImagesReport);
    public SimpleAsyncDelegateCommand SavePdfReportCommand => GetAsyncCommand(() => SavePdfReportCommand, SavePdfReportAsync);
    /// <summary>
    /// Public wrappers that run the same private export methods as the commands, so callers can
    /// await an export directly.
    /// </summary>
    public Task ExportExcelAsync() => SaveExcelReport();
    public Task ExportExcelWithImagesAsync() => SaveExcelWithImagesReport();
    public Task ExportByBrandAsync() => SaveExcelByBrandReport();
    public Task ExportByBrandWithImagesAsync() => SaveExcelByBrandWithImagesReport();
    public Task ExportPdfAsync() => SavePdfReportAsync();
    public Task ExportEmailAsync() => SaveEmailReportAsync();
    /// <summary>
    /// Paged customer search for the sold-to lookup; see SearchCustomers for how pages are merged.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersCommand, SearchCustomers);
    public SimpleAsyncDelegateCommand SaveEmailReportCommand => GetAsyncCommand(() => SaveEmailReportCommand, SaveEmailReportAsync);
    public SimpleAsyncDelegateCommand SaveMsrpToItemsCommand => GetAsyncCommand(() => SaveMsrpToItemsCommand, SaveMsrpToItems, CanSaveMsrpToItems);

    public DelegateCommand OpenSavedCatalogsCommand => GetCommand(() => OpenSavedCatalogsCommand, OpenSavedCatalogs);
    /// <summary>
    /// Takes the item id of the row to open in the quick view panel.
    /// </summary>
    public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
    public DelegateCommand ViewItemPriceHistoryCommand => GetCommand<DelegateCommand, CrmInventoryOverviewItemsTabItemViewModel>(() => ViewItemPriceHistoryCommand, ViewItemPriceHistory);

    /// <summary>
    /// Both panels live on the parent view model and are null while no parent is set; virtual so a
    /// derived tab can supply its own.
    /// </summary>
    protected virtual ItemQuickViewDetailedPanelViewModel ItemQuickViewPanel => ParentViewModel?.ItemQuickViewDetailedPanel;
    protected virtual ItemVendorPriceHistoryDetailedViewModel PriceHistoryPanel => ParentViewModel?.PriceHistoryDetailedPanelViewModel;

    public void ViewItemPriceHistory(CrmInventoryOverviewItemsTabItemViewModel item)
    {
        // A null row gives a null ItemId; the panel is opened in the customer flow.
        var input = new VendorPriceHistoryPanelInputParams
        {
            ItemId = item?.Id,
            IsCustomerFlow = true
        };
        // Nothing opens when no parent, and so no panel, is available.
        PriceHistoryPanel?.ShowTabMode(input, false);
    }

    /// <summary>
    /// Toggles every loaded row off (and exits "Select All results" mode) so the user can
    /// build a fresh personal selection on the visible page.
    /// </summary>
    public void UnselectAll()
    {
        // The ticked rows are copied to a list first so the Where filter is not evaluated while
        // rows change; each is switched off through SelectInternal rather than the Selected
        // setter.
        foreach (var item in Items.Where(x => x.Selected).ToList())
        {
            item.SelectInternal(false);
        }

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // Clears rows of all pages, not only the loaded one.
        SelectedItems.Clear();

        // The mass selection goes too, then both counters are renotified and commands requeried so
        // selection-based commands turn off.
        ClearAllSelected();
        RaisePropertyChanged(() => SelectedItemsCount);
        RaisePropertyChanged(() => SelectedItemsCountText);
        this.RaiseCanExecuteChanged();
    }


    /// <summary>
    /// Recomputes only the header state and counters from the loaded page; SelectedItems is left as
    /// it is. Enumerable.All on an empty page yields true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        RaisePropertyChanged(() => SelectedItemsCount);
        RaisePropertyChanged(() => SelectedItemsCountText);
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowItemEdit();
    }

    protected override void EditModel()
    {
        // The selected model's id is handed to the item edit view through ViewParams; it is null
        // when no row is selected.
        ViewParams["Id"] = SelectedModel?.Id;
        ShowEditDialog();
    }

    protected override void DestroyInternal()
    {
        // Detaches the handler that MapSearchResultToItems attached to each loaded row, before the
        // base class tears down.
        foreach (var item in Items)
        {
            PropertyChangedEventManager.RemoveHandler(item, OnPropertyChanged, string.Empty);
        }

        base.DestroyInternal();
    }

    protected override IEnumerable<CrmInventoryOverviewItemsTabItemViewModel> MapSearchResultToItems(IEnumerable<CRMInventoryItemDto> items)
    {
        // A lazy iterator: rows are created, and their handlers attached, only when the result is
        // enumerated, and again on each enumeration.
        foreach (var item in items)
        {
            // Selected is preset by matching ids in SelectedItems, so rows ticked on an earlier
            // visit of the page come back ticked; the match compares ids, so two rows without an
            // id also match.
            var row = new CrmInventoryOverviewItemsTabItemViewModel
            {
                Model = item,
                Selected = SelectedItems.Any(c => c.Id == item.Id),
                ParentViewModel = this
            };

            // Attached after the first values, so ticks reach SelectedItems (DestroyInternal removes it).
            PropertyChangedEventManager.AddHandler(row, OnPropertyChanged, string.Empty);
            yield return row;
        }
    }

    /// <summary>
    /// In the selected-items view, keeps the filter's sort in sync so a refresh preserves the same sort.
    /// </summary>
    protected override void SortItems(SortModel model)
    {
        if (ShowOnlySelected)
        {
            // A refresh of the selected-items view searches by Filter, so the grid's sort is
            // copied into it to come back the same.
            Filter.OrderBy = model.OrderBy;
            Filter.OrderDirection = model.OrderDirection;
        }

        base.SortItems(model);
    }

    protected override void ApplySearchParams()
    {
        // Null selections give null id lists and entries without an Id are skipped; the query then
        // receives only real ids.
        Filter.CategoryIds = SelectedCategoriesFilter?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.BrandIds = SelectedBrandsFilter?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // Null options are skipped before their PoId values are read.
        Filter.IncomingPoIds = SelectedIncomingPos?.Where(x => x is not null).Select(x => x.PoId).ToList();

        Filter.ItemName = ItemName;
        Filter.ItemDescription = ItemDescription;
        Filter.MPNumber = MPNumber;
        Filter.UPC = UPC;
        Filter.CasePackFrom = CasePackFrom;
        Filter.CasePackTo = CasePackTo;
        Filter.AvailableQtyFrom = AvailableQtyFrom;
        Filter.AvailableQtyTo = AvailableQtyTo;
        Filter.InStockFrom = InStockFrom;
        Filter.InStockTo = InStockTo;
        Filter.UnitPriceFrom = UnitPriceFrom;
        Filter.UnitPriceTo = UnitPriceTo;
        Filter.CasePriceFrom = CasePriceFrom;
        Filter.CasePriceTo = CasePriceTo;
        // A null range clears both of its bounds.
        Filter.DateCreatedFrom = DateCreatedRange?.StartDate;
        Filter.DateCreatedTo = DateCreatedRange?.EndDate;
        Filter.ExpirationDateFrom = ExpirationDateRange?.StartDate;
        Filter.ExpirationDateTo = ExpirationDateRange?.EndDate;
        Filter.ReceivedDateRangeFrom = ReceivedDateRange?.StartDate;
        Filter.ReceivedDateRangeTo = ReceivedDateRange?.EndDate;

        Filter.SoldToCustomerId = SoldToCustomer?.Id;
        Filter.SoldInOrder = SoldInOrder;
        Filter.LimitInStockQty = LimitInStockQty;
        Filter.OnlyWithImage = OnlyWithImage;

        // If the selected-items view is on but nothing is selected any more, the view is switched
        // off so the query returns to the normal filter.
        if (ShowOnlySelected)
            ShowOnlySelected = SelectedItems?.Any() ?? false;

        // Example: SelectedItems with ids 4 and 9 give OnlySelected true and Ids [4, 9]; otherwise
        // Ids is set to null so an earlier id list does not carry into the next search.
        if (ShowOnlySelected && SelectedItems?.Count > 0)
        {
            Filter.OnlySelected = true;
            Filter.Ids = SelectedItems.Where(x => x.Model.Id.HasValue)
                .Select(x => x.Model.Id.Value).ToArray();
        }
        else
        {
            Filter.OnlySelected = false;
            Filter.Ids = null;
        }
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // The mass selection was resolved against the old filter and results, so it is dropped
        // before reloading.
        ClearAllSelected();
        await base.RefreshDataInternal(externalRefresh);
    }

    protected override async Task ClearFilter()
    {
        // The backing fields are reset directly, and one RaisePropertiesChanged call then updates
        // all bindings at once.
        _selectedCategoriesFilter = new ObservableCollection<NameDto>();
        // New empty collections replace the selections instead of clearing them, so bindings
        // receive new instances along with the single notification below.
        _selectedBrandsFilter = new ObservableCollection<NameDto>();
        _selectedIncomingPos = new ObservableCollection<IncomingPoOptionDto>();

        _itemName = null;
        _itemDescription = null;
        _upc = null;
        _mpNumber = null;
        _casePackFrom = null;
        _casePackTo = null;
        _availableQtyFrom = null;
        _availableQtyTo = null;
        _inStockFrom = null;
        _inStockTo = null;
        _unitPriceFrom = null;
        _unitPriceTo = null;
        _casePriceFrom = null;
        _casePriceTo = null;
        _dateCreatedRange = null;
        _expirationDateRange = null;
        _receivedDateRange = null;
        _soldToCustomer = null;
        _soldInOrder = null;
        _limitInStockQty = null;
        // Resetting the flag to false removes the image-only criterion.
        _onlyWithImage = false;

        RaisePropertiesChanged();

        // Reloads with the emptied values; SelectedItems and ShowOnlySelected are not touched.
        await RefreshData();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The company limit is applied before base.InitializeInternal runs, so anything the base
        // does during initialization already sees it; a null company value keeps the current
        // limit.
        var companySettings = await _companySettingsProvider.Get();
        if (companySettings.LimitInStockQty.HasValue)
            LimitInStockQty = companySettings.LimitInStockQty;

        await base.InitializeInternal();

        // Lookup lists for the filter pickers are loaded one after another.
        var brands = await _brandService.GetAll();
        Brands = new ObservableCollection<NameDto>(brands);

        ColorSelectors = await _colorSelectorService.GetAll();
        RaisePropertyChanged(() => ColorSelectors);

        var categories = await _categoryService.GetAll(false, false);
        Categories = new ObservableCollection<NameDto>(categories);

        var incomingPos = await _crmInventoryService.LoadSelectableIncomingPos();
        IncomingPos = new ObservableCollection<IncomingPoOptionDto>(incomingPos);

        // An existing selection of incoming purchase orders is kept; only a null one is replaced
        // by an empty collection.
        if (SelectedIncomingPos == null)
            SelectedIncomingPos = new ObservableCollection<IncomingPoOptionDto>();

        // Always reports success; a failing service call ends this method with its exception
        // instead.
        return true;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();

        var companySettings = await _companySettingsProvider.Get();
        // Read once here and captured by both MSRP column lambdas; missing settings or a missing
        // value count as true.
        var showMsrp = companySettings?.ShowMSRPDiscountPercent ?? true;

        // Each column is a new instance from the container; Map takes the column key, a default
        // shown state, a visibility callback and a display-name callback that are evaluated later.
        var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(
            nameof(CrmInventoryOverviewItemsTabItemViewModel.Name),
            show: true,
            showAction: () => FormBuilderSettings?.Name?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Name?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Description),
            show: true,
            showAction: () => FormBuilderSettings?.Description?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Description?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // String keys are used where no row property of the same name exists; the key is also what
        // the default ordering and the exported visible-column list match on.
        column.Map("Case Pack",
            show: true,
            showAction: () => FormBuilderSettings?.CasePack?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.CasePack?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Lot),
            show: true,
            showAction: () => FormBuilderSettings?.Lot?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Lot?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Expiration Date",
            show: true,
            showAction: () => FormBuilderSettings?.ExpirationDate?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.ExpirationDate?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Unit Price", show: true,
            showAction: () => FormBuilderSettings?.UnitPrice?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.UnitPrice?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Case Price", show: true,
            showAction: () => FormBuilderSettings?.CasePrice?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.CasePrice?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Margin), show: true,
            showAction: () => FormBuilderSettings?.Margin?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Margin?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Units Available", show: true,
            showAction: () => FormBuilderSettings?.UnitsAvailable?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.UnitsAvailable?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Available), show: true,
            showAction: () => FormBuilderSettings?.Available?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Available?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("In Stock", show: true,
            showAction: () => FormBuilderSettings?.InStock?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.InStock?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Quantity on PO", show: true,
            showAction: () => FormBuilderSettings?.QuantityOnPo?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.QuantityOnPo?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Quantity", show: true,
            showAction: () => FormBuilderSettings?.TotalQuantity?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.TotalQuantity?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Visibility follows the quantity mode instead of a DisplayOnUi flag, so only one of
        // Offered Quantity and Suggest qty shows at a time.
        column.Map("Offered Quantity", show: true,
            showAction: () => FormBuilderSettings?.QuantityMode == InventoryOverviewQuantityMode.OfferedQuantity,
            getDisplayName: () => FormBuilderSettings?.OfferedQuantity?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("MP #", show: true,
            showAction: () => FormBuilderSettings?.MPNumber?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.MPNumber?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.UPC), show: true,
            showAction: () => FormBuilderSettings?.UPC?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.UPC?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Cost), show: true,
            showAction: () => FormBuilderSettings?.Cost?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Cost?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Landed Cost and Total Cost have no visibility callback and take fixed resource names
        // rather than form builder names.
        column.Map("Landed Cost", show: true,
            getDisplayName: () => OMS.Resources.Dictionary.l_CrmColumnLandedCost);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Cost", show: true,
            getDisplayName: () => OMS.Resources.Dictionary.l_CrmColumnTotalCost);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.MSRP), show: true,
            showAction: () => showMsrp,
            getDisplayName: () => "MSRP");
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("MSRP Disc %", show: true,
            showAction: () => showMsrp,
            getDisplayName: () => OMS.Resources.Dictionary.l_CrmColumnMsrpDiscountPercent);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Date Created", show: true,
            showAction: () => FormBuilderSettings?.DateCreated?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.DateCreated?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Last Received On", show: true,
            showAction: () => FormBuilderSettings?.LastReceivedOn?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.LastReceivedOn?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Category), show: true,
            showAction: () => FormBuilderSettings?.Category?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Category?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Brand), show: true,
            showAction: () => FormBuilderSettings?.Brand?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Brand?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Suggest qty",
            show: true,
            showAction: () => FormBuilderSettings?.QuantityMode == InventoryOverviewQuantityMode.SuggestedQuantity,
            getDisplayName: () => FormBuilderSettings?.SuggestQty?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Rate Per Piece",
            show: true,
            showAction: () => FormBuilderSettings?.RatePerPiece?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.RatePerPiece?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(nameof(CrmInventoryOverviewItemsTabItemViewModel.Rate),
            show: true,
            showAction: () => FormBuilderSettings?.Rate?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.Rate?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Hidden whenever IsCatalogMode is true.
        column.Map("Last Customer Price",
            show: true,
            showAction: () => !IsCatalogMode,
            getDisplayName: () => OMS.Resources.Dictionary.l_CrmColumnLastCustomerPrice);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Net Percent",
            show: true,
            showAction: () => FormBuilderSettings?.NetPercent?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.NetPercent?.DisplayName);
        columns.Add(column);

        // Order per design: Net % → Net Color → Net Value → Total Net Value.
        // Net Color is a computed legend column without a form builder flag.
        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Net Color",
            show: true,
            getDisplayName: () => "Ind");
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Net Value",
            show: true,
            showAction: () => FormBuilderSettings?.NetValue?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.NetValue?.DisplayName);
        columns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Net Value",
            show: true,
            showAction: () => FormBuilderSettings?.TotalNetValue?.DisplayOnUi == true,
            getDisplayName: () => FormBuilderSettings?.TotalNetValue?.DisplayName);
        columns.Add(column);

        // Maps each key of DefaultOrder to its position; DefaultOrder must not repeat a key,
        // because ToDictionary throws on duplicate keys.
        var defaultOrderLookup = CrmInventoryItemsColumns.DefaultOrder
            .Select((key, index) => new { key, index })
            .ToDictionary(x => x.key, x => x.index);
        // Keys not in DefaultOrder sort after all known ones, and OrderBy keeps the build order
        // among equal keys. Example: DefaultOrder [UPC, Name] puts UPC first, Name second, then
        // every other column as built above.
        columns = columns
            .OrderBy(c => defaultOrderLookup.TryGetValue(c.ColumnKey, out var idx) ? idx : int.MaxValue)
            .ToList();
        // Positions are stamped after sorting so each index matches the final order.
        for (var i = 0; i < columns.Count; i++)
            columns[i].SetIndex(i);

        // The column layout is stored under ColumnTableKey.
        return await ColumnSelector.Init(columns, ColumnTableKey);
    }

    /// <summary>
    /// Virtual so a derived tab can keep its column layout under its own key.
    /// </summary>
    protected virtual string ColumnTableKey => "Inventory_CRM_Find_Items";

    /// <summary>
    /// Catalog flags default to off here and are virtual so a derived tab can turn them on.
    /// </summary>
    public virtual bool IsCatalogMode => false;
    public virtual bool IsCatalogReadOnly => false;
    public bool IsCatalogEditable => !IsCatalogReadOnly;

    #region Methods

    /// <summary>
    /// Disabled while a mass selection is resolving, because the selection count and ids are not
    /// final yet, and in catalog mode, which has no parent window to show the offer panel.
    /// </summary>
    private bool CanShowCreateOfferPanel() => !IsCatalogMode && !IsResolvingFullSelection && SelectedItemsCount > 0;

    private async Task ShowCreateOfferPanel()
    {
        // Rows are resolved first so the price question covers every selected row, including rows
        // fetched for a mass selection.
        var rows = await ResolveSelectedRowsAsync();
        var pendingPriceRows = GetPendingPriceRows(rows);
        var priceChoice = await AskWherePriceChangesGo(pendingPriceRows, OMS.Resources.Dictionary.l_CrmSavePriceDefaultTarget);
        // None means the user cancelled, and nothing is created.
        if (priceChoice == SavePriceChangesChoice.None) return;

        // Price A is saved before the panel opens; CaptureOriginalPrice then marks those rows as
        // having no pending change. A failing save throws out of this method before the panel is
        // shown.
        if (priceChoice == SavePriceChangesChoice.SheetAndRegularPriceA)
        {
            await UpdateItemMasterPriceA(pendingPriceRows);
            foreach (var row in pendingPriceRows)
                row.CaptureOriginalPrice();
        }

        var selectedItems = rows.Select(x => x.Model).ToList();

        // ItemIds holds only rows with an id, while InputParam carries all selected DTOs with
        // their on-screen values.
        var model = new BulkSendEmailModel() 
        {
            ItemIds = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            InputParam = selectedItems,
        };
        ParentViewModel.CreateOfferDetailedPanelViewModel.Show(model);
    }

    private bool CanBulkPrice()
        => !IsCatalogReadOnly && !IsResolvingFullSelection && SelectedItemsCount > 0;

    protected virtual BulkPricingDetailedPanelViewModel BulkPricingPanel => ParentViewModel?.BulkPricingDetailedPanelViewModel;

    private async Task ShowBulkPricingPanel()
    {
        var rows = await ResolveSelectedRowsAsync();
        // The panel gets the resolved rows, so a mass selection includes rows that are not on the
        // loaded page.
        BulkPricingPanel?.Show(rows.ToList());
    }

    /// <summary>
    /// Unlike the offer command, catalog mode does not disable this one.
    /// </summary>
    private bool CanCreateCatalog() => !IsResolvingFullSelection && SelectedItemsCount > 0;

    private async Task ShowCreateCatalogDialog()
    {
        var rows = await ResolveSelectedRowsAsync();
        // Rows without an id cannot become catalog lines, and when none remain nothing happens.
        var selectedItems = rows
            .Where(x => x.Id.HasValue)
            .ToList();
        if (selectedItems.Count == 0) return;

        var pendingPriceRows = GetPendingPriceRows(selectedItems);
        // The choice is asked before the catalog dialog but applied only after a catalog was
        // created.
        var priceChoice = await AskWherePriceChangesGo(pendingPriceRows, OMS.Resources.Dictionary.l_CrmSavePriceCatalogTarget);
        if (priceChoice == SavePriceChangesChoice.None) return;

        // Null entries are not counted.
        var incomingPoCount = SelectedIncomingPos?.Count(p => p is not null) ?? 0;

        var lines = selectedItems.Select(x => x.BuildCatalogLineAsEntered()).ToList();
        var rateOptions = selectedItems.Select(x => x.BuildRateOption()).ToList();
        // Example: selected purchase orders 12 and 15 give "12,15"; no selection gives null.
        var selectedIncomingPoIds = SelectedIncomingPos == null || SelectedIncomingPos.Count == 0
            ? null
            : string.Join(",", SelectedIncomingPos.Where(p => p is not null).Select(p => p.PoId));

        var prefill = new CreateOfferCatalogInput
        {
            Brands = Brands,
            ItemCount = selectedItems.Count,
            IncomingPoCount = incomingPoCount,
            Lines = lines,
            RateOptions = rateOptions,
            SelectedIncomingPoIds = selectedIncomingPoIds
        };
        // The prefill is handed to the catalog dialog through ViewParams under InputModel.
        ViewParams["InputModel"] = prefill;

        var dialogResult = await new DialogControl<CreateOfferCatalogResult>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.CreateOfferCatalogWindow))
            .ShowDialog<object>();
        // A cancelled dialog, or one that returns no catalog id, stops here; pending price edits
        // then stay pending.
        if (dialogResult?.NewCatalogId == null) return;

        var newCatalogId = dialogResult.NewCatalogId.Value;
        var priceASaveFailed = false;
        // The catalog already exists at this point, so a failing price A save is reported as a
        // warning and logged instead of ending the flow.
        if (priceChoice == SavePriceChangesChoice.SheetAndRegularPriceA)
        {
            try
            {
                await UpdateItemMasterPriceA(pendingPriceRows);
            }
            catch (Exception ex)
            {
                priceASaveFailed = true;
                _log.Error(ex, "Offer Sheet: catalog {0} was created but the regular Price A update failed.", newCatalogId);
                _messageDialog.Show(
                    string.Format(OMS.Resources.Dictionary.m_CrmCatalogCreatedButPriceAFailed, dialogResult.CatalogName) + Environment.NewLine + Environment.NewLine +
                    OMS.Resources.Dictionary.m_CrmCatalogPriceAFailedDetail + Environment.NewLine + Environment.NewLine +
                    OMS.Resources.Dictionary.m_CrmCatalogPriceAFailedRetryHint, MessageType.Warning);
            }
        }

        // Pending rows are marked as saved only when price A was not attempted or succeeded; after
        // a failed save they stay pending and the next save offers them again.
        if (!priceASaveFailed)
        {
            foreach (var pendingRow in pendingPriceRows)
                pendingRow.CaptureOriginalPrice();
        }

        // Falls back to a dash when the header has no brand, the brand is not in Brands, or
        // loading the header throws, so the popup is still shown.
        var brandDisplay = "—";
        try
        {
            var header = await _offerCatalogService.LoadHeader(newCatalogId);
            if (header?.BrandId is not null)
                brandDisplay = Brands?.FirstOrDefault(b => b.Id == header.BrandId)?.Name ?? "—";
        }
        catch { }

        await ShowCatalogCreatedPopup(newCatalogId, dialogResult.CatalogName, selectedItems.Count, brandDisplay);
    }

    /// <summary>
    /// Shared entry for the catalog-created popup; without a headline the standard resource text is
    /// used.
    /// </summary>
    protected async Task ShowCatalogCreatedPopup(long newCatalogId, string catalogName, int itemCount, string brandDisplay, string headline = null)
    {
        await CatalogCreatedPopupHelper.Show(NavigationManager, _navigationExplorer,
            newCatalogId, catalogName, itemCount, brandDisplay,
            headline ?? OMS.Resources.Dictionary.l_CrmCatalogCreatedHeadline);
    }

    private bool CanCreateOrders()
    {
        // Before the first load there are no rows, and the order commands stay disabled.
        if (Items == null) return false;

        return SelectedItemsCount > 0;
    }

    private async Task CreateSoAsync()
    {
        // Resolved rows include those fetched for a mass selection.
        var items = await ResolveSelectedRowsAsync();
        // The new sale order adds the requested items with these prices and quantities itself.
        IList<InitSaleOrderItemParamModel> requestedItems = items
            .Select(x => new InitSaleOrderItemParamModel()
            {
                Id = x.Id,
                ItemCost = x.SuggestedPrice == 0 ? x.UnitPrice : x.SuggestedPrice,
                Qty = x.SuggestedQty,
                CasePack = x.CasePack,
                RatePerPiece = x.RatePerPiece,
            }).ToList();
        // A null Id and Recurring false, with the requested items passed under OrderItemIds,
        // before the sale order view is opened.
        ViewParams["Id"] = null;
        ViewParams["Recurring"] = false;
        ViewParams["OrderItemIds"] = requestedItems;

        _navigationExplorer.ShowSaleOrder();
    }

    private async Task CreatePoAsync()
    {
        // Only ids are needed, so no rows are loaded; an empty selection opens nothing.
        var ids = await ResolveSelectedItemIdsAsync();
        if (ids.Count == 0) return;

        // The empty order's Id and the item ids are placed in ViewParams before the purchase order
        // view opens.
        var initializeParams = await _purchaseOrderService.GetNewEmptyOrderInfo();
        ViewParams["Id"] = initializeParams.Id;
        ViewParams["Ids"] = ids;

        _navigationExplorer.ShowPurchaseOrder();
    }

    /// <summary>
    /// The plain Excel export, without images.
    /// </summary>
    private async Task<bool> SaveExcelReport() => await SaveExcelReportAsync(false);
    private void OpenSavedCatalogs()
    {
        _navigationExplorer.ShowSavedCatalogs();
    }

    /// <summary>
    /// Rows (on the loaded/selected page) with a changed, numeric MSRP (and an item to write to).
    /// </summary>
    protected IEnumerable<CrmInventoryOverviewItemsTabItemViewModel> GetPendingMsrpRows()
    {
        // Example: a loaded row with an id whose MSRP was edited from empty to 19.99 is pending; a
        // row whose MSRP was cleared is not, since it has no value to write. The query stays lazy
        // and is re-evaluated on each call, including each can-execute check.
        var source = ShowOnlySelected ? SelectedItems : Items;
        return (source ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
            .Where(r => r is not null && r.Id.HasValue && r.MsrpChanged && r.MSRP.HasValue);
    }

    /// <summary>
    /// Virtual; read-only catalogs cannot save, and the command is enabled only while some shown
    /// row has a pending MSRP.
    /// </summary>
    protected virtual bool CanSaveMsrpToItems() => !IsCatalogReadOnly && GetPendingMsrpRows().Any();

    /// <summary>
    /// Saves the changed MSRP values of the shown rows to their items, then refreshes the list.
    /// </summary>
    private async Task SaveMsrpToItems()
    {
        // Values are written first, then the list is reloaded from the server.
        await UpdateItemMasterMsrp(GetPendingMsrpRows());
        await RefreshData();
    }

    /// <summary>
    /// Rows with an item id that carry unsaved price edits.
    /// </summary>
    protected IList<CrmInventoryOverviewItemsTabItemViewModel> GetPendingPriceRows(IEnumerable<CrmInventoryOverviewItemsTabItemViewModel> rows)
    {
        // Null input gives an empty list; null rows and rows without an item id are left out.
        return (rows ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
            .Where(r => r is not null && r.Id.HasValue && r.PriceChanged)
            .ToList();
    }

    /// <summary>
    /// Asks what to do with pending, uncommitted regular price edits before an operation runs.
    /// Returns <see cref="SavePriceChangesChoice.None"/> if the user aborts and
    /// <see cref="SavePriceChangesChoice.SheetOnly"/> when nothing is pending.
    /// </summary>
    protected async Task<SavePriceChangesChoice> AskWherePriceChangesGo(IList<CrmInventoryOverviewItemsTabItemViewModel> pendingPriceRows, string targetName)
    {
        // Nothing pending means no dialog and a choice that leaves the item master alone.
        if (pendingPriceRows == null || pendingPriceRows.Count == 0) return SavePriceChangesChoice.SheetOnly;

        // Example: a case price edited from 24.00 to 22.50 appears as current 24.00 and new 22.50
        // for that item.
        ViewParams["InputModel"] = new SavePriceChangesInput
        {
            TargetName = targetName,
            Changes = pendingPriceRows.Select(r => new PendingPriceChangeRowModel
            {
                ItemId = r.Id,
                ItemNumber = r.Name,
                Description = r.Description,
                CurrentPrice = r.OriginalCasePrice,
                NewPrice = r.CasePrice
            }).ToList()
        };

        var dialogResult = await new DialogControl<object>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.SavePriceChangesWindow)).ShowDialog<object>();
        return _saveChoiceReader.Read(dialogResult);
    }

    /// <summary>
    /// Loads item master fields and prices needed for bulk price updates (CasePack, RatePerPiece for percent CasePrice rows).
    /// </summary>
    protected async Task<IList<BulkPriceUpdateItemDto>> LoadBulkPricingDtos(IList<long> itemIds)
    {
        // No ids gives an empty list without calling the service.
        if (itemIds == null || itemIds.Count == 0)
            return new List<BulkPriceUpdateItemDto>();

        // The bulk price update search returns the full pricing record of each item.
        var itemsWithPricing = await _itemService.Search(new BulkPriceUpdateFilter
        {
            Ids = itemIds,
            Skip = 0,
            Take = itemIds.Count
        });

        // A null result from the service also gives an empty list.
        return itemsWithPricing?.ToList() ?? new List<BulkPriceUpdateItemDto>();
    }

    /// <summary>
    /// Saves the supplied rows' Case Price as the items' regular price A.
    /// </summary>
    protected async Task UpdateItemMasterPriceA(IList<CrmInventoryOverviewItemsTabItemViewModel> rows)
    {
        // Rows without an item id are skipped; when none remain, the service is not called.
        var models = (rows ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
            .Where(r => r is not null && r.Id.HasValue)
            .Select(r => new BulkItemUpdateValueModel { ItemId = r.Id.Value, Price = r.CasePrice })
            .ToList();
        if (models.Count == 0) return;

        // Each row's CasePrice is sent with the CasePrice price type.
        await _itemService.BulkUpdatePriceListPriceForItems(models, BulkPriceType.CasePrice);
    }

    /// <summary>
    /// Saves the supplied rows' MSRP values to their items.
    /// </summary>
    protected async Task UpdateItemMasterMsrp(IEnumerable<CrmInventoryOverviewItemsTabItemViewModel> rows)
    {
        // Rows without an MSRP value are skipped, so a cleared MSRP is never written.
        var models = (rows ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
            .Where(r => r is not null && r.Id.HasValue && r.MSRP.HasValue)
            .Select(r => new BulkItemUpdateValueModel { ItemId = r.Id.Value, MSRP = r.MSRP.Value })
            .ToList();
        if (models.Count == 0) return;

        // Called without a price type; only the MSRP values are set on the models.
        await _itemService.BulkUpdatePriceListPriceForItems(models);
    }

    /// <summary>
    /// Resolves the export directory honoring the user's configured default.
    /// Falls back to Documents when unset, and to Documents (with a warning) when the
    /// configured path is missing or unreachable — never silently writes elsewhere.
    /// </summary>
    protected string ResolveExportDirectory()
    {
        var documentsDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        var configured = _userSettings.OfferSheetExportDirectory;

        if (string.IsNullOrWhiteSpace(configured))
            return documentsDir;

        if (Utils.Helpers.ExportDirectoryHelper.IsUsable(configured))
            return configured;

        // Shown on every export for as long as the configured path stays unusable.
        _messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_exportDirectoryUnavailable, configured), MessageType.Warning);
        return documentsDir;
    }

    protected virtual IList<long> GetExportItemIds()
    {
        // Ids of rows held in SelectedItems; with nothing selected the list is empty, and the
        // exports then use the whole filter instead of an id list.
        return SelectedItems?
            .Where(c => c.Id.HasValue)
            .Select(c => c.Id.Value)
            .ToList();
    }

    protected async Task<IList<long>> GetExportItemIdsAsync()
    {
        // A mass selection takes priority over the rows in SelectedItems.
        if (AllSelected)
            return await ResolveSelectedItemIdsAsync();
        return GetExportItemIds();
    }

    /// <summary>
    /// Manual lot overrides of the shown rows for exports.
    /// </summary>
    protected virtual IList<CRMInventoryItemDto> GetExportLotOverlays()
    {
        var source = ShowOnlySelected ? SelectedItems : Items;
        // Each overlay carries only the id and a new list of the row's manual lots.
        return (source ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
            .Where(r => r is not null && r.Id.HasValue && r.HasManualLots)
            .Select(r => new CRMInventoryItemDto
            {
                Id = r.Id,
                Lots = r.ManualLots.ToList()
            })
            .ToList();
    }

    protected virtual IList<CRMInventoryItemDto> GetExportPriceOverlays()
    {
        // Virtual and empty here, so no case price overlays apply unless a derived tab supplies
        // them.
        return new List<CRMInventoryItemDto>();
    }

    private IList<CRMInventoryItemDto> MergeExportLotOverlays(IList<CRMInventoryItemDto> inputValues)
    {
        var overlays = GetExportLotOverlays();
        var priceOverlays = GetExportPriceOverlays();
        // With no overlays of either kind the input is returned as it is, null included.
        if ((overlays == null || overlays.Count == 0) &&
            (priceOverlays == null || priceOverlays.Count == 0))
        {
            return inputValues;
        }

        // A null input becomes a new list so overlays can still be added.
        inputValues ??= new List<CRMInventoryItemDto>();

        // Lot overlays overwrite the lots of a matching entry or add an entry with only id and
        // lots. Example: input [Id 5] with a lot overlay for Id 7 gives [Id 5, Id 7 with lots].
        foreach (var overlay in (overlays ?? new List<CRMInventoryItemDto>()).Where(o => o?.Id.HasValue == true))
        {
            var target = inputValues.FirstOrDefault(x => x.Id == overlay.Id);
            if (target is not null)
                target.Lots = overlay.Lots;
            else
                inputValues.Add(new CRMInventoryItemDto { Id = overlay.Id, Lots = overlay.Lots });
        }

        // Price overlays only fill an empty CasePrice: input Id 5 with CasePrice 10 and an overlay
        // of 12 keeps 10, while an overlay for an absent Id 8 adds a new entry with its price.
        foreach (var overlay in (priceOverlays ?? new List<CRMInventoryItemDto>())
                     .Where(o => o?.Id.HasValue == true && o.CasePrice.HasValue))
        {
            var target = inputValues.FirstOrDefault(x => x.Id == overlay.Id);
            if (target is not null)
            {
                if (!target.CasePrice.HasValue)
                    target.CasePrice = overlay.CasePrice;
            }
            else
            {
                inputValues.Add(new CRMInventoryItemDto { Id = overlay.Id, CasePrice = overlay.CasePrice });
            }
        }

        // Entries of the input list are changed in place.
        return inputValues;
    }

    public SimpleAsyncDelegateCommand IncludeIncomingPosCommand => GetAsyncCommand(() => IncludeIncomingPosCommand, IncludeIncomingPos);

    private async Task IncludeIncomingPos()
    {
        // Options are reloaded each time so the dialog reflects the current purchase orders; a
        // null result gives an empty list.
        var options = await _crmInventoryService.LoadSelectableIncomingPos();
        IncomingPos = new ObservableCollection<IncomingPoOptionDto>(options ?? new List<IncomingPoOptionDto>());

        // Selected orders that are no longer offered are dropped. Example: selection {3, 8} with
        // options {3, 5} becomes {3}.
        var eligibleIds = new HashSet<long>(IncomingPos.Select(p => p.PoId));
        SelectedIncomingPos = new ObservableCollection<IncomingPoOptionDto>(
            (SelectedIncomingPos ?? new ObservableCollection<IncomingPoOptionDto>())
                .Where(p => p is not null && eligibleIds.Contains(p.PoId)));

        var currentlySelected = SelectedIncomingPos.Select(x => x.PoId).ToList();
        ViewParams["InputModel"] = new IncludeIncomingPosInput
        {
            Options = IncomingPos.ToList(),
            CurrentlySelected = currentlySelected
        };

        var dialogResult = await new DialogControl<IncludeIncomingPosResult>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.IncludeIncomingPosWindow))
            .ShowDialog<object>();
        // A cancelled dialog keeps the trimmed selection and skips the refresh.
        if (dialogResult == null) return;

        // The new selection is rebuilt from the option objects, so it only holds orders that are
        // currently offered; with dialog result [5] it becomes {5} and the list reloads.
        var chosen = new HashSet<long>(dialogResult.SelectedPoIds);
        SelectedIncomingPos = new ObservableCollection<IncomingPoOptionDto>(
            IncomingPos.Where(p => p is not null && chosen.Contains(p.PoId)));

        await RefreshData();
    }

    private async Task<bool> SaveExcelWithImagesReport() => await SaveExcelReportAsync(true);

    private async Task<bool> SaveExcelByBrandReport() => await SaveExcelByBrandReportAsync(false);

    private async Task<bool> SaveExcelByBrandWithImagesReport() => await SaveExcelByBrandReportAsync(true);

    /// <summary>
    /// Carries the on-screen values of a row so the reports use what the user sees and edited
    /// rather than stored values.
    /// </summary>
    private CRMInventoryItemDto MapRowToExportInputValue(CrmInventoryOverviewItemsTabItemViewModel row) => new()
    {
        Id = row.Id,
        RatePerPiece = row.RatePerPiece,
        SuggestedQty = row.SuggestedQty,
        SuggestedPrice = row.SuggestedPrice,
        CasePack = row.CasePack,
        CasePrice = row.CasePrice,
        MSRP = row.MSRP,
        OfferedQuantity = row.OfferedQuantity,
        Cost = row.Cost,
    };

    private async Task<bool> SaveExcelByBrandReportAsync(bool showImages)
    {
        // In the selected-items view the ticked selected rows supply values; otherwise only
        // changed rows of the loaded page do.
        var inputValues = ShowOnlySelected.Equals(true)
            ? SelectedItems?.Where(x => x.Selected).Select(MapRowToExportInputValue).ToList()
            : Items?.Where(x => x.Changed).Select(MapRowToExportInputValue).ToList();

        var ids = await GetExportItemIdsAsync();
        // With an id list, values for items outside it are dropped. Example: values for 3, 4, 9
        // and ids [4, 9] keep 4 and 9.
        if (ids?.Count > 0) inputValues = inputValues?.WhereInBy(ids, (item, id) => item.Id == id).ToList();

        // With ids, the export filter is rebuilt from BaseFilter.Copy(Filter) as a
        // CRMInventoryFilter; without, Filter is deep-cloned whole. The assignments below then go
        // to that clone rather than to Filter.
        var filter = ids?.Count > 0 ? BaseFilter.Copy(Filter).DeepClone<BaseFilter, CRMInventoryFilter>() : Filter.DeepClone();
        // Columns whose ShowRow is null count as visible; only an explicit false hides one.
        var generateReportModel = new ExportFileConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto>
        {
            Filter = filter,
            VisibleColumns = ColumnSelector.Columns
                .Where(x => x.ShowRow != false)
                .Select(x => x.ColumnKey)
                .ToList(),
        };

        generateReportModel.Filter.Ids = ids;
        generateReportModel.Filter.LimitInStockQty = LimitInStockQty;
        generateReportModel.Filter.QuantityMode = FormBuilderSettings?.QuantityMode;
        // The by-brand export looks for a template of the brand document type first, then the
        // inventory overview type.
        generateReportModel = await IncludeEmailTemplateToExport<CRMInventoryFilter, CRMInventoryItemDto>(generateReportModel, EmailTemplateByBrandDocTypes);
        generateReportModel.InputValues = MergeExportLotOverlays(inputValues);

        // The busy state is turned off in finally, whether the report succeeds or throws.
        Wait(true);

        try
        {
            generateReportModel.ShowImages = showImages;
            await using var report = await _crmInventoryReportService.BuildInventoryItemsExcelByBrandReport(generateReportModel);
            // Written as "Inventory by Brand" followed by the date in yyyyMMdd format and .xlsx,
            // with the name made unique by SaveExportFileAsync.
            await SaveExportFileAsync(report, ResolveExportDirectory(), "Inventory by Brand", ".xlsx");

            return true;
        }
        catch (Exception ex)
        {
            // Any exception during building or writing ends the export with false.
            return false;
        }
        finally
        {
            Wait(false);
        }
    }


    private async Task<bool> SaveExcelReportAsync(bool showImages)
    {
        // Same value selection as the by-brand export: ticked selected rows in the selected-items
        // view, otherwise changed rows of the page.
        var inputValues = ShowOnlySelected.Equals(true) ? SelectedItems?.Where(x => x.Selected).Select(MapRowToExportInputValue).ToList() : Items?.Where(x => x.Changed).Select(MapRowToExportInputValue).ToList();
        
        var ids = await GetExportItemIdsAsync();
        if (ids?.Count > 0) inputValues = inputValues?.WhereInBy(ids, (item, id) => item.Id == id).ToList();
        
        var filter = ids?.Count > 0 ? BaseFilter.Copy(Filter).DeepClone<BaseFilter, CRMInventoryFilter>() : Filter.DeepClone();
        var generateReportModel = new ExportFileConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto>
        {
            Filter = filter,
            VisibleColumns = ColumnSelector.Columns
                .Where(x => x.ShowRow != false)
                .Select(x => x.ColumnKey)
                .ToList(),
        };

        generateReportModel.Filter.Ids = ids;
        generateReportModel.Filter.LimitInStockQty = LimitInStockQty;
        generateReportModel.Filter.QuantityMode = FormBuilderSettings?.QuantityMode;
        // No document types are passed, so only the inventory overview template is tried.
        generateReportModel = await IncludeEmailTemplateToExport<CRMInventoryFilter, CRMInventoryItemDto>(generateReportModel);
        generateReportModel.InputValues = MergeExportLotOverlays(inputValues);

        // The column dialog writes the chosen columns into the report model.
        ViewParams["InputModel"] = new ExportFileConfiguratorDialogInputModel
        {
            SourceColumns = ColumnSelector.Columns.ToList(),
            ResultModel = generateReportModel,
        };
        var dialogControl = new DialogControl<object>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.ExportFileConfiguratorDialogControl));
        var result = await dialogControl.ShowDialog<object>(title: OMS.Resources.Dictionary.t_exportToExcel);
        // A cancelled column dialog ends the export before the busy state is shown.
        if (result == null) return false;

        Wait(true);

        try
        {
            generateReportModel.ShowImages = showImages;
            await using var report = await _crmInventoryReportService.BuildInventoryItemsExcelReport(generateReportModel);
            // Written as "Inventory" followed by the date in yyyyMMdd format and .xlsx.
            await SaveExportFileAsync(report, ResolveExportDirectory(), "Inventory", ".xlsx");

            return true;
        }
        catch (Exception e)
        {
            // Any exception during building or writing ends the export with false.
            return false;
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// The document types whose e-mail template goes with a by-brand export, in order of
    /// preference.
    /// </summary>
    protected static readonly IList<BusinessObjectType> EmailTemplateByBrandDocTypes = new List<BusinessObjectType> { BusinessObjectType.CrmBrand, BusinessObjectType.CrmInventoryOverview };

    /// <summary>
    /// Puts the default e-mail template of the first document type that has one (the inventory
    /// overview when none are named) on the export model.
    /// </summary>
    protected async Task<ExportFileConfiguratorModel<TFilter, TItem>> IncludeEmailTemplateToExport<TFilter, TItem>(ExportFileConfiguratorModel<TFilter, TItem> model, IList<BusinessObjectType> docTypes = null)
        where TFilter : BaseFilter
    {
        // Templates are loaded one document type at a time and the loop stops at the first type
        // that has a default; when none has one, the model's EmailTemplate is left unchanged.
        var emailTemplateService = DependencyLocatorBase.Resolve<EmailTemplateService>();
        foreach (var docType in docTypes ?? new List<BusinessObjectType> { BusinessObjectType.CrmInventoryOverview })
        {
            var template = await emailTemplateService.LoadDefaultTemplate(docType, EmailTemplateActionType.SendEmail);
            if (template != null)
            {
                model.EmailTemplate = template;
                break;
            }
        }

        return model;
    }

    /// <summary>
    /// Writes an exported report into the export folder under a name that is not taken yet and
    /// tells the user where it went. A missing report writes nothing.
    /// </summary>
    protected async Task SaveExportFileAsync(Stream report, string directory, string title, string extension)
    {
        if (report == null)
        {
            return;
        }

        // Example: title "Inventory" and extension ".pdf" give "Inventory <yyyyMMdd>.pdf" in the
        // directory, passed through CheckFile so an existing file is not overwritten.
        var fullPath = _uniqueFileNameChecker.CheckFile(Path.Combine(directory, $"{title} {DateTime.Now:yyyyMMdd}{extension}"), null);
        await using (var fileStream = File.Create(fullPath))
        {
            await report.CopyToAsync(fileStream);
        }

        // The message shows the full path of the written file.
        _messageDialog.Show(fullPath, MessageType.Info);
    }

    /// <summary>
    /// Exports the items to a PDF file: the PDF dialog chooses the pictures per page and the order,
    /// and the file goes into the export folder.
    /// </summary>
    private async Task<bool> SavePdfReportAsync()
    {
        // Ids are resolved before the dialog opens, so the value list is narrowed the same way as
        // in the Excel exports.
        var ids = await GetExportItemIdsAsync();
        var inputValues = ShowOnlySelected.Equals(true)
            ? SelectedItems?.Where(x => x.Selected).Select(MapRowToExportInputValue).ToList()
            : Items?.Where(x => x.Changed).Select(MapRowToExportInputValue).ToList();
        if (ids?.Count > 0) inputValues = inputValues?.WhereInBy(ids, (item, id) => item.Id == id).ToList();

        // The result is cast with as, so a result of any other type is handled like a cancel.
        var result = await new DialogControl<object>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.ExportPdfConfiguratorDialog))
            .ShowDialog<object>(title: OMS.Resources.Dictionary.t_exportToExcel) as ExportPdfConfiguratorBaseModel;
        // A null result from the dialog means the user cancelled, and nothing is generated.
        if (result == null) return false;

        var filter = ids?.Count > 0 ? BaseFilter.Copy(Filter).DeepClone<BaseFilter, CRMInventoryFilter>() : Filter.DeepClone();
        // Pictures per page and the sort order come from the dialog; the filter is built the same
        // way as for the Excel exports.
        var generateReportModel = new ExportPdfConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto>
        {
            Filter = filter,
            ItemsPerPage = result.ItemsPerPage,
            SortBy = result.SortBy,
            IsDescending = result.IsDescending,
        };
        generateReportModel.Filter.Ids = ids;
        generateReportModel.Filter.LimitInStockQty = LimitInStockQty;
        generateReportModel.Filter.QuantityMode = FormBuilderSettings?.QuantityMode;
        generateReportModel.InputValues = MergeExportLotOverlays(inputValues);

        Wait(true);
        try
        {
            await using var report = await _crmInventoryReportService.BuildInventoryItemsPdfReport(generateReportModel);
            await SaveExportFileAsync(report, ResolveExportDirectory(), "Inventory", ".pdf");
            return true;
        }
        catch (Exception)
        {
            // Any exception during building or writing ends the export with false.
            return false;
        }
        finally
        {
            Wait(false);
        }
    }

    private async Task<bool> SaveEmailReportAsync()
    {
        var ids = await GetExportItemIdsAsync();
        // The computed Net Color legend column is left out of the e-mail column choices.
        var columnsSelector = ColumnSelector.Columns
            .Where(x => x.ColumnKey != "Net Color")
            .ToList();

        var filter = ids?.Count > 0 ? BaseFilter.Copy(Filter).DeepClone<BaseFilter, CRMInventoryFilter>() : Filter.DeepClone();
        var generateReportModel = new ExportEmailConfiguratorModel<CRMInventoryFilter, CRMInventoryItemDto>
        {
            Filter = filter
        };

        generateReportModel.Filter.Ids = ids;
        generateReportModel.Filter.LimitInStockQty = LimitInStockQty;
        generateReportModel.Filter.QuantityMode = FormBuilderSettings?.QuantityMode;

        ViewParams["InputModel"] = new ExportEmailConfiguratorDialogInputModel
        {
            SourceColumns = columnsSelector,
            ResultModel = generateReportModel,
            TableKey = "Inventory_CRM_Find_Items_Export_Email"
        };

        if (await new DialogControl<object>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.ExportEmailConfiguratorDialogControl)).ShowDialog<object>(null, OMS.Resources.Dictionary.t_exportToOutlook) == null) return false;

        Wait(true);

        try
        {
            // Unlike the file exports, only changed rows supply values here: changed selected rows
            // inside the id list, or changed rows of the loaded page without ids.
            var dataRows = ids?.Count > 0
                ? SelectedItems.Where(x => x.Changed).WhereInBy(ids, (item, id) => item.Id == id).ToList()
                : Items.Where(x => x.Changed).ToList();

            var inputValues = dataRows.Select(MapRowToExportInputValue).ToList();
            generateReportModel.InputValues = MergeExportLotOverlays(inputValues);

            // The service returns the HTML grid to insert into the message and the files to
            // attach.
            var htmlReportModel = await _crmInventoryReportService.GetInventoryItemsEmailDataGridString(generateReportModel);

            var fullPaths = new List<string>();

            if (htmlReportModel.Files?.Count > 0)
            {
                foreach (var file in htmlReportModel.Files)
                {
                    // Attachments go to the temp folder under their stored names, made unique by
                    // CheckFile.
                    var fileNameWithPath = Path.Combine(Path.GetTempPath(), file.OriginalFileName);
                    var fullPath = _uniqueFileNameChecker.CheckFile(fileNameWithPath, null);
                    var stream = await _fileStorageService.Load(file.Id);
                    // An empty stream writes no file, but its path is still added; SendToOutlook
                    // then finds it absent and asks whether to send without it.
                    if (stream.Length != 0)
                    {
                        using (var fileStream = File.Create(fullPath))
                        {
                            StreamHelper.CopyStream(stream, fileStream);
                        }
                    }

                    fullPaths.Add(fullPath);
                }
            }

            // The HTML grid replaces the items-table placeholder in the template text.
            await SendToOutlook(generateReportModel.EmailTemplate, fullPaths, htmlReportModel.HtmlString);

            return true;
        }
        catch (Exception e)
        {
            // Any exception while preparing the mail ends the export with false.
            return false;
        }
        finally
        {
            Wait(false);
        }
    }

    private async Task SendToOutlook(EmailTemplateDto emailTemplate, IList<string> filePaths, string itemsDataGridHtml)
    {
        // Nested inside the caller's busy state; this finally turns it off before the caller's
        // finally does.
        Wait(true);

        try
        {
            // Declining to send without the absent files ends here; accepting removes them from
            // filePaths, so the caller's list is changed in place.
            var notExistedAttachments = CheckAttachmentsExistence(filePaths);
            if (notExistedAttachments.Any())
            {
                if (_messageDialog.Show(OMS.Resources.Dictionary.m_CrmLinkedFilesMissing, MessageType.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;

                foreach (var notExistedAttachment in notExistedAttachments)
                {
                    filePaths.Remove(notExistedAttachment);
                }
            }

            // A single attachment with a disallowed extension cancels the whole send after listing
            // the disallowed extensions.
            foreach (var file in filePaths)
            {
                var fileExtension = Path.GetExtension(Path.GetFileName(file));

                if (EmailManager.NotAllowedFileExtensions.Contains(fileExtension))
                {
                    _messageDialog.Show(string.Format(OMS.Resources.Dictionary.m_SendEmailFileExtensionError, string.Join(", ", EmailManager.NotAllowedFileExtensions)), MessageType.Error);
                    return;
                }
            }

            // The limit passed to the size check is 10,000,000 bytes.
            if (!FileHelperEx.CheckFilesSize(10000000, filePaths.ToArray()))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_CrmAttachmentsTooLarge, MessageType.Error);
                return;
            }

            // The template supplies subject, text and id; the mail is tagged as an order estimate.
            var model = new EmailManagerModel
            {
                BusinessObjectType = BusinessObjectType.Order,
                PageType = PageType.Estimate,
                EmailText = emailTemplate.EmailText,
                FilePath = filePaths.ToArray(),
                Subject = emailTemplate.Subject,
                EmailTemplateId = emailTemplate.Id
            };

            // The placeholder is the display name of ItemsDataTable in square brackets; every
            // occurrence in the text is replaced by the HTML grid, and a null text stays null.
            var dataTableShortcut = "[" + AttributeHelper.GetDisplayName(EmailShortcutType.ItemsDataTable) + "]";

            model.EmailText = model.EmailText?.Replace(dataTableShortcut, itemsDataGridHtml);

            await _sendEmailManager.Send(model);
        }
        catch (OutlookDraftHelperUnavailableException e)
        {
            // The Outlook helper being unavailable is logged and gets its own message; any other
            // exception shows the generic send error without logging.
            _loggerFactory.Logger.Error(e);
            _messageDialog.Show(OMS.Resources.Dictionary.m_openOutlookError, MessageType.Error);
        }
        catch (Exception e)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_SendEmailException, MessageType.Error);
        }
        finally
        {
            Wait(false);
        }
    }

    private IList<string> CheckAttachmentsExistence(IList<string> filePaths)
    {
        // Returns the paths for which File.Exists is false; an empty list means every file is
        // present.
        var notExistedAttachments = new List<string>();

        foreach (var filePath in filePaths)
        {
            if (!File.Exists(filePath))
                notExistedAttachments.Add(filePath);
        }

        return notExistedAttachments;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // Registered with this view model as the recipient, so item list updates refresh the
        // matching row.
        Messenger.Register<ItemDto>(EventMessageTypes.ItemListUpdate, RefreshListAfterNewModel, this);
    }

    protected void RefreshListAfterNewModel(ItemDto value)
    {
        // Started without awaiting; updates without an id are ignored.
        if (value.Id.HasValue)
            _ = UpdateItem(value.Id.Value);
    }

    private async Task UpdateItem(long id)
    {
        // Only a row on the loaded page is refreshed; rows held only in SelectedItems keep their
        // model.
        var selectedItem = Items.FirstOrDefault(x => x.Model.Id == id);
        var model = (await _crmInventoryService.Search(new CRMInventoryFilter
            {
                Skip = 0,
                Take = int.MaxValue,
                Ids = new List<long> { id }
            })).FirstOrDefault();

        // Nothing changes when the row is not on the page or the search no longer finds the item.
        if (model == null || selectedItem == null)
            return;

        selectedItem.Model = model;
        // The model is replaced and every property is renotified so the row shows the new values.
        selectedItem.RaisePropertiesChanged();
    }

    private async Task<bool> SearchCustomers(OMS.Domain.Models.Filter.SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, true);

        // Skip 0 starts a new search and replaces the list; later pages append.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        // Reports whether this page had any customers.
        return customers.Any();
    }

    private void OpenItemQuickView(long? id)
    {
        // Nothing opens when no parent, and so no panel, is available.
        ItemQuickViewPanel?.Show(id);
    }
    #endregion

    protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only changes to Selected matter; all other row property changes are ignored.
        if (e.PropertyName?.Equals("Selected") ?? false)
        {
            // Ignore Selected changes triggered by programmatic sync from SelectedItems (suppress SelectAll revert)
            if (_suppressSelectionSync)
                return;

            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            // CRM keeps SelectedItems as a global multi-page selection while Items only represents
            // the current page. Mirror per-row user toggles incrementally so we never wipe other
            // pages' selections, and never enumerate the full dataset when the UI checkbox changes.
            var itemListModel = (CrmInventoryOverviewItemsTabItemViewModel)sender;
            // SelectedItems may hold a different instance for the same id, for example one from an
            // earlier visit of this page, so lookups compare ids.
            var selectedItem = SelectedItems.FirstOrDefault(c => c.Id == itemListModel.Id);
            var itemFromItems = Items.FirstOrDefault(c => c.Id == itemListModel.Id);

            if (itemListModel.Selected)
            {
                // A tick adds the row once, and while a mass selection is active its id is
                // included there as well.
                if (selectedItem == null)
                    SelectedItems.Add(itemListModel);

                if (AllSelected && itemListModel.Id.HasValue)
                    _fullResultSelection.Include(itemListModel.Id.Value);
            }
            else
            {
                // Unticking clears the page copy with the same id too, then removes both the
                // instance found by id and the sender, so neither a stale nor the current instance
                // stays selected; removing an absent entry does nothing.
                if (itemFromItems != null)
                    itemFromItems.Selected = false;

                SelectedItems.Remove(selectedItem);
                SelectedItems.Remove(itemListModel);

                // While a mass selection is active, the unticked id is excluded from it.
                if (AllSelected && itemListModel.Id.HasValue)
                    _fullResultSelection.Exclude(itemListModel.Id.Value);
            }

            RaisePropertyChanged(() => SelectedItemsCount);
            RaisePropertyChanged(() => SelectedItemsCountText);

            // The selected-items panel is only driven in Select mode.
            if (ViewMode == ViewMode.Select)
                CanShowSelectedItemsPanel = SelectedItems.Count >= 1;

            // The selection count gates most commands, so they are requeried after every tick.
            this.RaiseCanExecuteChanged();
        }
    }
}
