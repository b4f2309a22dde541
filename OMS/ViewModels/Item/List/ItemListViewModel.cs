/*
 * View model behind the item list screen: it holds the services its commands call and the filter
 * and display state of the list, and it exposes the toolbar and row actions as command properties.
 * Each command property passes an expression naming itself to GetCommand or GetAsyncCommand, along
 * with a handler and, for some, a can-execute predicate. The bulk assign popup builds a
 * ListPanelPayload from the current selection and hands it to NavigateToAdditionalPanelDialog,
 * which uses the payload's DetailedPanel value to pick the panel to show. Opening item receipts
 * works differently: the row's item is written into ViewParams and then the navigation explorer
 * opens the screen.
 */
using System.Collections.ObjectModel;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduling;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using NLog;
using OMS.Client.Data;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ECommerce.Models.Channel;
using OMS.Helpers.Report;
using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Quoting.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Schedule.Navigation;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;

namespace OMS.ViewModels.Item.List;

public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>,
    IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
{
    #region Private

    #region Services

    /// <summary>
    /// Services the commands call; being readonly, each is assigned only in a constructor or
    /// initializer and never replaced afterwards.
    /// </summary>
    private readonly ItemService _itemService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

    /// <summary>
    /// The schedule, quoting and web portal navigation helpers open screens outside the item list,
    /// next to the general navigation explorer above.
    /// </summary>
    private readonly ScheduleNavigationExplorer _scheduleNavigationExplorer;
    private readonly DepartmentService _departmentService;
    private readonly ReportDataSourceService _reportService;
    private readonly ItemPrintService _itemPrintService;
    private readonly DialogHelper _dialogHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly ItemClassService _itemClassService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly ECommerceChannelService _eCommerceChannelService;
    private readonly IExcelHelper _excelHelper;
    private readonly SecurityManager _securityManager;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly ItemMapper _itemMapper;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly CustomFieldService _customFieldService;
    private readonly CustomDictionaryService _customDictionaryService;
    private readonly WarehouseService _warehouseService;
    private readonly VendorService _vendorService;

    #endregion

    /// <summary>
    /// Filter and display state kept for each list instance; the nullable numeric and enum fields
    /// let null mean "not set", which is a different value from zero.
    /// </summary>
    private bool _selectAll;
    private ItemType? _selectedType;
    private decimal? _safetyStockQty;
    private string _name;
    private string _manufacturingNumber;
    private bool _showAddButton;
    private bool _showSaveToExcelWithImagesButton;
    private string _barcode;
    private string _description;
    /// <summary>
    /// Paired lower and upper bounds for sale price and stock quantity, kept as two independent
    /// nullable values.
    /// </summary>
    private decimal? _salePriceFrom;
    private decimal? _salePriceTo;
    private decimal? _inStockFrom;
    private decimal? _inStockTo;
    private bool _onlyInStock;
    private bool _withNoDepartment;
    private bool _includeAllBrands;
    private bool _withNoBrands;
    private bool _includeAllCategories;
    private bool _withNoCategories;
    private long? _selectedItemId;
    /// <summary>
    /// Ids of the chosen rows; the element type is nullable, so an entry may be null.
    /// </summary>
    private IList<long?> _selectedModels;
    private bool _canShowChannels;
    private bool _filterBrandByDepartment;
    private bool _filterCategoryByDepartment;
    private bool _filterCategoryByBrand;
    private bool _showPushToOtherSystemsButton;
    private DateRange _saleOrderDateRange;
    private DateRange _requestedShipDateRange;
    private bool _includeOrdersWithNoRequestedShipDate;
    /// <summary>
    /// ObservableRangeCollection is used for lists that are refilled as a whole, while the
    /// ObservableCollection fields below hold the option lists and their selected subsets.
    /// </summary>
    private ObservableRangeCollection<NameDto> _departmentsFilter;
    private NameDto _selectedDepartmentFilter;
    private bool _useSkuForItems;
    private bool _advancedSearch;
    private bool _canShowSelectedItemsPanel;
    private CustomOrderDataModel _customOrderData;
    private ExcelCustomOrderDataModel _excelCustomOrderDataModel;
    private ItemOverviewTabMenu _selectedTabMenu;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _customerType;
    private ObservableCollection<NameDescriptionDto> _selectedCategories;
    private ObservableCollection<NameDescriptionDto> _itemClasses;
    private ObservableCollection<NameDescriptionDto> _selectedItemClasses;
    private ObservableCollection<DynamicDictionaryItemDto> _dynamicDictionarySizes;
    private ObservableCollection<DynamicDictionaryItemDto> _selectedDynamicDictionarySizes;
    private ObservableCollection<DynamicDictionaryItemDto> _dynamicDictionaryColors;
    private ObservableCollection<DynamicDictionaryItemDto> _selectedDynamicDictionaryColors;
    private ObservableCollection<DynamicDictionaryItemDto> _dynamicDictionaries;
    private ObservableCollection<DynamicDictionaryItemDto> _selectedDynamicDictionaries;
    /// <summary>
    /// The date ranges are protected rather than private, so derived view models can read and
    /// replace them directly.
    /// </summary>
    protected DateRange _defaultDateRange;
    protected DateRange _dateRange;
    protected DateRange _dateCreatedRange;
    protected DateRange _lastReceivedOnDateRange;
    private ObservableRangeCollection<ECommerceChannelListItemDto> _eCommerceChannels;
    private ECommerceChannelListItemDto _eCommerceChannel;
    private bool _canShowWarehouses;
    private bool _underSafetyStock;
    private WarehouseDto _defaultWarehouse;
    private ItemListTotalDto _totals;
    private bool _hideActionsBar;
    private bool _hideInventoryItems;
    private bool _hideNonInventoryItems;
    private bool _hideServiceItems;
    private bool _hideGroupItems;
    private bool _hideAssemblyItems;
    private bool _hideOtherChargeItems;
    private bool _hidePaymentItems;
    private bool _hideDiscountItems;
    private bool _hideSalesTaxItems;
    private UnitOfMeasureDto _companySettingsWeightUom;
    private bool _companySettingsUsePackaging;
    /// <summary>
    /// Each active-state option is a display name paired with a value typed as object, so any kind
    /// of value can be stored; the selected one is one of those pairs.
    /// </summary>
    private KeyValuePair<string, object> _selectedActiveState;
    private List<KeyValuePair<string, object>> _initialActiveStates;
    private bool _notCalculateStockAvailableAllocated;
    private bool _showTotals;
    private bool _showOnlyStockItems;
    private bool _inProduction;
    private bool _showOnlyExcluded;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    /// <summary>
    /// Protected, like the date ranges, so derived view models can switch the extended view
    /// themselves.
    /// </summary>
    protected bool _extendedView;

    #endregion

    #region Commands

    /// <summary>
    /// The getter runs on every access; the lambda returning the property itself is how GetCommand
    /// is told which command is asked for, and the method group is the handler run on execute.
    /// </summary>
    public DelegateCommand InventoryAdjustmentItemCommand => GetCommand(() => InventoryAdjustmentItemCommand, InventoryAdjustment);
    /// <summary>
    /// A third argument is a predicate that decides whether the command can execute, here
    /// CanOpenItemOverview.
    /// </summary>
    public DelegateCommand OpenItemOverViewCommand => GetCommand(() => OpenItemOverViewCommand, ShowItemOverView, CanOpenItemOverview);
    /// <summary>
    /// The two-type-argument overload makes the command pass a typed parameter to its handler, here
    /// the ReportExportType chosen for the export.
    /// </summary>
    public DelegateCommand SaveExportReportCommand => GetCommand<DelegateCommand, ReportExportType>(() => SaveExportReportCommand, SaveExportReport);
    public DelegateCommand SaveExportReportWithoutImagesCommand => GetCommand<DelegateCommand, ReportExportType>(() => SaveExportReportWithoutImagesCommand, SaveExportReportWithoutImages);
    public DelegateCommand ExportExcelQtyByLocationsCommand => GetCommand(() => ExportExcelQtyByLocationsCommand, ExportExcelQtyByLocations);
    /// <summary>
    /// Barcode export goes through GetAsyncCommand, which yields a SimpleAsyncDelegateCommand
    /// rather than a DelegateCommand.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);
    public DelegateCommand ShowConsignmentReportCommand => GetCommand(() => ShowConsignmentReportCommand, ShowConsignmentReport, CanShowConsignmentReport);
    /// <summary>
    /// The related, substituted and bulk assign panel commands share CanShowAdditionalItemsPanel,
    /// so all three become enabled or disabled together.
    /// </summary>
    public DelegateCommand ShowRelatedItemsDetailPanelCommand => GetCommand(() => ShowRelatedItemsDetailPanelCommand, ShowRelatedDetailPanel, CanShowAdditionalItemsPanel);
    public DelegateCommand CreateNewSaleOrderCommand => GetCommand(() => CreateNewSaleOrderCommand, CreateNewSo);
    public DelegateCommand CreateNewPosCommand => GetCommand(() => CreateNewPosCommand, CreateNewPos);
    public DelegateCommand CreateNewPoCommand => GetCommand(() => CreateNewPoCommand, CreateNewPo);
    public DelegateCommand SuggestPoCommand => GetCommand(() => SuggestPoCommand, SuggestPo);
    /// <summary>
    /// Creating PO requests and ordering items to stock share CanOrderItemsToStock as their gate.
    /// </summary>
    public DelegateCommand CreatePoRequestsCommand => GetCommand(() => CreatePoRequestsCommand, CreatePoRequests, CanOrderItemsToStock);
    public DelegateCommand OrderItemsToStockCommand => GetCommand(() => OrderItemsToStockCommand, OrderItemsToStock, CanOrderItemsToStock);
    public DelegateCommand ShowSubstitutedItemsDetailPanelCommand => GetCommand(() => ShowSubstitutedItemsDetailPanelCommand, ShowSubstitutedDetailPanel, CanShowAdditionalItemsPanel);
    public DelegateCommand ShowBulkAssignBrandAndCategoriesDetailPanelCommand => GetCommand(() => ShowBulkAssignBrandAndCategoriesDetailPanelCommand, ShowBulkAssignBrandAndCategoriesDetailPanel, CanShowAdditionalItemsPanel);
    public DelegateCommand ShowCreateListingsByItemsDetailedPanelCommand => GetCommand(() => ShowCreateListingsByItemsDetailedPanelCommand, ShowCreateListingsByItemsDetailedPanel);
    public DelegateCommand GoToWebPortalCommand => GetCommand(() => GoToWebPortalCommand, GoToWebPortal);
    public DelegateCommand CheckQuotePricesCommand => GetCommand(() => CheckQuotePricesCommand, CheckQuotePrices);
    /// <summary>
    /// AssignCustomersCommand is gated by the same CanAssignVendors predicate as
    /// AssignVendorsCommand, so both are available under the same conditions.
    /// </summary>
    public DelegateCommand AssignVendorsCommand => GetCommand(() => AssignVendorsCommand, AssignVendors, CanAssignVendors);
    public DelegateCommand AssignCustomersCommand => GetCommand(() => AssignCustomersCommand, AssignCustomers, CanAssignVendors);
    public DelegateCommand UploadFileCommand => GetCommand(() => UploadFileCommand, UploadFile);
    public DelegateCommand UploadQbFileCommand => GetCommand(() => UploadQbFileCommand, UploadQbFile);
    public DelegateCommand ChooseFieldsToImportCommand => GetCommand(() => ChooseFieldsToImportCommand, ChooseFieldsToImportInviter);
    public DelegateCommand ChooseFieldsToImportForUpdateCommand => GetCommand(() => ChooseFieldsToImportForUpdateCommand, ChooseFieldsToImportInviterForUpdate);
    public DelegateCommand ChooseFieldsToImportForKitsCommand => GetCommand(() => ChooseFieldsToImportForKitsCommand, ChooseFieldsToImportForKits);
    public DelegateCommand ChooseFieldsToImportForIngredientsCommand => GetCommand(() => ChooseFieldsToImportForIngredientsCommand, ChooseFieldsToImportForIngredients);
    public DelegateCommand CopyItemCommand => GetCommand(() => CopyItemCommand, CopyItem, CanCopyItem);
    public DelegateCommand ShowChannelInfoCommand => GetCommand(() => ShowChannelInfoCommand, ShowChannelInfo, CanShowChannelInfo);
    /// <summary>
    /// Each of these receives the ItemListModel row it was invoked for as its parameter, so it
    /// works on that row rather than on SelectedModel.
    /// </summary>
    public DelegateCommand OpenChannelInfoCommand => GetCommand<DelegateCommand, ItemListModel>(() => OpenChannelInfoCommand, OpenChannelInfo);
    public DelegateCommand ShowReceivedTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowReceivedTabDetailedPanelCommand, ShowReceivedTabDetailedPanel);
    public DelegateCommand ShowItemCostHistoryCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowItemCostHistoryCommand, ShowItemCostHistory);
    public DelegateCommand ShowInStockTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowInStockTabDetailedPanelCommand, ShowInStockTabDetailedPanel);
    public DelegateCommand ShowSoldTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowSoldTabDetailedPanelCommand, ShowSoldTabDetailedPanel);
    public DelegateCommand ShowAvailableTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowAvailableTabDetailedPanelCommand, ShowAvailableTabDetailedPanel);
    public DelegateCommand ShowNotReservedTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowNotReservedTabDetailedPanelCommand, ShowNotReservedTabDetailedPanel);
    public DelegateCommand ShowSoDraftTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowSoDraftTabDetailedPanelCommand, ShowSoDraftTabDetailedPanel);
    public DelegateCommand ShowAllocatedTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowAllocatedTabDetailedPanelCommand, ShowAllocatedTabDetailedPanel);
    public DelegateCommand ShowIncomingPoTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowIncomingPoTabDetailedPanelCommand, ShowIncomingPoTabDetailedPanel);
    public DelegateCommand ShowSltTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowSltTabDetailedPanelCommand, ShowSltTabDetailedPanel);
    public DelegateCommand ShowInTransitTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowInTransitTabDetailedPanelCommand, ShowInTransitTabDetailedPanel);
    public DelegateCommand ShowCostTabDetailedPanelCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowCostTabDetailedPanelCommand, ShowCostTabDetailedPanel);
    public DelegateCommand CreateProductionRequestCommand => GetCommand(() => CreateProductionRequestCommand, CreateProductionRequest);
    public DelegateCommand PrintItemLabelsCommand => GetCommand(() => PrintItemLabelsCommand, PrintItemLabels, CanPrintItemLabels);
    public DelegateCommand ShowBulkDeletePopupCommand => GetCommand(() => ShowBulkDeletePopupCommand, ShowBulkDeletePopup, CanShowBulkDeletePopup);
    public DelegateCommand BulkAssignBrandsCategoriesToOrdersItemsShowPopupCommand => GetCommand(() => BulkAssignBrandsCategoriesToOrdersItemsShowPopupCommand, ShowBulkAssignBrandsCategoriesToOrdersItemsPopup);
    public DelegateCommand PushToRelatedSystemsCommand => GetCommand(() => PushToRelatedSystemsCommand, PushToRelatedSystemsAsync);
    public DelegateCommand SendStockToOtherSystemsCommand => GetCommand(() => SendStockToOtherSystemsCommand, SendStockToOtherSystems);
    /// <summary>
    /// The production list command is given the ProductionLineScheduleTabs value of the tab to open
    /// as its parameter.
    /// </summary>
    public DelegateCommand ShowProductionListCommand => GetCommand<DelegateCommand, ProductionLineScheduleTabs>(() => ShowProductionListCommand, ShowProductionList);
    public DelegateCommand ShowItemReceiptsForItemCommand => GetCommand<DelegateCommand, ItemListModel>(() => ShowItemReceiptsForItemCommand, ShowItemReceiptsForItem);
    #endregion

    #region Show Detailed

    /// <summary>
    /// Builds the payload from the list's state at the moment of the click. The barcode comes from
    /// the selected row and falls back to the filter's barcode: with no row selected, SelectedModel
    /// is null, so Filter.Barcode is used. HasNoItems and FromMultipleCustomers are copied as they
    /// are now, so later selection changes do not reach this payload. Source is resolved here, so a
    /// list shown in no tab passes a null window.
    /// </summary>
    private async void ShowBulkAssignBrandsCategoriesToOrdersItemsPopup()
    {
        // DetailedPanel is set to AssignBrandCategoriesToOrderItems, which is the case that makes
        // NavigateToAdditionalPanelDialog open the bulk assign panel.
        await NavigateToAdditionalPanelDialog(TabControlDetailedItemPanelTitlesConst.PreviewItemDetailedPanel,
            new ListPanelPayload
            {
                DetailedPanel = ItemDetailedPanel.AssignBrandCategoriesToOrderItems,
                HeaderText = "Assign Brand & Categories to Items",
                BarcodeForScanning = SelectedModel?.Barcode ?? Filter.Barcode,
                WindowManaging = CreateWindowManaging(Source),
                SelectedOrdersHasNoItems = HasNoItems,
                SelectedOrdersFromMultipleCustomers = FromMultipleCustomers,
            });
    }

    /// <summary>
    /// Nothing is selected in the list.
    /// </summary>
    public bool HasNoItems => SelectedItems.Count == 0;

    /// <summary>
    /// Set by the screen that opens the list when the items it shows come from the orders of more
    /// than one customer.
    /// </summary>
    public bool FromMultipleCustomers { get; set; }

    /// <summary>
    /// The tab the list is shown in; null while it is shown in no tab.
    /// </summary>
    public object Source => NavigationManager.FindMdiChildByViewModel(this);

    /// <summary>
    /// How a panel opened from the list is placed: relative to the given window.
    /// </summary>
    private static WindowManagingModel CreateWindowManaging(object source)
    {
        // Source may be null when the list is shown in no tab, and the model then carries a null
        // Source.
        return new WindowManagingModel { Source = source };
    }

    /// <summary>
    /// Opens the detailed panel the payload names (its title is the dialog's): assigning brands
    /// and categories shows the bulk assign panel for the selected items.
    /// </summary>
    private async Task NavigateToAdditionalPanelDialog(string title, ListPanelPayload payload)
    {
        // With a null payload the null-conditional gives null, which matches no case, so nothing
        // opens. Any DetailedPanel value other than the one listed also falls through without
        // doing anything.
        switch (payload?.DetailedPanel)
        {
            case ItemDetailedPanel.AssignBrandCategoriesToOrderItems:
                // Raises a change notification for SelectedItems before the panel receives the
                // collection, so anything bound to it re-reads the current selection first.
                RaisePropertyChanged(() => SelectedItems);
                // The panel is given the SelectedItems collection itself, and awaiting it means
                // this method, and the popup handler that awaits it, resume only after ShowAsync's
                // task completes.
                await BulkAssignBrandAndCategoriesPanel.ShowAsync(SelectedItems);
                break;
        }
    }

    /// <summary>
    /// Opens the item receipts list for the row's item.
    /// </summary>
    private void ShowItemReceiptsForItem(ItemListModel model)
    {
        // A null row, or a row whose Id is null, returns without writing ViewParams or navigating.
        if (model?.Id == null)
        {
            return;
        }

        // ShowItemReceipts is called without arguments, so the item reaches the receipts screen
        // only through ViewParams under the "InputModel" key. The entry is written first so it is
        // in place when the navigation runs. Only Id and Name are copied into the new
        // SellingItemModel.
        ViewParams["InputModel"] = new OMS.Models.Shared.Item.SellingItem.SellingItemModel { Id = model.Id, Name = model.Name };
        // Navigation runs after the ViewParams entry is written; reversing these two lines would
        // open the screen before the item is available to it.
        _navigationExplorer.ShowItemReceipts();
    }

    #endregion
}
