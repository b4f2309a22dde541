/*
 * Drives the container load tracking list: a set of filter fields bound to the view, a status
 * selector, and tag and attention-needed-reason filters, each with counters, plus actions on the
 * selected rows. It overrides hooks of ListViewModel. ApplySearchParams copies the filter fields
 * into Filter, MapSearchResultToItems wraps each result row, and RefreshCounters loads status
 * counts, cost totals and tag and reason counts for the same Filter. Row actions (receive, create
 * sale order, assign tags, mark or clear attention needed, Excel export) call remote services and
 * then reload the list, several of them through a debounced search. AttachEvents registers for
 * load order change messages and DestroyInternal removes that registration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ContainerLoadTracking.QuickView;

namespace OMS.ViewModels.ContainerLoadTracking
{
    using Dictionary = OMS.Resources.Dictionary;
  public partial class ContainerLoadTrackingListViewModel : ListViewModel<ContainerLoadTrackingListItemModel, ContainerLoadOrderFilterModel, ContainerLoadTrackingListItemViewModel>, IListViewModelWithStatuses
  {
    /// <summary>
    /// Supplies the display name of the extra no-tag entry that LoadContainerLoadOrderTags appends
    /// to Tags.
    /// </summary>
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ShipmentPortService _shipmentPortService;
    private readonly ItemService _itemService;
    /// <summary>
    /// Main remote service for this list: delete, receive, and the status counters, cost totals,
    /// tag counters and reason counters, all queried with the current Filter.
    /// </summary>
    private readonly ContainerLoadOrderService _service;
    private readonly ContainerLoadOrderReportService _containerLoadOrderReportService;
    /// <summary>
    /// Opens the item receipts that Receive creates, and the sale order editor in CreateSaleOrder.
    /// </summary>
    private readonly NavigationExplorer _explorer;
    private readonly SecurityManager _securityManager;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly DialogHelper _dialogHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly SaleOrderService _saleOrderService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly BrandService _brandService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

    /// <summary>
    /// Per-status counts from the last RefreshCounters. MapCounters copies them onto the status
    /// view models.
    /// </summary>
    private ContainerLoadTrackingCounters _counters;
    /// <summary>
    /// Cost totals for the current Filter. They are reloaded only when the user has one of the two
    /// cost roles checked in RefreshCounters. Otherwise the previous value stays.
    /// </summary>
    private ContainerLoadTrackingListITotalsDto _totals;
    private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
    private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
    /// <summary>
    /// Both attention flags are plain booleans. ClearFilter resets them through these fields and
    /// raises the change by name itself.
    /// </summary>
    private bool _attentionNeededOnly;
    private bool _noAttentionNeededOnly;
    private string _cltNumber;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private DateTime? _date;
    private DateRange _estimateDepartureDate;
    private DateRange _vesselArriveDate;
    private DateRange _scheduledDeliveryDate;
    private string _item;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<ShipmentPortDto> _exportPorts;
    private ObservableRangeCollection<ShipmentPortDto> _importPorts;
    private ShipmentPortDto _selectedExportPort;
    private ShipmentPortDto _selectedImportPort;
    private string _bookingNumber;
    private string _poNumber;
    private string _containerSize;
    private ObservableRangeCollection<SellingItemModel> _itemFilterList;
    private SellingItemModel _selectedItem;
    /// <summary>
    /// True when CheckSelection found every status selected or none selected. While true,
    /// GetSelectedStatuses sends every status regardless of each one's own selection.
    /// </summary>
    private bool _allStatusesSelected;
    private ObservableRangeCollection<StatusViewModel> _statuses;
    private ObservableRangeCollection<VendorListDto> _shippers;
    private VendorListDto _selectedShipper;
    private string _containerNumber;
    private ObservableRangeCollection<VendorListDto> _forwarders;
    private VendorListDto _selectedForwarder;
    private ObservableRangeCollection<BrandDto> _brands;

    /// <summary>
    /// Null after ClearFilter, which gives Filter.BrandIds null. Brands without an Id are left out
    /// when the ids are copied.
    /// </summary>
    private List<BrandDto> _selectedBrands;

    /// <summary>
    /// Only stores its dependencies. The quick view panel and the column selector are exposed as
    /// public properties. No service call happens until InitializeInternal.
    /// </summary>
    public ContainerLoadTrackingListViewModel(ViewParams viewParams,
      ContainerLoadOrderService service,
      NavigationExplorer explorer,
      Messenger messenger,
      ColumnSelectorViewModel columnSelector,
      NavigationManager navigationManager,
      VendorService vendorService,
      WarehouseService warehouseService,
      ShipmentPortService shipmentPortService,
      ItemService itemService,
      ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanelViewModel,
      SaleOrderService saleOrderService,
      ITransactionNavigationHelper transactionNavigationHelper,
      SecurityManager securityManager,
      ISendNotificationManager sendNotificationManager,
      ContainerLoadOrderReportService containerLoadOrderReportService,
      DialogHelper dialogHelper,
      ICheckAdminVerificationManager checkAdminVerificationManager,
      BrandService brandService,
      CompanySettingsProvider companySettingsProvider,
      DocumentTagService documentTagService,
      AttentionNeededReasonService attentionNeededReasonService,
      DocumentTagWorkflowService documentTagWorkflowService,
      WebPortalNavigationHelper webPortalNavigationHelper,
      IFormBuilderSettingsManager formBuilderSettingsManager)
      : base(viewParams, service, navigationManager, messenger)
    {
      _formBuilderSettingsManager = formBuilderSettingsManager;
      _service = service;
      _explorer = explorer;
      ColumnSelector = columnSelector;
      _vendorService = vendorService;
      _warehouseService = warehouseService;
      _shipmentPortService = shipmentPortService;
      _itemService = itemService;
      _transactionNavigationHelper = transactionNavigationHelper;
      _securityManager = securityManager;
      _sendNotificationManager = sendNotificationManager;
      _containerLoadOrderReportService = containerLoadOrderReportService;
      _dialogHelper = dialogHelper;
      _checkAdminVerificationManager = checkAdminVerificationManager;
      ContainerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanelViewModel;
      _saleOrderService = saleOrderService;
      _brandService = brandService;
      _companySettingsProvider = companySettingsProvider;
      _documentTagService = documentTagService;
      _attentionNeededReasonService = attentionNeededReasonService;
      _documentTagWorkflowService = documentTagWorkflowService;
      _webPortalNavigationHelper = webPortalNavigationHelper;
    }

    /// <summary>
    /// Each lookup command passes a SearchFilterModel to its search method. Skip 0 starts a fresh
    /// result list, and the returned bool says whether that call added any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemByNameCommand => GetAsyncCommand(() => SearchItemByNameCommand, SearchItems);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchShipmentImportPortCommand => GetAsyncCommand(() => SearchShipmentImportPortCommand, SearchShipmentImportPort);

    public AsyncDelegateCommand<SearchFilterModel> SearchShipmentExportPortCommand => GetAsyncCommand(() => SearchShipmentExportPortCommand, SearchShipmentExportPort);

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Shippers and forwarders come from the same active-vendor search. They differ only in which
    /// collection receives the result.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchShippersByNameCommand => GetAsyncCommand(() => SearchShippersByNameCommand, SearchShippersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchForwardersByNameCommand => GetAsyncCommand(() => SearchForwardersByNameCommand, SearchForwardersByName);

    /// <summary>
    /// Enabled through CanReceive, so it needs at least one selected row that is not yet Received.
    /// </summary>
    public SimpleAsyncDelegateCommand ReceiveCommand => GetAsyncCommand(() => ReceiveCommand, Receive, CanReceive);

    /// <summary>
    /// Both Excel commands go through SaveExcelReport and differ only in the showItems flag, false
    /// here and true for SaveExcelReportWithItemsCommand.
    /// </summary>
    public SimpleAsyncDelegateCommand SaveExcelReportCommand => GetAsyncCommand(() => SaveExcelReportCommand, SaveExcelReportWithoutItems);

    public DelegateCommand SaveExcelReportWithItemsCommand => GetAsyncCommand(() => SaveExcelReportWithItemsCommand, SaveExcelReportWithItems);

    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    /// <summary>
    /// Enabled through CanCreateSaleOrder, which uses the same selection test that CreateSaleOrder
    /// applies before opening the editor.
    /// </summary>
    public SimpleAsyncDelegateCommand CreateSaleOrderCommand => GetAsyncCommand(() => CreateSaleOrderCommand, CreateSaleOrder, CanCreateSaleOrder);
    public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }

    /// <summary>
    /// True when at least one status is selected. CheckSelection raises its change notification
    /// together with AllStatusesSelected.
    /// </summary>
    public bool CanUnselectAll => Statuses.Any(x => x.Selected);

    /// <summary>
    /// Read-only to the view. It changes only through CheckSelection or the reset in ClearFilter.
    /// </summary>
    public bool AllStatusesSelected => _allStatusesSelected;

    public ObservableRangeCollection<StatusViewModel> Statuses
    {
      get => _statuses;
      set { _statuses = value; RaisePropertyChanged(() => Statuses); }
    }

    public ContainerLoadTrackingCounters Counters
    {
      get => _counters;
      set { _counters = value; RaisePropertyChanged(() => Counters); }
    }

    public ContainerLoadTrackingListITotalsDto Totals
    {
      get => _totals;
      set { _totals = value; RaisePropertyChanged(() => Totals); }
    }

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

    /// <summary>
    /// These flags are copied into the Filter on every search.
    /// </summary>
    public bool AttentionNeededOnly
    {
      get => _attentionNeededOnly;
      set { _attentionNeededOnly = value; RaisePropertyChanged(() => AttentionNeededOnly); }
    }

    public bool NoAttentionNeededOnly
    {
      get => _noAttentionNeededOnly;
      set { _noAttentionNeededOnly = value; RaisePropertyChanged(() => NoAttentionNeededOnly); }
    }

    /// <summary>
    /// Free-text reference number, copied as is into Filter.CltNumber on each search.
    /// </summary>
    public string CltNumber
    {
      get => _cltNumber;
      set { _cltNumber = value; RaisePropertyChanged(() => CltNumber); }
    }

    public ObservableRangeCollection<VendorListDto> Forwarders
    {
      get => _forwarders;
      set { _forwarders = value; RaisePropertyChanged(() => Forwarders); }
    }

    public VendorListDto SelectedForwarder
    {
      get => _selectedForwarder;
      set { _selectedForwarder = value; RaisePropertyChanged(() => SelectedForwarder); }
    }

    public ObservableRangeCollection<VendorListDto> Shippers
    {
      get => _shippers;
      set { _shippers = value; RaisePropertyChanged(() => Shippers); }
    }

    public VendorListDto SelectedShipper
    {
      get => _selectedShipper;
      set { _selectedShipper = value; RaisePropertyChanged(() => SelectedShipper); }
    }

    public string BookingNumber
    {
      get => _bookingNumber;
      set { _bookingNumber = value; RaisePropertyChanged(() => BookingNumber); }
    }

    public string ContainerSize
    {
      get => _containerSize;
      set { _containerSize = value; RaisePropertyChanged(() => ContainerSize); }
    }

    public string ContainerNumber
    {
      get => _containerNumber;
      set { _containerNumber = value; RaisePropertyChanged(() => ContainerNumber); }
    }

    public string PONumber
    {
      get => _poNumber;
      set { _poNumber = value; RaisePropertyChanged(() => PONumber); }
    }

    /// <summary>
    /// Replaced when a lookup search starts at Skip 0, and appended to for later pages.
    /// </summary>
    public ObservableRangeCollection<SellingItemModel> ItemFilterList
    {
      get => _itemFilterList;
      set { _itemFilterList = value; RaisePropertyChanged(() => ItemFilterList); }
    }

    public SellingItemModel SelectedItem
    {
      get => _selectedItem;
      set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); }
    }

    public ObservableRangeCollection<ShipmentPortDto> ExportPorts
    {
      get => _exportPorts;
      set { _exportPorts = value; RaisePropertyChanged(() => ExportPorts); }
    }

    public ShipmentPortDto SelectedExportPort
    {
      get => _selectedExportPort;
      set { _selectedExportPort = value; RaisePropertyChanged(() => SelectedExportPort); }
    }

    public ObservableRangeCollection<ShipmentPortDto> ImportPorts
    {
      get => _importPorts;
      set { _importPorts = value; RaisePropertyChanged(() => ImportPorts); }
    }

    public ShipmentPortDto SelectedImportPort
    {
      get => _selectedImportPort;
      set { _selectedImportPort = value; RaisePropertyChanged(() => SelectedImportPort); }
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
      get => _vendors;
      set { _vendors = value; RaisePropertyChanged(() => Vendors); }
    }

    public VendorListDto SelectedVendor
    {
      get => _selectedVendor;
      set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
    }

    public ObservableRangeCollection<BrandDto> Brands
    {
      get => _brands;
      set { _brands = value; RaisePropertyChanged(() => Brands); }
    }

    public List<BrandDto> SelectedBrands
    {
      get => _selectedBrands;
      set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
    }

    /// <summary>
    /// A null range gives null From and To dates in the filter, so this date is not limited.
    /// </summary>
    public DateRange EstimateDepartureDate
    {
      get => _estimateDepartureDate;
      set { _estimateDepartureDate = value; RaisePropertyChanged(() => EstimateDepartureDate); }
    }

    public DateRange VesselArriveDate
    {
      get => _vesselArriveDate;
      set { _vesselArriveDate = value; RaisePropertyChanged(() => VesselArriveDate); }
    }

    public DateRange ScheduledDeliveryDate
    {
      get => _scheduledDeliveryDate;
      set { _scheduledDeliveryDate = value; RaisePropertyChanged(() => ScheduledDeliveryDate); }
    }

    public DateTime? Date
    {
      get => _date;
      set { _date = value; RaisePropertyChanged(() => Date); }
    }

    /// <summary>
    /// Free-text item filter sent as Filter.Item. It is separate from SelectedItem, which sets
    /// Filter.ItemId.
    /// </summary>
    public string Item
    {
      get => _item;
      set { _item = value; RaisePropertyChanged(() => Item); }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
      get => _warehouses;
      set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
    }

    public WarehouseDto SelectedWarehouse
    {
      get => _selectedWarehouse;
      set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
    }

    /// <summary>
    /// Registration here is paired with the Unregister in DestroyInternal. Both are keyed by this
    /// instance.
    /// </summary>
    protected override void AttachEvents()
    {
      base.AttachEvents();

      // Every ContainerLoadOrderChanged message, whatever id it carries, triggers a full
      // RefreshData.
      Messenger.Register<long?>(EventMessageTypes.ContainerLoadOrderChanged, ContainerLoadOrderChanged, this);
    }

    protected override void DestroyInternal()
    {
      base.DestroyInternal();

      // Removes the subscription so a destroyed list no longer reloads on order changes.
      Messenger.Unregister(EventMessageTypes.ContainerLoadOrderChanged, this);
    }

    /// <summary>
    /// Read from the company settings during initialization. It is an auto-property, so
    /// InitializeInternal raises its change notification by hand.
    /// </summary>
    public bool UseBrands { get; set; }

    /// <summary>
    /// Initializes the quick view panel first. It then builds Statuses before
    /// base.InitializeInternal, because GetSelectedStatuses and MapCounters iterate Statuses
    /// without a null check.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
      await ContainerLoadTrackingQuickViewPanel.Initialize();

      InitStatuses();

      await base.InitializeInternal();

      // Lookup collections start empty and are filled by the search commands. Counters starts as
      // an empty object until the first RefreshCounters.
      Vendors = new ObservableRangeCollection<VendorListDto>();
      Warehouses = new ObservableRangeCollection<WarehouseDto>();
      Counters = new ContainerLoadTrackingCounters();

      // All brands are loaded in one call with no paging and back the brand filter.
      var brands = await _brandService.GetAll();

      Brands = new ObservableRangeCollection<BrandDto>(brands);

      var settings = await _companySettingsProvider.Get();
      UseBrands = settings.VendorUseBrands;
      RaisePropertyChanged(() => UseBrands);

      // Tags and reasons are loaded before their counters are requested. Both refresh methods
      // return at once while their collection is null or empty.
      await LoadContainerLoadOrderTags();
      await LoadAttentionNeededReasons();
      #pragma warning disable VSTHRD110 // Observe result of async calls
      // Counter refreshes are not awaited, so initialization returns true while those requests are
      // still running.
      RefreshTagCounters().Forget();
      RefreshAttentionNeededReasonCounters().Forget();
      #pragma warning restore VSTHRD110 // Observe result of async calls

      return true;
    }

    /// <summary>
    /// The id in the message is not used. Any change reloads the whole list.
    /// </summary>
    private void ContainerLoadOrderChanged(long? obj)
    {
      #pragma warning disable VSTHRD110 // Observe result of async calls
      RefreshData().Forget();
      #pragma warning restore VSTHRD110 // Observe result of async calls
    }

    /// <summary>
    /// Creates one StatusViewModel for each ContainerLoadOrderStatus value, each with
    /// IsNotNeedRefresh set. Every value except Received starts selected. For example, Draft is
    /// selected and Received is not.
    /// </summary>
    private void InitStatuses()
    {
      Statuses = new ObservableRangeCollection<StatusViewModel>();

      var statuses = Enum.GetValues(typeof(ContainerLoadOrderStatus)).Cast<ContainerLoadOrderStatus>().ToList();

      var list = new List<StatusViewModel>();

      foreach (var status in statuses)
      {
        var vm = new StatusViewModel<ContainerLoadOrderStatus>()
        {
          ParentViewModel = this,
          Value = status,
          IsNotNeedRefresh = true
        };

        if (status != ContainerLoadOrderStatus.Received) vm.SetSelection(true);

        list.Add(vm);
      }

      // All status view models are added in one AddRange after the list is built.
      Statuses.AddRange(list);
    }

    /// <summary>
    /// Restores the default status selection: the four open statuses on and Received off. Enum
    /// values not named in the switch keep whatever selection they had.
    /// </summary>
    private void SetDefaultStatusesSelection()
    {
      foreach (var statusViewModel in Statuses)
      {
        if (statusViewModel is StatusViewModel<ContainerLoadOrderStatus> vm)
          switch (vm.Value)
          {
            case ContainerLoadOrderStatus.Draft:
            case ContainerLoadOrderStatus.OpenPO:
            case ContainerLoadOrderStatus.ArrivedAtPort:
            case ContainerLoadOrderStatus.FollowUpNeeded:
              vm.Selected = true;
              break;
            case ContainerLoadOrderStatus.Received:
              vm.Selected = false;
              break;
          }
      }
    }

    /// <summary>
    /// Runs after the base parameters are applied and copies every filter field into Filter. Each
    /// unset selection gives a null id, so that criterion is not limited.
    /// </summary>
    protected override void ApplySearchParams()
    {
      base.ApplySearchParams();
      Filter.CltNumber = CltNumber;
      Filter.VendorId = SelectedVendor?.Id;
      Filter.ForwarderId = SelectedForwarder?.Id;
      Filter.ShipperId = SelectedShipper?.Id;
      Filter.Date = Date;
      Filter.Item = Item;
      Filter.BookingNumber = BookingNumber;
      Filter.ItemId = SelectedItem?.Id;
      Filter.PONumber = PONumber;
      Filter.ContainerSize = ContainerSize;
      Filter.ContainerNumber = ContainerNumber;
      // The null-conditional reads give null bounds when a range is unset. A set range passes its
      // StartDate and EndDate through unchanged.
      Filter.ScheduledDeliveryDateFrom = ScheduledDeliveryDate?.StartDate;
      Filter.ScheduledDeliveryDateTo = ScheduledDeliveryDate?.EndDate;
      Filter.EstimateDepartureDateFrom = EstimateDepartureDate?.StartDate;
      Filter.EstimateDepartureDateTo = EstimateDepartureDate?.EndDate;
      Filter.VesselArriveDateFrom = VesselArriveDate?.StartDate;
      Filter.VesselArriveDateTo = VesselArriveDate?.EndDate;
      Filter.ShipmentExportPortId = SelectedExportPort?.Id;
      Filter.ShipmentImportPortId = SelectedImportPort?.Id;
      Filter.WarehouseId = SelectedWarehouse?.Id;
      // With the all-statuses flag set, this is the full status list, not only the checked ones.
      Filter.Statuses = GetSelectedStatuses();
      Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
      // Includes -1 when the synthetic no-tag entry is checked. Entries whose value or id is null
      // are dropped.
      Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList();
      Filter.AttentionNeededReasonIds = AttentionNeededReasons?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value).ToList();
      // The two attention flags are copied without any check against each other.
      Filter.AttentionNeededOnly = AttentionNeededOnly;
      Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;
    }

    /// <summary>
    /// Builds the grid's column list in display order and hands it to the column selector under the
    /// key "Shipment Load Tracking". Company settings are read once, before the columns are
    /// created.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
      var settings = await _companySettingsProvider.Get();

      var columns = new List<ColumnSelectorItemViewModel>();

      // Resolves a new column view model from the container for each name and maps it as selected,
      // with an optional visibility delegate.
      void AddColumn(string name, Func<bool> isVisible = null)
      {
        var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map(name, true, isVisible);
        columns.Add(column);
      }

      AddColumn("Reference #");
      AddColumn("Booking #");
      AddColumn("Container #");
      AddColumn("Forwarder");
      AddColumn("Shipper");
      AddColumn("Vendors");
      AddColumn("PO #");
      AddColumn("Items");
      // Shown according to the same VendorUseBrands setting that sets UseBrands.
      AddColumn("Brands", () => settings.VendorUseBrands);

      // The visibility delegates read _securityManager.CurrentUser when they are invoked. Total
      // COGS and Total Cost need PurchasingContainerLoadOrdersView, and Total Landed Cost needs
      // CaseYUnitsContainerLoadOrdersView, the same roles RefreshCounters checks before loading
      // totals.
      AddColumn("Total COGS", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.PurchasingContainerLoadOrdersView));
      AddColumn("Total Landed Cost", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.CaseYUnitsContainerLoadOrdersView));
      AddColumn("Total Cost", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.PurchasingContainerLoadOrdersView));

      AddColumn("Export port");
      AddColumn("Import port");
      AddColumn("Store");
      AddColumn("Departure");
      AddColumn("Est. Arrival");
      AddColumn("Sched. Delivery");
      AddColumn("Container Size");
      AddColumn("Status");

      return await base.ColumnSelector.Init(columns, "Shipment Load Tracking");
    }

    /// <summary>
    /// Returns the enum values to search by. Example: the user unchecks every status, so
    /// CheckSelection sets the all flag, and this returns every status instead of an empty list.
    /// With only Draft checked and the flag false, it returns just Draft.
    /// </summary>
    private List<ContainerLoadOrderStatus> GetSelectedStatuses()
    {
      return Statuses.Where(x =>
        {
          if (x is StatusViewModel<ContainerLoadOrderStatus> && (AllStatusesSelected || x.Selected)) return true;

          return false;
        })
        .Cast<StatusViewModel<ContainerLoadOrderStatus>>()
        .Select(x => x.Value)
        .ToList();
    }

    /// <summary>
    /// Select is deferred, so item view models are resolved from the container when the caller
    /// enumerates the sequence, and again on each further enumeration. Each one wraps one result
    /// row and points back to this list.
    /// </summary>
    protected override IEnumerable<ContainerLoadTrackingListItemViewModel> MapSearchResultToItems(IEnumerable<ContainerLoadTrackingListItemModel> items)
    {
      return items.Select(x =>
      {
        var item = DependencyLocatorBase.DependencyContainer.Resolve<ContainerLoadTrackingListItemViewModel>();
        item.Model = x;
        item.ParentViewModel = this;
        return item;
      });
    }

    /// <summary>
    /// Passes a null id when no row is selected.
    /// </summary>
    protected override void EditModel()
    {
      _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, SelectedModel?.Id);
    }

    /// <summary>
    /// Opens the container load order editor with no id. The work is synchronous, so a completed
    /// task is returned.
    /// </summary>
    protected override Task NewModel()
    {
      _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder);

      return Task.CompletedTask;
    }

    /// <summary>
    /// Without a selected id, it returns before any dialog. After confirmation it deletes by id and
    /// awaits a full reload.
    /// </summary>
    protected override async Task Delete()
    {
        if (SelectedModel?.Id == null)
            return;

        if (await _dialogHelper.ShowConfirmationDialog())
        {
            await _service.Delete(SelectedModel.Id.Value);
            await RefreshData();
        }
    }

    /// <summary>
    /// Resets every filter field, the tag and reason checks, the attention flags and the status
    /// selection, then awaits a search with the true flag.
    /// </summary>
    protected override async Task ClearFilter()
    {
      // Clearing the flag makes GetSelectedStatuses go by each status's own selection again.
      _allStatusesSelected = false;
      RaisePropertyChanged(nameof(AllStatusesSelected));

      CltNumber = null;
      SelectedForwarder = null;
      SelectedVendor = null;
      Date = null;
      Item = null;
      SelectedWarehouse = null;
      SelectedShipper = null;
      SelectedExportPort = null;
      SelectedImportPort = null;
      PONumber = null;
      BookingNumber = null;
      ContainerSize = null;
      ScheduledDeliveryDate = null;
      VesselArriveDate = null;
      EstimateDepartureDate = null;
      SelectedItem = null;
      ContainerNumber = null;
      SelectedBrands = null;

      // Unchecks every tag, including the synthetic no-tag entry.
      if (Tags != null)
        foreach (var tag in Tags)
          tag.Selected = false;

      // Sets the fields directly and raises each change by name.
      _attentionNeededOnly = false;
      RaisePropertyChanged(nameof(AttentionNeededOnly));
      _noAttentionNeededOnly = false;
      RaisePropertyChanged(nameof(NoAttentionNeededOnly));

      if (AttentionNeededReasons != null)
        foreach (var reason in AttentionNeededReasons)
          reason.Selected = false;

      // Statuses are reset before the search so the new query uses the default selection.
      SetDefaultStatusesSelection();
      await Search(true);
    }

    /// <summary>
    /// Loads status counts for the current Filter and maps them onto the status view models. Cost
    /// totals load only for users holding one of the two cost roles. Tag and reason counters then
    /// refresh without being awaited.
    /// </summary>
    protected override async Task RefreshCounters()
    {
      Counters = await _service.LoadCounters(Filter);

      MapCounters(Counters);

      bool hasCogsRole = _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.PurchasingContainerLoadOrdersView);
      bool hasLandedCostRole = _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.CaseYUnitsContainerLoadOrdersView);

      if (hasCogsRole || hasLandedCostRole)
        Totals = await _service.LoadTotals(Filter);

      #pragma warning disable VSTHRD110 // Observe result of async calls
      RefreshTagCounters().Forget();
      RefreshAttentionNeededReasonCounters().Forget();
      #pragma warning restore VSTHRD110 // Observe result of async calls
    }

    /// <summary>
    /// A null result leaves every status counter as it was. Otherwise each known status takes its
    /// matching field, for example ArrivedAtPort takes ArrivedCount.
    /// </summary>
    private void MapCounters(ContainerLoadTrackingCounters counter)
    {
      if (counter == null)
        return;

      foreach (var statusViewModel in Statuses)
        if (statusViewModel is StatusViewModel<ContainerLoadOrderStatus> vm)
          switch (vm.Value)
          {
            case ContainerLoadOrderStatus.Draft:
              vm.Counter = counter.DraftCount;
              break;
            case ContainerLoadOrderStatus.OpenPO:
              vm.Counter = counter.OpenPOCount;
              break;
            case ContainerLoadOrderStatus.ArrivedAtPort:
              vm.Counter = counter.ArrivedCount;
              break;
            case ContainerLoadOrderStatus.FollowUpNeeded:
              vm.Counter = counter.FollowUpNeededCount;
              break;
            case ContainerLoadOrderStatus.Received:
              vm.Counter = counter.ReceivedCount;
              break;
          }
    }

    /// <summary>
    /// The three true flags and the null argument go to the service as they stand. It replaces the
    /// list at Skip 0, appends otherwise, and returns true when this call returned any item.
    /// </summary>
    private async Task<bool> SearchItems(SearchFilterModel filter)
    {
      var items = await _itemService.SearchItemsLinkedToSlt(filter.GetNameFilter(), true, true, null, true);

      if (filter.Skip == 0)
        ItemFilterList = new ObservableRangeCollection<SellingItemModel>(items);
      else
        ItemFilterList.AddRange(items);

      return items.Any();
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
      var warehouses = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);

      if (filter.Skip == 0)
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
      else
        Warehouses.AddRange(warehouses);

      return warehouses.Any();
    }

    /// <summary>
    /// Ports are fetched by name and page and then filtered by type on the client. A page of Take
    /// rows can yield fewer import ports, and a page holding only export ports adds nothing and
    /// returns false.
    /// </summary>
    private async Task<bool> SearchShipmentImportPort(SearchFilterModel filter)
    {
      var filterModel = new ShipmentPortFilter
      {
        Name = filter.Search,
        Skip = filter.Skip,
        Take = filter.Take
      };

      var shipmentPorts = (await _shipmentPortService.Search(filterModel)).Where(x => x.Type == ShipmentPortType.ImportPort).ToArray();

      if (filter.Skip == 0)
        ImportPorts = new ObservableRangeCollection<ShipmentPortDto>(shipmentPorts);
      else
        ImportPorts.AddRange(shipmentPorts);

      return shipmentPorts.Any();
    }

    /// <summary>
    /// Same paging and client-side type filtering as SearchShipmentImportPort, keeping only export
    /// ports.
    /// </summary>
    private async Task<bool> SearchShipmentExportPort(SearchFilterModel filter)
    {
      var filterModel = new ShipmentPortFilter
      {
        Name = filter.Search,
        Skip = filter.Skip,
        Take = filter.Take
      };

      var shipmentPorts = (await _shipmentPortService.Search(filterModel)).Where(x => x.Type == ShipmentPortType.ExportPort).ToArray();

      if (filter.Skip == 0)
        ExportPorts = new ObservableRangeCollection<ShipmentPortDto>(shipmentPorts);
      else
        ExportPorts.AddRange(shipmentPorts);

      return shipmentPorts.Any();
    }

    /// <summary>
    /// Requests for later pages return false without calling the service, so Forwarders always
    /// holds one result set of active vendors.
    /// </summary>
    private async Task<bool> SearchForwardersByName(SearchFilterModel filter)
    {
      if (filter.Skip != 0)
        return false;

      var forwarders = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

      Forwarders = new ObservableRangeCollection<VendorListDto>(forwarders);

      return true;
    }

    /// <summary>
    /// Same single-page active-vendor search as SearchForwardersByName, written to Shippers.
    /// </summary>
    private async Task<bool> SearchShippersByName(SearchFilterModel filter)
    {
      if (filter.Skip != 0)
        return false;

      var shippers = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

      Shippers = new ObservableRangeCollection<VendorListDto>(shippers);

      return true;
    }

    /// <summary>
    /// Searches active vendors through SearchVendorsLinkedToSlt, passing two nulls and true as they
    /// stand. The first page replaces Vendors and later pages append to it.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
      var vendors = await _vendorService.SearchVendorsLinkedToSlt(SearchVendorLinkedToSltFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active, null, null, true));

      if (filter.Skip == 0)
        Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
      else
        Vendors.AddRange(vendors);

      return vendors.Any();
    }

    /// <summary>
    /// Sets the all-statuses flag when every status is selected or none is. With five statuses, 5
    /// selected or 0 selected gives true, and 2 selected gives false.
    /// </summary>
    public void CheckSelection()
    {
      _allStatusesSelected = Statuses.All(x => x.Selected) || Statuses.Count(x => x.Selected) == 0;

      RaisePropertyChanged(() => AllStatusesSelected);
      RaisePropertyChanged(() => CanUnselectAll);
    }

    /// <summary>
    /// Receives only the selected rows not already Received. The service returns the created item
    /// receipts, and each one is opened for editing.
    /// </summary>
    private async Task Receive()
    {
      var selectedOrders = Items.Where(x => x.Selected && x.Status != ContainerLoadOrderStatus.Received).ToArray();

      var itemReceipts = await _service.Receive(selectedOrders.Select(x => x.Id.Value).ToArray());
      // The list reload is not awaited, so the receipts open while the search is still running.
      Search().Forget();

      foreach(var item in itemReceipts) 
        _explorer.OpenWithEdit(BusinessObjectType.ItemReceipt, item.Id);
    }

    private async Task SaveExcelReportWithoutItems()
    {
      await SaveExcelReport(false);
    }
    
    private async Task SaveExcelReportWithItems()
    {
      await SaveExcelReport(true);
    }

    private async Task SaveExcelReport(bool showItems)
    {
      // Asks for a target .xlsx path whose default name carries the current date-time in the
      // sortable "s" format.
      var saveFileDialog = new SaveFileDialog
      {
        Filter = "Excel file(*.xlsx)| *.xlsx;",
        Title = $"Save {nameof(BusinessObjectType.ContainerLoadOrder)} List Report",
        FileName = $"Shipment list_{DateTimeOffset.Now.GetCurrentDateTime():s}"
      };

      var dialogResult = saveFileDialog.ShowDialog();
      // A cancelled or closed dialog returns before any server call.
      if (!dialogResult.HasValue || !dialogResult.Value) return;

      // The report uses Filter as it stands and the keys of the currently selected columns, not
      // the unapplied filter fields.
      var memoryStream = await _containerLoadOrderReportService.LoadExcel(Filter, ColumnSelector.SelectedItems.Select(x => x.ColumnKey).ToArray(), showItems);
      // FileMode.Create overwrites an existing file. await using disposes the file stream after
      // the copy finishes.
      await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
      await memoryStream.CopyToAsync(fileStream);
    }

    /// <summary>
    /// True when at least one selected row has a status other than Received.
    /// </summary>
    private bool CanReceive()
    {
      return Items.Where(x => x.Selected).Any(x => x.Status != ContainerLoadOrderStatus.Received);
    }

    private async Task CreateSaleOrder()
    {
      // Only selected rows with an id count. With none, nothing is opened.
      var filteredItems = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

      if (filteredItems.Any())
      {
        // The built order (not stored yet) opens in the sale order editor as its input model;
        // with none built no editor is opened.
        var result = await _explorer.OpenWithAdd<SaleOrderModel>(BusinessObjectType.SaleOrder, 0, AddSaleOrderFromShipmentSchedule);
        if (result != null)
        {
          ViewParams["Id"] = null;
          ViewParams["InputModel"] = result;
          _explorer.ShowSaleOrder();
        }
        return;
      }
    }

    /// <summary>
    /// Same selection test as CreateSaleOrder, so the command is disabled exactly when that method
    /// would do nothing.
    /// </summary>
    private bool CanCreateSaleOrder()
    {
      return Items.Any(x => x.Selected && x.Id.HasValue);
    }

    /// <summary>
    /// Does nothing without a selected row. The role test yields null when there is no user or no
    /// role list, and that counts as no access, so an access-denied error is shown.
    /// </summary>
    private void ShowQuickView()
    {
      if (SelectedModel == null)
        return;

      var showQuickview = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ContainerLoadOrdersView);
      if (showQuickview == true)
      {
        if (SelectedModel.Id != null)
          ContainerLoadTrackingQuickViewPanel.Show(SelectedModel.Id.Value);
      }
      else _sendNotificationManager.Error(Dictionary.m_AccessDenied);
    }

    /// <summary>
    /// The sale order the server builds from the selected loads (null when it builds none).
    /// </summary>
    private async Task<SaleOrderModel> AddSaleOrderFromShipmentSchedule()
    {
      // Every selected row with an id goes to the server in one request.
      var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();

      var saleOrders = await _saleOrderService.GetSaleOrderModelFromContainerLoadOrder(new OMS.Models.Booking.BookingContainerLoadListRequestModel
      {
        ReportsType = ReportType.SaleOrder,
        HBLIds = ids
      });

      // Only the first returned order is used. Any others are dropped.
      return saleOrders?.FirstOrDefault();
    }

    /// <summary>
    /// Asks the attention-needed reason of each selected load (its dialog saves it), then refreshes
    /// the list.
    /// </summary>
    private async Task MarkAttentionNeeded()
    {
      // Returns at once when no selected row has an id.
      var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
      if (ids.Count == 0)
        return;

      // One controller is resolved and reused. Each id is awaited in turn, so each load's reason
      // dialog follows the previous one.
      var controller = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.DocumentTags.DocumentTagAttentionController>();
      foreach (var id in ids)
      {
        await controller.MarkItemAttentionNeeded(BusinessObjectType.ContainerLoadOrder, BusinessObjectType.ContainerLoadOrder, id, null);
      }

      // Reason counters are refreshed before the debounced reload.
      await RefreshAttentionNeededReasonCounters();
      StartSearchWithDefaultDelay();
    }

    /// <summary>
    /// After a confirmation, clears the attention-needed reason of the selected loads.
    /// </summary>
    private async Task MarkNoAttentionNeeded()
    {
      var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
      if (ids.Count == 0)
        return;

      // Three selected loads give the prompt "Remove Attention Needed from 3 shipment(s)?".
      // Declining returns without changes.
      if (!await _dialogHelper.ShowConfirmDialog($"Remove Attention Needed from {ids.Count} shipment(s)?"))
        return;

      // All ids go in one call, each paired with the ContainerLoadOrder object type.
      await _attentionNeededReasonService.MarkNoAttentionNeeded(ids.Select(x => new IdTypeModel(x, BusinessObjectType.ContainerLoadOrder)).ToList());

      await RefreshAttentionNeededReasonCounters();
      StartSearchWithDefaultDelay();
    }

    /// <summary>
    /// Searches again after the usual short delay, so several changes in a row search once.
    /// </summary>
    private void StartSearchWithDefaultDelay()
    {
      // Cancels any pending delayed search so that only the latest request runs. Two calls 200 ms
      // apart give one search, 500 ms after the second call.
      _searchDelay?.Cancel();
      _searchDelay = new System.Threading.CancellationTokenSource();
      var token = _searchDelay.Token;

      // OnlyOnRanToCompletion skips Search when the delay was cancelled. The current
      // synchronization context runs Search on the caller's thread, and Unwrap turns the nested
      // task into one task.
      Task.Delay(SearchDefaultDelayMilliseconds, token)
          .ContinueWith(_ => Search(), token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext())
          .Unwrap()
          .Forget();
    }

    /// <summary>
    /// Delay used by StartSearchWithDefaultDelay before searching.
    /// </summary>
    private const int SearchDefaultDelayMilliseconds = 500;
    /// <summary>
    /// Source of the pending delay. Each StartSearchWithDefaultDelay cancels it and replaces it
    /// with a new one.
    /// </summary>
    private System.Threading.CancellationTokenSource _searchDelay;

    #region Tags

    public AsyncDelegateCommand<ContainerLoadTrackingListItemViewModel> AssignTagToRowCommand =>
        GetAsyncCommand(() => AssignTagToRowCommand, AssignTagToRow);

    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);
    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);
    /// <summary>
    /// Receives the clicked task model and opens it through the web portal helper.
    /// </summary>
    public DelegateCommand OpenTaskInWebCommand => GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

    /// <summary>
    /// Opens the assign-tag dialog in multi mode when more than one id is given. For a single id it
    /// passes an empty preselection and, when present, the entity number. On success it tags the
    /// ids, awaits both counter refreshes, notifies each id and schedules a search.
    /// </summary>
    public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
    {
      var dialogResult = await _dialogHelper.ShowDialog<AssignDocumentTagDialogResult>(ViewParams.IsDialog, viewParams =>
      {
        viewParams.Add("BusinessObjectType", BusinessObjectType.ContainerLoadOrder);
        viewParams.Add("IsMultiMode", ids.Count > 1);
        if (ids.Count == 1)
        {
          viewParams.Add("SelectedDocumentTags", new List<long>());
          if (!string.IsNullOrWhiteSpace(singleEntityNumber))
            viewParams.Add("BusinessObjectAbbreviatedName", singleEntityNumber);
        }
      });

      // A cancelled or failed dialog leaves tags, counters and the list unchanged.
      if (dialogResult == null || !dialogResult.Succeeded)
        return;

      await _documentTagService.SetTagToBusinessObject(ids, BusinessObjectType.ContainerLoadOrder);

      // Here the counter refreshes are awaited, unlike the fire-and-forget calls in
      // RefreshCounters.
      await RefreshTagCounters();
      await RefreshAttentionNeededReasonCounters();

      // Sends one DocumentTagChanged message per id, carrying the object type and the id as a
      // tuple.
      foreach (var id in ids)
        Messenger.Notify(EventMessageTypes.DocumentTagChanged, (BusinessObjectType.ContainerLoadOrder, id));

      StartSearchWithDefaultDelay();
    }

    /// <summary>
    /// A null row returns false without opening the dialog.
    /// </summary>
    private async Task<bool> AssignTagToRow(ContainerLoadTrackingListItemViewModel row)
    {
      if (row == null)
        return false;
      await AssignTagInternal(new List<ContainerLoadTrackingListItemViewModel> { row });
      return true;
    }

    private async Task AssignTagInternal(IList<ContainerLoadTrackingListItemViewModel> orders)
    {
      // Returns without a dialog when no order is given or none of them has an id.
      if (orders == null || orders.Count == 0) return;
      var ids = orders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
      if (ids.Count == 0) return;
      // A number is passed only when exactly one id remains, and it is taken from the row with that id.
      var singleEntityNumber = ids.Count == 1 ? orders.First(x => x.Id.HasValue).Number : null;
      await AssignTagToIds(ids, singleEntityNumber);
    }

    /// <summary>
    /// A null task or task id is ignored.
    /// </summary>
    private void OpenTaskInWeb(INameModel task)
    {
      if (task?.Id == null)
        return;
      _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }

    /// <summary>
    /// Loads the active tags for container load orders and treats a null result as empty. It then
    /// appends a synthetic entry with Id -1, so after loading Tags holds at least one entry and
    /// RefreshTagCounters no longer returns early.
    /// </summary>
    private async Task LoadContainerLoadOrderTags()
    {
      var tags = (await _documentTagService.GetAll(BusinessObjectType.ContainerLoadOrder) ?? new List<DocumentTagDto>())
          .Where(t => !t.Inactive)
          .Select(t => new SelectableViewModel<DocumentTagDto> { Value = t, IsNotNeedRefresh = true })
          .ToList();

      tags.Add(new SelectableViewModel<DocumentTagDto>
      {
        Value = new DocumentTagDto
        {
          Id = -1,
          Name = _formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.ContainerLoadOrder),
          BusinessObjectType = BusinessObjectType.ContainerLoadOrder
        },
        IsNotNeedRefresh = true
      });
      Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>(tags);
    }

    private async Task LoadAttentionNeededReasons()
    {
      // Skip 0 and Take int.MaxValue request every reason in a single page.
      var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
      {
        BusinessObjectType = BusinessObjectType.ContainerLoadOrder,
        Skip = 0,
        Take = int.MaxValue
      });

      // A null result gives an empty list, and each reason starts unselected with IsNotNeedRefresh
      // set.
      var list = (reasons ?? new List<AttentionNeededReasonListItemDto>())
        .Select(r => new SelectableViewModel<AttentionNeededReasonListItemDto>
        {
          Value = r,
          IsNotNeedRefresh = true
        })
        .ToList();

      AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>(list);
    }

    /// <summary>
    /// Matches counters to tags by id. A tag with no matching row, or a null counter list, shows 0.
    /// Example: counters [{Id 5, Count 3}] set tag 5 to 3 and every other tag to 0.
    /// </summary>
    public async Task RefreshTagCounters()
    {
      if (Tags == null || Tags.Count == 0)
        return;

      var counters = await _service.LoadTagCounters(Filter);

      foreach (var tag in Tags)
      {
        var counter = counters?.FirstOrDefault(x => x.Id == tag.Value?.Id);
        tag.Counter = counter?.Count ?? 0;
      }
    }

    /// <summary>
    /// Same matching as RefreshTagCounters, applied to the attention-needed reasons. A reason with
    /// no matching counter shows 0.
    /// </summary>
    public async Task RefreshAttentionNeededReasonCounters()
    {
      if (AttentionNeededReasons == null || AttentionNeededReasons.Count == 0)
        return;

      var counters = await _service.LoadAttentionNeededReasonCounters(Filter);

      foreach (var reason in AttentionNeededReasons)
      {
        var counter = counters?.FirstOrDefault(x => x.Id == reason.Value?.Id);
        reason.Counter = counter?.Count ?? 0;
      }
    }

    #endregion
  }
}
