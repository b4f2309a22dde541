/*
 * Holds the state and command surface of a ship-order scheduling list: injected remote services,
 * helpers and print managers as readonly fields, mutable filter and scheduler state as private
 * fields, and the bound commands. Each command property hands the base class's GetCommand or
 * GetAsyncCommand a selector of the property itself, the handler method, and sometimes a predicate
 * that gates whether the command may run. The class is partial, so the handlers and predicates
 * named here are members of the same class and read and write these fields. Several commands share
 * a predicate such as CanViewItems, so they are enabled and disabled together.
 */
using DevExpress.Xpf.Scheduling;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain.Models.Filter;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Route;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Schedule.Route;
using OMS.Remote.Services.User;
using OMS.Schedule.Common.ViewModels;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.ViewModels.PickOrder.DetailPanels;
using OMS.ViewModels.ShipOrders.ScheduleList.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
    #region Private Members

    private bool _loadingAll;

    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Remote service clients and settings objects. Being readonly, they can only be assigned in a
    /// constructor or initializer, so every handler of the class works with the same instances for
    /// the object's lifetime.
    /// </summary>
    private readonly ShipOrderService _shipOrderService;
    private readonly CustomerService _customerService;
    private readonly UserSettings _userSettings;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly MessageDialog _messageDialog;
    private readonly TruckTypeService _truckTypeService;
    private readonly SecurityManager _securityManager;
    private readonly LabelService _labelService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly ViewParams _viewParams;
    private readonly WarehouseService _warehouseService;
    private readonly ShipOrderItemService _shipOrderItemService;
    private readonly PaymentTermService _paymentTermService;
    private readonly CarrierService _carrierService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly ModulesSettingsStorage _modulesSettingsStorage;
    private readonly TransferOrderService _transferOrderService;
    private readonly ItemReceiptService _itemReceiptService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly SalesRepresentativeService _salesRepService;
    private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
    private readonly CreateLtlLabelManager _createLtlLabelManager;
    private readonly HotKeysService _hotKeysService;
    private readonly UserOrderActivityService _userOrderActivityService;
    private readonly SaleOrderService _saleOrderService;
    private readonly PalletService _palletService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly DriverService _driverService;
    private readonly OrderChecklistManager _orderChecklistManager;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly UserService _userService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly PickOrderService _pickOrderService;
    private readonly VendorService _vendorService;
    private readonly ShippingRouteService _shippingRouteService;
    private readonly DocumentTagService _documentTagService;
    private readonly DocumentTagWorkflowService _documentTagWorkflowService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;

    private readonly ShipBeforePrintManager _shipBeforePrintManager;

    /// <summary>
    /// Scheduling bucket currently chosen in the view.
    /// </summary>
    private ShipOrderSchedulingBucket _selectedBucket;

    /// <summary>
    /// The list layout and the scheduler's ViewType are kept as separate fields; ViewType is the
    /// DevExpress.Xpf.Scheduling type, which is why that namespace is imported.
    /// </summary>
    private ListContentViewType _selectedListContentViewType;
    private ViewType _selectedSchedulerType;

    private bool _isExtendedSearch;

    /// <summary>
    /// Protected rather than private, so derived view models can read or change it; it starts out
    /// false explicitly.
    /// </summary>
    protected bool _showDateRange = false;
    private DateRange _dateRange;

    /// <summary>
    /// The today/tomorrow cut-off switches exist as one pair for the Scheduled tab and a separate
    /// pair for the Unscheduled tab, so each tab keeps its own setting.
    /// </summary>
    private bool _filterShippingScheduleTillTodayOnScheduledTab;
    private bool _filterShippingScheduleTillTomorrowOnScheduledTab;

    private bool _filterShippingScheduleTillTodayOnUnscheduledTab;
    private bool _filterShippingScheduleTillTomorrowOnUnscheduledTab;

    /// <summary>
    /// Nullable, so "no value set" is distinct from a time of zero.
    /// </summary>
    private double? _timeOfEndDay;

    private ObservableCollection<ScheduleZoneViewModel> _shippingZones;

    /// <summary>
    /// Free-text order number filters and their date ranges; each range is a separate DateRange so
    /// the source-order and ship dates filter independently.
    /// </summary>
    private string _sourceOrderNumber;
    private string _shippingOrderNumber;
    private DateRange _soDateRange;
    private DateRange _shipDateRange;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private string _customerPo;
    private string _shipTo;

    /// <summary>
    /// Multi-select filter values for status, picked status and QC sub-status, held as observable
    /// collections so bound controls see additions and removals.
    /// </summary>
    private ObservableRangeCollection<ShipOrderStatus> _selectedOrderStatuses;
    private ObservableRangeCollection<PickedStatus> _selectedPickedStatuses;
    private ObservableRangeCollection<NameValueModel<QcSubStatus>> _selectedQcSubStatuses;
    /// <summary>
    /// Picker lists are plain List&lt;T&gt; values, which raise no collection-change events; a
    /// bound view only sees a new list when the field itself is replaced and the change is
    /// announced.
    /// </summary>
    private List<UserListItemDto> _selectedPickers;
    private List<UserListItemDto> _pickers;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _warehouse;
    private ObservableRangeCollection<CompanySize> _selectedCompanySizes;
    /// <summary>
    /// Independent on/off filter switches; each is its own bool, so combinations such as both
    /// parent flags set at once are representable here.
    /// </summary>
    private bool _withoutCompanySize;
    private bool _hasParentSalesOrder;
    private bool _hasNoParent;
    private bool _excludeChannels;
    private bool _showFirstSoShipOrder;
    private ObservableRangeCollection<StatusViewModel> _inventoryStatuses;
    private ObservableRangeCollection<StatusViewModel> _accountStatuses;

    /// <summary>
    /// Attention filters for the ship order and for its pick order are kept apart.
    /// </summary>
    private bool _attentionOnly;
    private bool _pickOrderAttentionOnly;

    private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
    private ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> _attentionNeededReasons;
    /// <summary>
    /// The "attention needed only" and "no attention needed only" pair are separate bools, not one
    /// tri-state value.
    /// </summary>
    private bool _attentionNeededOnly;
    private bool _noAttentionNeededOnly;

    private bool _chargeCC;
    private bool _holdOrder;

    /// <summary>
    /// Three separate label-state switches (has label, has none, partial), each stored on its own.
    /// </summary>
    private bool _hasLabel;
    private bool _hasNotLabel;
    private bool _hasPartialLabel;

    private string _trackingNumber;

    private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;

    private SalesRepresentativeDto _selectedSalesRep;
    private bool _focusSHONumber;

    /// <summary>
    /// Scheduler state: the displayed date, the resources appointments are grouped by, and all
    /// appointments versus the selected subset, both as plain lists.
    /// </summary>
    private DateTime _schedulerDate;
    private List<AppointmentsBaseResource> _appointmentsResources;

    private List<ShipOrderScheduleListAppointmentModel> _appointments;
    private List<ShipOrderScheduleListAppointmentModel> _selectedAppointments;

    private long _routingAppointmentSequence;

    private int _restrictionsGeneration;

    /// <summary>
    /// Fulfillment popup visibility and the order info it lists, set by the
    /// ShowFulfillmentInfoCommand handler path.
    /// </summary>
    private bool _showFulfillmentPopup;
    private ObservableRangeCollection<ShipOrderFulfillmentOrderInfoDto> _currentFulfillmentOrderInfo;

    /// <summary>
    /// Pickup-related filters: reference and pickup numbers plus a pickup date range.
    /// </summary>
    private string _refNumber;
    private string _pickupNumber;
    private DateRange _pickupDateRange;

    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private PaymentTermDto _paymentTerm;

    /// <summary>
    /// Truck type, brand, category and label filters; each pairs an available-options collection
    /// with the current selection, and _noLabels is a separate switch next to the label selection.
    /// </summary>
    private ObservableRangeCollection<NameDto> _truckTypes;
    private NameDto _selectedTruckType;
    private bool _onlyNoTruck;
    private ObservableCollection<BrandDto> _brands;
    private List<BrandDto> _selectedBrands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private List<NameDescriptionDto> _selectedCategories;
    private OrderHoldOnReason? _selectedOrderHoldOnReason;
    private ObservableCollection<LabelDto> _labels;
    private List<LabelDto> _selectedLabels;
    private bool _noLabels;

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _customerType;

    /// <summary>
    /// A "no SCAC code" switch that sits apart from the SCAC code selection held further down.
    /// </summary>
    private bool _withNoScacCode;

    /// <summary>
    /// Printed and not-printed are two bools, so both, either or neither can be set.
    /// </summary>
    private bool _printed;
    private bool _notPrinted;
    private string _palletNumber;

    private ObservableRangeCollection<DriverListDto> _drivers;
    private List<VendorListDto> _vendors;
    private DriverListDto _selectedDriver;
    private bool _unholdOrder;
    private bool _hasNoRoute;
    /// <summary>
    /// Detail panel view model for the pick-order quick view.
    /// </summary>
    private PickOrderQuickViewDetailedPanelViewModel _pickOrderQuickViewDetailedPanel;
    /// <summary>
    /// Full list of QC sub-status options, distinct from the selected subset kept in
    /// _selectedQcSubStatuses.
    /// </summary>
    private List<NameValueModel<QcSubStatus>> _qcSubStatusOptions;

    /// <summary>
    /// Lock services and the routing bucket rule, readonly like the services above even though
    /// declared after the mutable fields.
    /// </summary>
    private readonly AccountLockService _accountLockService;
    private readonly OrderLockService _orderLockService;
    private readonly ShippingScheduleRoutingBucketRule _shippingScheduleRoutingBucketRule;

    private bool _printWithoutPackingSlipByDefault;

    /// <summary>
    /// Counter totals returned by the shipping schedule service, kept as one DTO.
    /// </summary>
    private ShippingScheduleCountDto _counters;
    /// <summary>
    /// Carrier and SCAC code options with their selections, plus a "no carriers" switch and a
    /// requested-ship-date range.
    /// </summary>
    private ObservableRangeCollection<CarrierDto> _carriers;
    private bool _withNoCarriers;
    private ObservableRangeCollection<CarrierDto> _selectedCarriers;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _scacCodes;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _selectedScacCodes;
    private List<VendorListDto> _selectedVendors;
    private DateRange _requestedShipDateRange;
    /// <summary>
    /// Route details shown when _showRouteDetails is set, together with the route number they
    /// belong to.
    /// </summary>
    private ObservableRangeCollection<ShippingRouteOrderInfoDto> _routeDetails;
    private bool _showRouteDetails;
    private string _routeNumber;
    /// <summary>
    /// Hold-card state: the loaded detail, loading and error flags, whether the card is open, the
    /// order id it was loaded for (null when none) and the list row it belongs to.
    /// </summary>
    private OrderHoldDetailDto _holdDetail;
    private bool _holdDetailLoading;
    private bool _holdDetailError;
    private bool _isHoldCardOpen;
    private long? _holdDetailOrderId;
    private ShipOrderScheduleListItemModel _holdRow;
    /// <summary>
    /// Constant base name for the 3PL export file; being const, its value is fixed at compile time.
    /// </summary>
    private const string ThreePlExportFileName = "Shipping_Schedule_3PL";

    /// <summary>
    /// Printing, invoice, bill-of-lading and controller dependencies used by the bulk ship, print
    /// and document actions.
    /// </summary>
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;

    private readonly InvoiceService _invoiceService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly ShipOrderPrintManager _shipOrderPrintManager;

    private readonly ScheduleDocumentPrintDispatcher _scheduleDocumentPrintDispatcher;
    private readonly BillOfLadingPrintService _billOfLadingPrintService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly DialogHelper _dialogHelper;
    private readonly DebtHoldService _debtHoldService;
    private readonly ShipOrdersController _shipOrdersController;
    private readonly ReserveOrderItemsController _reserveOrderItemsController;
    private readonly DocumentCreatorController _documentCreatorController;
    private readonly ScheduleRefreshDataService _refreshDataService;
    private readonly LandedCostService _landedCostService;
    private readonly ShippingService _shippingService;
    private readonly PrintPreviewHelper _printPreviewHelper;
    /// <summary>
    /// Packing-related services are written with full namespaces, since that namespace is not
    /// imported at the top.
    /// </summary>
    private readonly OMS.Remote.Services.Orders.Packing.OrderPackingLabelInfoService _orderPackingLabelInfoService;
    private readonly OMS.Remote.Services.Orders.Packing.OrderPackingListInfoService _orderPackingListInfoService;
    private readonly OMS.Remote.Services.Orders.Packing.OrderPickListInfoService _orderPickListInfoService;
    private readonly OMS.Remote.Services.Orders.Packing.PickingImportService _pickingImportService;
    private readonly OMS.Remote.Services.Orders.Packing.ListCurrentShipPoService _listCurrentShipPoService;
    private readonly ListParameterAggregator _listParameterAggregator;

    /// <summary>
    /// Pickup and drop-off inclusion is tracked three ways: the effective value, whether inclusion
    /// is allowed, and the user's own choice, each in its own field.
    /// </summary>
    private bool _includePickups;
    private bool _includeDropOffs;
    private bool _canIncludePickups;
    private bool _canIncludeDropOffs;
    private bool _includePickupsUserChoice;
    private bool _includeDropOffsUserChoice;
    /// <summary>
    /// Routing tags wrapped as selectable items carrying a counter per tag.
    /// </summary>
    private ObservableCollection<SelectableViewModel<DocumentTagCounterDto>> _routingTags;
    #endregion

    #region Commands

    /// <summary>
    /// No can-execute predicate is passed, unlike most commands below; the async handler is
    /// LoadAllData.
    /// </summary>
    public SimpleAsyncDelegateCommand LoadAllCommand
    {
        get { return GetAsyncCommand(() => LoadAllCommand, LoadAllData); }
    }

    /// <summary>
    /// Generic form: the command parameter is typed as INameModel and passed to OpenLinkedDocument.
    /// </summary>
    public DelegateCommand OpenLinkedDocumentCommand
    {
        get { return GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument); }
    }

    /// <summary>
    /// Search command driven by a SearchFilterModel parameter, typically from a lookup editor
    /// typing event; async so the remote search does not block the caller.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName); }
    }

    /// <summary>
    /// Runs CustomerAccountVerification asynchronously with no gating predicate.
    /// </summary>
    public SimpleAsyncDelegateCommand CustomerAccountVerificationCommand
    {
        get { return GetAsyncCommand(() => CustomerAccountVerificationCommand, CustomerAccountVerification); }
    }

    public DelegateCommand OpenCalendarCommand
    {
        get
        {
            return GetCommand(() => OpenCalendarCommand,
                () =>
                {
                    _messageDialog.Show("Will be implemented soon");
                });
        }
    }

    /// <summary>
    /// Synchronous command gated by CanViewItems, the same predicate used by Schedule, ReSchedule,
    /// ViewItems and several assign commands.
    /// </summary>
    public DelegateCommand PickItemsCommand
    {
        get
        {
            return GetCommand(
               () => PickItemsCommand,
               PickItems,
                CanViewItems);
        }
    }

    /// <summary>
    /// Gated by IsSharedDocumentActionSelection rather than CanViewItems, as is
    /// AssignShippingZoneCommand below.
    /// </summary>
    public SimpleAsyncDelegateCommand AssignTruckCommand
    {
        get { return GetAsyncCommand(() => AssignTruckCommand, AssignTruck, IsSharedDocumentActionSelection); }
    }

    public SimpleAsyncDelegateCommand AssignShippingZoneCommand
    {
        get { return GetAsyncCommand(() => AssignShippingZoneCommand, AssignShippingZone, IsSharedDocumentActionSelection); }
    }

    /// <summary>
    /// Carrier and picker assignment use CanViewItems, not the shared-document predicate used for
    /// truck and zone.
    /// </summary>
    public SimpleAsyncDelegateCommand AssignCarrierCommand
    {
        get { return GetAsyncCommand(() => AssignCarrierCommand, AssignCarrier, CanViewItems); }
    }

    public SimpleAsyncDelegateCommand AssignPickersCommand
    {
        get { return GetAsyncCommand(() => AssignPickersCommand, AssignPickers, CanViewItems); }
    }

    /// <summary>
    /// Has its own CanSendToPick predicate, separate from the generic selection checks.
    /// </summary>
    public SimpleAsyncDelegateCommand SendToPickCommand
    {
        get { return GetAsyncCommand(() => SendToPickCommand, SendToPick, CanSendToPick); }
    }

    public DelegateCommand ConfirmationCommand
    {
        get
        {
            return GetCommand(() => ConfirmationCommand,
                () =>
                {
                    _messageDialog.Show("Will be implemented soon");
                });
        }
    }

    /// <summary>
    /// Schedule and ReSchedule are synchronous DelegateCommands, while most state-changing actions
    /// here are async.
    /// </summary>
    public DelegateCommand ScheduleCommand
    {
        get { return GetCommand(() => ScheduleCommand, Schedule, CanViewItems); }
    }

    public DelegateCommand ReScheduleCommand
    {
        get { return GetCommand(() => ReScheduleCommand, ReSchedule, CanViewItems); }
    }

    /// <summary>
    /// Each bulk action has its own predicate (CanBulkShipAndPrint, CanBulkShipAndReceive,
    /// CanTransitShipAndPrint), so they can be enabled independently.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkShipAndPrintCommand
    {
        get { return GetAsyncCommand(() => BulkShipAndPrintCommand, BulkShipAndPrint, CanBulkShipAndPrint); }
    }

    public SimpleAsyncDelegateCommand BulkShipAndReceiveCommand
    {
        get { return GetAsyncCommand(() => BulkShipAndReceiveCommand, BulkShipAndReceiveTransfers, CanBulkShipAndReceive); }
    }

    public SimpleAsyncDelegateCommand BulkInTransitAndPrintCommand
    {
        get { return GetAsyncCommand(() => BulkInTransitAndPrintCommand, BulkInTransitAndPrint, CanTransitShipAndPrint); }
    }

    /// <summary>
    /// Deleting scheduling is gated by CanViewItems.
    /// </summary>
    public SimpleAsyncDelegateCommand DeleteSchedulingCommand
    {
        get { return GetAsyncCommand(() => DeleteSchedulingCommand, DeleteScheduling, CanViewItems); }
    }

    /// <summary>
    /// Closing is gated by IsAnyItemSelected, a selection check different from CanViewItems.
    /// </summary>
    public SimpleAsyncDelegateCommand CloseShipOrderCommand
    {
        get { return GetAsyncCommand(() => CloseShipOrderCommand, CloseShipOrders, IsAnyItemSelected); }
    }

    /// <summary>
    /// The inline predicate checks only SelectedModel, the current row, not the multi-selection;
    /// the same check gates the two attention commands below.
    /// </summary>
    public SimpleAsyncDelegateCommand AssignTagCommand
    {
        get { return GetAsyncCommand(() => AssignTagCommand, AssignTag, () => SelectedModel != null); }
    }

    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand
    {
        get { return GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded, () => SelectedModel != null); }
    }

    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand
    {
        get { return GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded, () => SelectedModel != null); }
    }

    /// <summary>
    /// Synchronous split gated by IsAnyItemSelected, like CloseShipOrderCommand.
    /// </summary>
    public DelegateCommand SplitShipOrdersCommand
    {
        get { return GetCommand(() => SplitShipOrdersCommand, SplitShipOrders, IsAnyItemSelected); }
    }

    /// <summary>
    /// Merge has its own CanMergeShipOrders predicate.
    /// </summary>
    public SimpleAsyncDelegateCommand MergeCommand
    {
        get { return GetAsyncCommand(() => MergeCommand, Merge, CanMergeShipOrders); }
    }

    /// <summary>
    /// Parameter is a nullable long, so the binding may pass no id at all.
    /// </summary>
    public DelegateCommand ShowTrackingInfoCommand
    {
        get { return GetCommand<long?>(() => ShowTrackingInfoCommand, ShowTrackingInfo); }
    }

    /// <summary>
    /// Lookup search commands for truck types, drivers, customer types, payment terms and
    /// warehouses all follow one pattern: async, a SearchFilterModel parameter, and no predicate.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchTruckTypesByNameCommand, SearchTruckTypesByName); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchDriversByNameCommand, SearchDriversByName); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchCustomerTypesCommand, SearchCustomerTypes); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchPaymentTermsCommand, SearchPaymentTerms); }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses); }
    }

    /// <summary>
    /// Landed cost is added asynchronously with no gating predicate.
    /// </summary>
    public SimpleAsyncDelegateCommand AddLandedCostCommand
    {
        get { return GetAsyncCommand(() => AddLandedCostCommand, AddLandedCost); }
    }

    /// <summary>
    /// Quick view takes an INameModel parameter, like OpenLinkedDocumentCommand.
    /// </summary>
    public DelegateCommand ShowQuickViewCommand
    {
        get { return GetCommand<INameModel>(() => ShowQuickViewCommand, ShowQuickView); }
    }

    /// <summary>
    /// Customer quick view takes a nullable customer id, like ShowTrackingInfoCommand.
    /// </summary>
    public DelegateCommand ShowCustomerQuickViewCommand
    {
        get { return GetCommand<long?>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView); }
    }

    /// <summary>
    /// ViewItems is both the action and shares CanViewItems with the other item-level commands.
    /// </summary>
    public DelegateCommand ViewItemsCommand
    {
        get { return GetCommand(() => ViewItemsCommand, ViewItems, CanViewItems); }
    }

    /// <summary>
    /// Transfer-order bulk close has its own CanBulkCloseTransferOrders predicate.
    /// </summary>
    public DelegateCommand BulkCloseTransferOrdersCommand
    {
        get { return GetCommand(() => BulkCloseTransferOrdersCommand, BulkCloseTransferOrders, CanBulkCloseTransferOrders); }
    }

    /// <summary>
    /// The tracking-company email panel is gated by its own
    /// CanShowSendEmailToTrackingCompaniesPanel predicate.
    /// </summary>
    public DelegateCommand ShowSendEmailToTrackingCompaniesPanelCommand
    {
        get { return GetCommand(() => ShowSendEmailToTrackingCompaniesPanelCommand, ShowSendEmailToTrackingCompaniesPanel, CanShowSendEmailToTrackingCompaniesPanel); }
    }

    /// <summary>
    /// Parameter is a ShipOrderFulfillmentModel passed to ShowFulfillmentInfo, which drives the
    /// fulfillment popup fields.
    /// </summary>
    public DelegateCommand ShowFulfillmentInfoCommand
    {
        get { return GetCommand<ShipOrderFulfillmentModel>(() => ShowFulfillmentInfoCommand, ShowFulfillmentInfo); }
    }

    /// <summary>
    /// Sales rep search follows the same async SearchFilterModel pattern as the other lookup
    /// searches.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand
    {
        get { return GetAsyncCommand<SearchFilterModel>(() => SearchSalesRepByNameCommand, SearchSalesRepByName); }
    }

    #endregion
}
