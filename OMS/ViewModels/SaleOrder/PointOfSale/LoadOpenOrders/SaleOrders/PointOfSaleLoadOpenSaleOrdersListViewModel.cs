/*
 * Lists open point-of-sale sale orders and runs cashier actions on them: filtering, printing and
 * emailing documents, bulk SMS or email, tagging, moving orders between delivery and pickup,
 * copying, and shipping with payment. ApplySearchParams copies the filter properties into Filter
 * before each search, and MapSearchResultToItems wraps each returned row in an item view model
 * linked back here. Most actions use the checked rows and fall back to the focused row. Dialogs
 * take their input from the shared ViewParams dictionary, which is written just before each dialog
 * opens, and both ship paths share one payment panel. InitializeInternal must run before
 * ClearFilter, which reads the roles and default warehouse that initialization caches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl;
using Microsoft.Win32;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Helpers.Report;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Utils;
using ViewParam = OMS.Utils.ViewParamsDefaultKeys;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Email.Dialogs.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.ShipOrders;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;

namespace OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.SaleOrders
{
    public partial class PointOfSaleLoadOpenSaleOrdersListViewModel : ListViewModel<SaleOrderListItemModel, PointOfSaleFilter, PointOfSaleLoadOpenSaleOrdersListItemViewModel>, ICustomerPaymentBasedViewModel
    {
        /// <summary>
        /// Injected services and helpers. All are readonly and are assigned only in the
        /// constructor, so a given instance keeps the same collaborators for its whole life.
        /// </summary>
        private readonly SaleOrderService _saleOrderService;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerService _customerService;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        private readonly DialogHelper _dialogHelper;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly UserSettings _userSettings;
        private readonly PointOfSalePrintManager _pointOfSalePrintManager;
        private readonly SecurityManager _securityManager;
        private readonly PickOrderPrintService _pickOrderPrintService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly ShipOrderPrintService _shipOrderPrintService;
        private readonly OMS.Remote.Services.Orders.CustomerCredit.CustomerCreditService _customerCreditService;
        private readonly CustomerCreditPrintService _customerCreditPrintService;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly LabelService _labelService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly OMS.Controls.Helpers.HotKeys.HotKeysService _hotKeysService;
        private readonly ShipOrderService _shipOrderService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly HoldOrderManager _holdOrderManager;
        /// <summary>
        /// Backing store for ParentViewModel. The getter reads Target through a null-conditional
        /// access, so it yields null while no parent has been assigned.
        /// </summary>
        private WeakReferenceEx<PointOfSaleLoadOpenOrdersListViewModel> _parentViewModel;
        /// <summary>
        /// Has no public setter. It is written only by ClearFilter (false) and SelectionChanged
        /// (recomputed from the rows), and both raise the SelectAll notification themselves.
        /// </summary>
        private bool _selectAll;

        /// <summary>
        /// The order-number search text. ApplySearchParams reads it through Number, and a non-blank
        /// value drops the warehouse filter.
        /// </summary>
        private string _number;
        private SetFocusModel _isNumberFieldFocused;
        private string _shipToQuery;

        /// <summary>
        /// Both lists are rebuilt by SetBucketAndStatus at the start of every ApplySearchParams and
        /// ClearFilter, so values assigned from outside last only until the next search.
        /// </summary>
        private IList<SaleOrderBucket> _bucket;
        private IList<PosSaleOrderStatus> _status;

        /// <summary>
        /// Filled page by page by SearchWarehouses and SearchCustomersByName. The first page
        /// replaces the collection and later pages are appended.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        private DateRange _orderDateRange;
        private DateRange _shippingDateRange;

        private string _creditCard;
        private string _customerPO;

        private ObservableCollection<LabelDto> _labels;
        private List<LabelDto> _selectedLabels;

        /// <summary>
        /// Cached by InitializeInternal. ClearFilter calls _userRoles.Contains, so clearing before
        /// initialization would hit a null list.
        /// </summary>
        private WarehouseDto _defaultWarehouse;
        private IList<UserRoles> _userRoles;

        /// <summary>
        /// Null or 0 means no processing-type narrowing. Delivery or Pickup is applied in
        /// ApplySearchParams only on the general list.
        /// </summary>
        private PointOfSaleProcessingActionType? _selectedProcessingActionType;

        private bool _showNotSendEmail;
        private bool _showNotSendSms;

        /// <summary>
        /// SaleOrderStatuses holds the choices offered, seeded from AllSaleOrderStatuses.
        /// SelectedSaleOrderStatuses holds the user's picks, and an empty or null pick means every
        /// status.
        /// </summary>
        private ObservableCollection<PosSaleOrderStatus> _saleOrderStatuses;
        private List<PosSaleOrderStatus> _selectedSaleOrderStatuses;
        /// <summary>
        /// Raised from ActionAfterLoad after each load, before the base class finishes its own
        /// post-load step.
        /// </summary>
        public event EventHandler DataLoaded;

        /// <summary>
        /// Stores the dependencies and hooks the injected payment panel back to this view model as
        /// its parent. The panel is switched into point-of-sale mode with a close button, and both
        /// ship flows reuse this one panel.
        /// </summary>
        public PointOfSaleLoadOpenSaleOrdersListViewModel(ViewParams viewParams,
                                                  SaleOrderService service,
                                                  NavigationManager navigationManager,
                                                  Utils.Helpers.Messenger.Messenger messenger,
                                                  ColumnSelectorViewModel columnSelector,
                                                  WarehouseService warehouseService,
                                                  CustomerService customerService,
                                                  SaleOrderPrintService saleOrderPrintService,
                                                  DialogHelper dialogHelper,
                                                  PrinterSettingManager printerSettingManager,
                                                  ITransactionNavigationHelper transactionNavigationHelper,
                                                  NavigationExplorer navigationExplorer,
                                                  IPaymentPanelViewModel paymentPanelViewModel,
                                                  MessageDialog messageDialog,
                                                  CompanySettingsProvider companySettingsProvider,
                                                  UserSettings userSettings,
                                                  PointOfSalePrintManager pointOfSalePrintManager,
                                                  SecurityManager securityManager,
                                                  PickOrderPrintService pickOrderPrintService,
                                                  InvoicePrintService invoicePrintService,
                                                  ShipOrderPrintService shipOrderPrintService,
                                                  OMS.Remote.Services.Orders.CustomerCredit.CustomerCreditService customerCreditService,
                                                  CustomerCreditPrintService customerCreditPrintService,
                                                  PaymentsPrintService paymentsPrintService,
                                                  LabelPrintProvider labelPrintProvider,
                                                  LabelService labelService,
                                                  WebPortalNavigationHelper webPortalNavigationHelper,
                                                  ShippingScheduleService shippingScheduleService,
                                                  OMS.Controls.Helpers.HotKeys.HotKeysService hotKeysService,
                                                  ShipOrderService shipOrderService,
                                                  SaleOrderItemService saleOrderItemService,
                                                  HoldOrderManager holdOrderManager)
                                                  : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
            _saleOrderService = service;
            _warehouseService = warehouseService;
            _customerService = customerService;
            _saleOrderPrintService = saleOrderPrintService;
            _dialogHelper = dialogHelper;
            _printerSettingManager = printerSettingManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            _userSettings = userSettings;
            _pointOfSalePrintManager = pointOfSalePrintManager;
            _securityManager = securityManager;
            _pickOrderPrintService = pickOrderPrintService;
            _invoicePrintService = invoicePrintService;
            _shipOrderPrintService = shipOrderPrintService;
            _customerCreditService = customerCreditService;
            _customerCreditPrintService = customerCreditPrintService;
            _paymentsPrintService = paymentsPrintService;
            _labelPrintProvider = labelPrintProvider;
            _labelService = labelService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _shippingScheduleService = shippingScheduleService;
            _hotKeysService = hotKeysService;
            _shipOrderService = shipOrderService;
            _saleOrderItemService = saleOrderItemService;
            _holdOrderManager = holdOrderManager;
            // The panel has to be assigned before the next three lines, because they set flags on
            // it.
            PaymentPanel = paymentPanelViewModel;
            PaymentPanel.ParentViewModel = this;
            PaymentPanel.IsPos = true;
            PaymentPanel.ShowClose = true;
        }

        public bool CanAddPayment { get; set; } = true;
        /// <summary>
        /// Each command is bound to a handler further down. Where a third argument is given, it is
        /// the can-execute check: PrintReports needs a focused row, and BulkSend needs at least one
        /// checked row.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        /// <summary>
        /// PrintSaleOrderReports reads SelectedModel.Amount to open its print-type dialog, so this
        /// command is gated on a focused row even though it also prints checked rows.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintReportsCommand => GetAsyncCommand(() => PrintReportsCommand, PrintReports, window => SelectedModel != null);
        public SimpleAsyncDelegateCommand BulkSendCommand => GetAsyncCommand(() => BulkSendCommand, BulkSend, () => Items.Any(x => x.Selected));
        public AsyncDelegateCommand<BaseChildControl> PrintGenericLabelCommand => GetAsyncCommand(() => PrintGenericLabelCommand, PrintGenericLabel);
        public AsyncDelegateCommand<BaseChildControl> PrintGiftReceiptCommand => GetAsyncCommand(() => PrintGiftReceiptCommand, PrintGiftReceipt);
        public AsyncDelegateCommand<PointOfSaleLoadOpenSaleOrdersListItemViewModel> ShipSaleOrderCommand => GetAsyncCommand(() => ShipSaleOrderCommand, ShipSaleOrder);
        public SimpleAsyncDelegateCommand OpenEditReportDialogCommand => GetAsyncCommand(() => OpenEditReportDialogCommand, OpenEditReportDialog);
        public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand, ExportToExcel);
        /// <summary>
        /// Enabled while at least one checked row is not Shipped or CompletedShipped
        /// (CanConnectRoute). ConnectRoute applies the same test, plus a check for an id.
        /// </summary>
        public SimpleAsyncDelegateCommand ConnectRouteCommand => GetAsyncCommand(() => ConnectRouteCommand, ConnectRoute, CanConnectRoute);
        public SimpleAsyncDelegateCommand OpenExportPdfDialogCommand => GetAsyncCommand(() => OpenExportPdfDialogCommand, OpenExportPdfDialog);
        public SimpleAsyncDelegateCommand PrintReceiptCommand => GetAsyncCommand(() => PrintReceiptCommand, PrintReceipt);
        /// <summary>
        /// EditNoteCommand is gated on a focused row. EditNoteFromListCommand has no gate, but
        /// EditNote itself returns at once when nothing is focused.
        /// </summary>
        public SimpleAsyncDelegateCommand EditNoteCommand => GetAsyncCommand(() => EditNoteCommand, EditNote, () => SelectedModel != null);
        public SimpleAsyncDelegateCommand EditNoteFromListCommand => GetAsyncCommand(() => EditNoteFromListCommand, EditNote);
        /// <summary>
        /// Enabled by a focused or a checked row (CanShipOrReceiveOrder). ShipSoOrder then acts
        /// only on the focused row and returns when that row has no id.
        /// </summary>
        public SimpleAsyncDelegateCommand ShipOrderCommand => GetAsyncCommand(() => ShipOrderCommand, ShipOrder, CanShipOrReceiveOrder);
        public SimpleAsyncDelegateCommand CopyOrderCommand => GetAsyncCommand(() => CopyOrderCommand, CopyOrder);
        public SimpleAsyncDelegateCommand ShowItemAvailabilityCommand => GetAsyncCommand(() => ShowItemAvailabilityCommand, ShowItemAvailability);
        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
        public SimpleAsyncDelegateCommand PrintTinyLabelCommand => GetAsyncCommand(() => PrintTinyLabelCommand, PrintTinyLabel);
        /// <summary>
        /// Also reachable through Ctrl+T, which InitializeInternal registers. ApplyTags
        /// additionally checks the AssignTags role.
        /// </summary>
        public DelegateCommand ApplyTagsCommand => GetCommand(() => ApplyTagsCommand, ApplyTags, CanApplyTags);
        /// <summary>
        /// Enabled when the list is loaded and a row is focused or at least one row is checked
        /// (HasSelectedItems).
        /// </summary>
        public SimpleAsyncDelegateCommand MoveToCommand => GetAsyncCommand(() => MoveToCommand, MoveTo, HasSelectedItems);
        /// <summary>
        /// The open-orders container that hosts this list. Its own ParentViewModel is the
        /// point-of-sale screen, which EditModel, CopySaleOrder and ShowQuickView use to open
        /// orders and quick views.
        /// </summary>
        public PointOfSaleLoadOpenOrdersListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PointOfSaleLoadOpenOrdersListViewModel>(value);
        }
        /// <summary>
        /// True when every loaded row is checked. With zero rows, Items.All returns true, so
        /// SelectAll also becomes true once SelectionChanged runs.
        /// </summary>
        public bool SelectAll => _selectAll;
        public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;
        /// <summary>
        /// Setting the number does not start a search. It takes effect at the next
        /// ApplySearchParams.
        /// </summary>
        public string Number { get => _number; set { _number = value; RaisePropertyChanged(() => Number); } }
        public SetFocusModel IsNumberFieldFocused { get => _isNumberFieldFocused; set => SetProperty(() => IsNumberFieldFocused, ref _isNumberFieldFocused, value); }

        public bool ShowNotSendEmail
        {
            get => _showNotSendEmail;
            set
            {
                _showNotSendEmail = value;
                RaisePropertyChanged(() => ShowNotSendEmail);
            }
        }

        public bool ShowNotSendSms
        {
            get => _showNotSendSms;
            set
            {
                _showNotSendSms = value;
                RaisePropertyChanged(() => ShowNotSendSms);
            }
        }

        public string ShipToQuery
        {
            get => _shipToQuery;
            set
            {
                _shipToQuery = value;
                RaisePropertyChanged(() => ShipToQuery);
            }
        }

        public ObservableCollection<LabelDto> Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                RaisePropertyChanged(() => Labels);
            }
        }

        public List<LabelDto> SelectedLabels
        {
            get => _selectedLabels;
            set
            {
                _selectedLabels = value;
                RaisePropertyChanged(() => SelectedLabels);
            }
        }

        public ObservableCollection<PosSaleOrderStatus> SaleOrderStatuses
        {
            get => _saleOrderStatuses;
            set
            {
                _saleOrderStatuses = value;
                RaisePropertyChanged(() => SaleOrderStatuses);
            }
        }

        public List<PosSaleOrderStatus> SelectedSaleOrderStatuses
        {
            get => _selectedSaleOrderStatuses;
            set
            {
                _selectedSaleOrderStatuses = value;
                RaisePropertyChanged(() => SelectedSaleOrderStatuses);
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification, set by the owner to fix this list to
        /// one kind of order. They choose the table key, the email templates, the default statuses
        /// in ClearFilter and the filter flags.
        /// </summary>
        public bool ShowOnlyDeliveryOrders { get; set; }
        public bool ShowOnlyPickupOrders { get; set; }

        public PointOfSaleProcessingActionType? SelectedProcessingActionType
        {
            get => _selectedProcessingActionType;
            set
            {
                _selectedProcessingActionType = value;
                RaisePropertyChanged(() => SelectedProcessingActionType);
            }
        }

        /// <summary>
        /// Set once in InitializeInternal from company settings. Being an auto-property, it raises
        /// its notification there by hand.
        /// </summary>
        public bool UseLabels { get; set; }

        public IList<SaleOrderBucket> Bucket
        {
            get => _bucket;
            set
            {
                _bucket = value;
                RaisePropertyChanged(() => Bucket);
            }
        }

        public IList<PosSaleOrderStatus> Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(() => SelectedWarehouse);
            }
        }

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
            }
        }

        public string CreditCard
        {
            get => _creditCard;
            set
            {
                _creditCard = value;
                RaisePropertyChanged(() => CreditCard);
            }
        }

        public string CustomerPO
        {
            get => _customerPO;
            set
            {
                _customerPO = value;
                RaisePropertyChanged(() => CustomerPO);
            }
        }

        public DateRange OrderDateRange
        {
            get => _orderDateRange;
            set
            {
                _orderDateRange = value;
                RaisePropertyChanged(() => OrderDateRange);
            }
        }

        public DateRange ShippingDateRange
        {
            get => _shippingDateRange;
            set
            {
                _shippingDateRange = value;
                RaisePropertyChanged(() => ShippingDateRange);
            }
        }

        /// <summary>
        /// Stored in _userSettings rather than in a field of this class. ApplySearchParams copies
        /// it into Filter.ViewAll on each search.
        /// </summary>
        public bool ViewAll
        {
            get => _userSettings.ViewAll;
            set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
        }

        /// <summary>
        /// Builds a fresh five-entry list on each read, so callers that keep the result do not
        /// share or alter one instance. SetBucketAndStatus uses it when nothing is selected.
        /// </summary>
        protected IList<PosSaleOrderStatus> AllSaleOrderStatuses => new List<PosSaleOrderStatus>
        {
            PosSaleOrderStatus.Invoice,
            PosSaleOrderStatus.Order,
            PosSaleOrderStatus.Ship,
            PosSaleOrderStatus.Return,
            PosSaleOrderStatus.ReadyToShip
        };

        /// <summary>
        /// Cached once from the ShipOrdersOnLoadOpenOrdersOnPos role. The Ship column's showAction
        /// reads it.
        /// </summary>
        private bool CanShipOrdersOnLoadOpenOrdersOnPos { get; set; }

        /// <summary>
        /// Public entry for the owner: resets every filter field and searches again through
        /// ClearFilter.
        /// </summary>
        public async Task ClearAndRefreshData()
        {
            await ClearFilter();
        }

        /// <summary>
        /// Resolves a new item view model per row from the container and links it back here. Select
        /// is deferred, so resolution happens when the result is enumerated, and again on each
        /// further enumeration.
        /// </summary>
        protected override IEnumerable<PointOfSaleLoadOpenSaleOrdersListItemViewModel> MapSearchResultToItems(IEnumerable<SaleOrderListItemModel> items)
        {
            return items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenSaleOrdersListItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }

        /// <summary>
        /// Multi-transaction orders that have an id open inside the point-of-sale screen through
        /// the grandparent view model; Forget starts that task without awaiting it. Every other
        /// order type goes through the transaction navigation helper by id.
        /// </summary>
        protected override void EditModel()
        {
            if (SelectedModel.SaleOrderType == SaleOrderType.MultiTransaction
                && SelectedModel.Id is not null)
            {
                ParentViewModel.ParentViewModel.OpenOrder(SelectedModel.Id.Value).Forget();
            }
            else
            {
                _transactionNavigationHelper.OpenTransaction(
                    BusinessObjectType.SaleOrder, SelectedModel?.Id, null);
            }
        }

        /// <summary>
        /// Resets every filter field, re-derives statuses and warehouse, clears the select-all flag
        /// and searches. Example: on the delivery list the statuses become Ship and Return,
        /// SetBucketAndStatus copies them into Status, and ApplySearchParams later maps them to
        /// Shipped and Void.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // Writes the backing field and raises the notification by name. The effect matches the
            // Number setter.
            _number = null;
            RaisePropertyChanged(nameof(Number));
            SelectedProcessingActionType = null;
            SelectedCustomer = null;
            OrderDateRange = new DateRange(null, null);
            ShippingDateRange = new DateRange(null, null);
            CreditCard = null;
            CustomerPO = null;
            SelectedLabels = new List<LabelDto>();
            ShowNotSendEmail = false;
            ShowNotSendSms = false;
            ShipToQuery = null;
            // The delivery and pickup lists start with Ship and Return picked. The general list
            // starts with none picked, which SetBucketAndStatus treats as all five statuses.
            if (ShowOnlyDeliveryOrders is true || ShowOnlyPickupOrders is true)
            {
                SelectedSaleOrderStatuses = new List<PosSaleOrderStatus>
                {
                    PosSaleOrderStatus.Ship,
                    PosSaleOrderStatus.Return
                };
            }
            else
            {
                SelectedSaleOrderStatuses = new List<PosSaleOrderStatus>();
            }

            // Runs after the status reset, so Status reflects the new default before the search.
            SetBucketAndStatus();

            // Users with the POProcessing role fall back to their default warehouse; everyone else
            // gets no warehouse filter.
            if (_userRoles.Contains(UserRoles.POProcessing))
            {
                SelectedWarehouse = _defaultWarehouse;
            }
            else
            {
                SelectedWarehouse = null;
            }

            // SelectAll has no setter, so the field is written directly and the notification is
            // raised by hand.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Search runs ApplySearchParams on the way, so the values reset above reach Filter.
            await Search();
        }

        /// <summary>
        /// Copies the view's filter fields into Filter, derives the processing-type flags,
        /// warehouse, sort, labels, date ranges and status list, and then lets the base class run.
        /// </summary>
        protected override void ApplySearchParams()
        {
            // Recomputes Status from SelectedSaleOrderStatuses, so statuses picked since the last
            // search take effect now.
            SetBucketAndStatus();

            Filter.Buckets = Bucket;
            Filter.OrderNumber = Number;
            // The list's own flags are copied first. The processing-type switch below can only
            // turn a flag on, never off.
            Filter.ShowOnlyDeliveryOrders = ShowOnlyDeliveryOrders;
            Filter.ShowOnlyPickupOrders = ShowOnlyPickupOrders;
            Filter.ShowNotSendEmail = ShowNotSendEmail;
            Filter.ShowNotSendSms = ShowNotSendSms;

            // The processing type is honoured only on the general list. Example: on the general
            // list with Pickup chosen, Filter.ShowOnlyPickupOrders becomes true while the view's
            // ShowOnlyPickupOrders stays false.
            if (!ShowOnlyPickupOrders
                && !ShowOnlyDeliveryOrders
                && SelectedProcessingActionType != null
                && SelectedProcessingActionType != 0)
            {
                switch (SelectedProcessingActionType)
                {
                    case PointOfSaleProcessingActionType.Delivery:
                        Filter.ShowOnlyDeliveryOrders = true;
                        break;
                    case PointOfSaleProcessingActionType.Pickup:
                        Filter.ShowOnlyPickupOrders = true;
                        break;
                }
            }

            // IsNullOrWhiteSpace already covers the empty case. A blank number keeps the warehouse
            // filter, and a typed number clears WarehouseId.
            if (string.IsNullOrEmpty(Filter.OrderNumber) || string.IsNullOrWhiteSpace(Filter.OrderNumber))
            {
                Filter.WarehouseId = SelectedWarehouse?.Id;
            }
            else
            {
                Filter.WarehouseId = null;
                Filter.Statuses = new List<SaleOrderStatus>();
            }

            // Null when no customer is selected.
            Filter.CustomerId = SelectedCustomer?.Id;

            // Applies only when no sort column is set: newest processing date first. A sort chosen
            // by the user stays in place across searches.
            if (string.IsNullOrEmpty(Filter.OrderBy))
            {
                Filter.OrderBy = "DateOfProcessing";
                Filter.OrderDirection = OrderDirection.Descending;
            }

            Filter.LoadOrderAddresses = true;
            Filter.ViewAll = ViewAll;
            Filter.CreditCard = CreditCard;
            Filter.CustomerPO = CustomerPO;
            // Drops labels without an id and removes duplicates. Example: ids 3, 3, none and 5
            // give [3, 5]. A null SelectedLabels leaves LabelIds null.
            Filter.LabelIds = SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList();
            // A null range makes the comparison false, so both a null range and an empty range
            // clear the bounds, and an earlier range does not linger in Filter.
            if (OrderDateRange?.IsEmpty == false)
            {
                Filter.OrderDateFrom = OrderDateRange.StartDate;
                Filter.OrderDateTo = OrderDateRange.EndDate;
            }
            else
            {
                Filter.OrderDateFrom = Filter.OrderDateTo = null;
            }

            Filter.ShipTo = ShipToQuery;
            // The shipping dates are copied as they stand, with no emptiness check. A null range
            // gives null bounds.
            Filter.ShippingOrderDateFrom = ShippingDateRange?.StartDate;
            Filter.ShippingOrderDateTo = ShippingDateRange?.EndDate;

            // Status is never empty after SetBucketAndStatus, so this mapping runs on each search.
            // Invoice maps to Invoice, Order to Confirmed, Ship to Shipped and Return to Void.
            // ReadyToShip has no status of its own and sets ShowPartiallyReadyToShip. Example:
            // only ReadyToShip picked gives an empty Statuses list with that flag set.
            if (Status?.Count > 0)
            {
                var saleOrderStatuses = new List<SaleOrderStatus>();

                if (Status.Any(x => x == PosSaleOrderStatus.Invoice))
                {
                    saleOrderStatuses.Add(SaleOrderStatus.Invoice);
                }

                if (Status.Any(x => x == PosSaleOrderStatus.Order))
                {
                    saleOrderStatuses.Add(SaleOrderStatus.Confirmed);
                }

                if (Status.Any(x => x == PosSaleOrderStatus.Ship))
                {
                    saleOrderStatuses.Add(SaleOrderStatus.Shipped);
                }

                if (Status.Any(x => x == PosSaleOrderStatus.Return))
                {
                    saleOrderStatuses.Add(SaleOrderStatus.Void);
                }

                Filter.Statuses = saleOrderStatuses;
                Filter.ShowPartiallyReadyToShip = Status.Any(x => x == PosSaleOrderStatus.ReadyToShip);
            }

            // Called after Filter is fully populated.
            base.ApplySearchParams();
        }

        protected override Task ActionAfterLoad(bool concat, IEnumerable<PointOfSaleLoadOpenSaleOrdersListItemViewModel> concatItems)
        {
            // Listeners run before the base post-load step.
            DataLoaded?.Invoke(this, EventArgs.Empty);

            return base.ActionAfterLoad(concat, concatItems);
        }

        /// <summary>
        /// Caches the default warehouse and roles, preselects the warehouse for POProcessing users,
        /// reads the company label setting, loads tags when allowed, registers Ctrl+T and then runs
        /// the base initialization.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            SaleOrderStatuses = new ObservableCollection<PosSaleOrderStatus>(AllSaleOrderStatuses);
            _defaultWarehouse = await _warehouseService.GetDefaultByUser();
            _userRoles = _securityManager.CurrentUser.Roles;

            if (_userRoles.Contains(UserRoles.POProcessing))
            {
                // Writes the backing field, so no change notification is raised here.
                _selectedWarehouse = _defaultWarehouse;
            }

            CanShipOrdersOnLoadOpenOrdersOnPos = _userRoles.Contains(UserRoles.ShipOrdersOnLoadOpenOrdersOnPos);

            var companySettings = await _companySettingsProvider.Get();
            UseLabels = companySettings.ShowLabelsForOrder;
            RaisePropertyChanged(() => UseLabels);

            // Tags are fetched only when labels are on and the user holds ApplyTags. Take =
            // int.MaxValue asks for every label in a single page.
            if (UseLabels is true
                && _userRoles.Contains(UserRoles.ApplyTags))
            {
                var labels = await _labelService.Search(new LabelFilter { Skip = 0, Take = int.MaxValue });
                Labels = new ObservableCollection<LabelDto>(labels);
            }

            // Ctrl+T triggers ApplyTagsCommand. DestroyInternal disposes the hot-key service.
            _hotKeysService.Register(this, ApplyTagsCommand, Key.T, ModifierKeys.Control);

            // The base initialization runs only after the cached roles and settings above are in
            // place.
            await base.InitializeInternal();

            return true;
        }

        /// <summary>
        /// Defines thirteen columns in display order and hands them to the column selector under
        /// this list's table key. Tag is shown only when labels are on and the user holds
        /// ApplyTags, and Ship only with the ship-on-open-orders role. The showAction lambdas read
        /// that state each time they are evaluated.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Number", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Store", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer Phone", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Total", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Created On", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Shipping Date", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Status", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Tag", true,
            showAction: () =>
            {
                var isVisible = (UseLabels is true
                       && _userRoles.Contains(UserRoles.ApplyTags));

                return isVisible;
            });

            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Note", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Ship", true, showAction: () => CanShipOrdersOnLoadOpenOrdersOnPos);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Email/Sms", true);
            columns.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Print", true);
            columns.Add(column);

            // GetTableKey differs for the general, delivery and pickup lists, so each variant is
            // initialized under its own key.
            return await ColumnSelector.Init(columns, GetTableKey());
        }

        protected override void DestroyInternal()
        {
            // Disposes the hot-key service that holds the Ctrl+T registration, then runs the base
            // teardown.
            _hotKeysService.Dispose();
            base.DestroyInternal();
        }

        /// <summary>
        /// Example: picks [Invoice] give Status = [Invoice], while null or empty picks give all
        /// five statuses. Bucket is always Estimates, Active, Shipped and Void.
        /// </summary>
        private void SetBucketAndStatus()
        {
            var statuses = SelectedSaleOrderStatuses != null
                           && SelectedSaleOrderStatuses.Any()
                    ? SelectedSaleOrderStatuses
                    : AllSaleOrderStatuses;

            var buckets = new List<SaleOrderBucket>
            {
                SaleOrderBucket.Estimates,
                SaleOrderBucket.Active,
                SaleOrderBucket.Shipped,
                SaleOrderBucket.Void
            };

            Status = statuses;
            Bucket = buckets;
        }

        /// <summary>
        /// Paged lookup for the warehouse picker. Skip 0 starts a new result set and replaces the
        /// collection, later pages are appended, and the return value is true when this page was
        /// not empty.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Works the same way as SearchWarehouses, for the customer picker.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }

            return items.Any();
        }

        private async Task OpenEditReportDialog()
        {
            var dialog = new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog));
            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_EditReport);
        }

        /// <summary>
        /// Asks whether to send SMS or email and runs that flow. When the dialog returns a
        /// BulkSendType, every check is cleared afterwards and the command gates are re-evaluated.
        /// Any other result leaves the checks as they are.
        /// </summary>
        private async Task BulkSend()
        {
            var dialog = new DialogControl<object>(typeof(PosBulkSendSelectionDialog));
            var result = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_Send);

            if (result is BulkSendType type)
            {
                if (type == BulkSendType.Sms)
                {
                    await BulkSendSms();
                }

                if (type == BulkSendType.Email)
                {
                    await BulkSendEmail();
                }

                Items.ForEach(x => x.SetSelection(false));
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Builds one dialog entry per checked row. The template defaults to the sale order receipt
        /// and switches to the delivery or pickup receipt on those lists.
        /// </summary>
        private async Task BulkSendSms()
        {
            var items = Items.Where(x => x.Selected).ToList();
            var viewModel = new BulkSendEmailOrSmsDialogModel
            {
                IsSms = true,
                Type = BusinessObjectType.SaleOrder,
                TemplateType = EmailTemplateActionType.SaleOrderReceipt,
                Items = items.Select(x => new BulkSendEmailOrSmsDialogItemModel
                {
                    OrderNumber = x.OrderNumber,
                    OrderId = x.Id,
                    OrderType = BusinessObjectType.SaleOrder,
                    Name = x.CustomerName,
                    Phone = x.CustomerPhone,
                    CustomerId = x.CustomerId
                }).ToList()
            };

            if (ShowOnlyDeliveryOrders)
            {
                viewModel.TemplateType = EmailTemplateActionType.ReceiptDelivery;
            }
            else if (ShowOnlyPickupOrders)
            {
                viewModel.TemplateType = EmailTemplateActionType.ReceiptPickup;
            }

            // The model goes into ViewParams just before the dialog is created.
            ViewParams[ViewParam.InputModel] = viewModel;
            var dialog = new DialogControl<object>(typeof(PosBulkSendEmailOrSmsDialog));
            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_SendSms);
        }

        /// <summary>
        /// Same as BulkSendSms, except IsSms stays false and GroupByEntityId is set.
        /// </summary>
        private async Task BulkSendEmail()
        {
            var items = Items.Where(x => x.Selected).ToList();
            var viewModel = new BulkSendEmailOrSmsDialogModel
            {
                Type = BusinessObjectType.SaleOrder,
                TemplateType = EmailTemplateActionType.SaleOrderReceipt,
                Items = items.Select(x => new BulkSendEmailOrSmsDialogItemModel
                {
                    OrderNumber = x.OrderNumber,
                    OrderId = x.Id,
                    OrderType = BusinessObjectType.SaleOrder,
                    Name = x.CustomerName,
                    Phone = x.CustomerPhone,
                    CustomerId = x.CustomerId
                }).ToList(),
                GroupByEntityId = true
            };

            if (ShowOnlyDeliveryOrders)
            {
                viewModel.TemplateType = EmailTemplateActionType.ReceiptDelivery;
            }
            else if (ShowOnlyPickupOrders)
            {
                viewModel.TemplateType = EmailTemplateActionType.ReceiptPickup;
            }

            ViewParams[ViewParam.InputModel] = viewModel;
            var dialog = new DialogControl<object>(typeof(PosBulkSendEmailOrSmsDialog));
            await dialog.ShowDialog<object>(null, Resources.Dictionary.tSendEmail);
        }

        /// <summary>
        /// Always reports success to the command, whatever was printed.
        /// </summary>
        private async Task<bool> PrintReports(BaseChildControl window)
        {
            await PrintSaleOrderReports();
            return true;
        }

        /// <summary>
        /// Collects the checked rows that have ids and adds the focused row when it is not already
        /// among them. Example: checked 10 and 11 with 12 focused give [10, 11, 12], a bulk print.
        /// Only 12 focused gives [12], a single print that may also email.
        /// </summary>
        private async Task PrintSaleOrderReports()
        {
            var items = Items.Where(x => x.Selected && x.Id.HasValue).ToList();

            var orderIds = items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            if (SelectedModel?.Id != null && orderIds.All(x => x != SelectedModel.Id.Value))
            {
                items.Add(SelectedModel);
                orderIds.Add(SelectedModel.Id.Value);
            }

            // Returns before the busy indicator is shown when there is nothing to print.
            if (!orderIds.Any())
            {
                return;
            }

            Wait();

            try
            {
                // More than one order counts as bulk. Emailing below happens only for a single
                // order.
                var isBulkPrint = orderIds.Count > 1;
                var dialogResult = default(PointOfSaleTransactionCompletedDialogResultModel);
                var copiesNumber = 1;

                // ContainsReturn is true when any order has a return; FullReturn only when all of
                // them do.
                ViewParams[ViewParam.ContainsReturn] = items.Any(x => x.ContainsReturn);
                ViewParams[ViewParam.FullReturn] = items.All(x => x.FullReturn);
                ViewParams["IsBulkPrint"] = isBulkPrint;

                var dialog = new DialogControl<object>(typeof(PosPrintTypeSelectionDialog));
                // The dialog argument tells it whether the focused order's amount is negative.
                var result = await dialog.ShowDialog<object>(SelectedModel.Amount < 0, Resources.Dictionary.t_Print);

                if (result is PointOfSaleTransactionCompletedDialogResultModel documentSelectionResult)
                {
                    dialogResult = documentSelectionResult;
                    // A copy count of 0 is treated as one copy.
                    copiesNumber = documentSelectionResult.CopiesCount == 0 ? 1 : documentSelectionResult.CopiesCount;
                }

                // Prints each chosen document type in a fixed order. Pick list, invoice and
                // packing slip leave out fully returned orders, and customer credit includes only
                // orders that contain a return. Example: orders 10 (full return) and 11 with
                // Invoice chosen invoice only 11.
                if (dialogResult != null && dialogResult.ToPrint.Any())
                {
                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.GiftReceipt))
                    {
                        await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, orderIds, null, true, copiesNumber, true);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.Receipt))
                    {
                        await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, orderIds, null, false, copiesNumber, true);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.PickList))
                    {
                        var readyItemsIds = items.Where(x => !x.FullReturn && x.Id.HasValue)
                                                 .Select(x => x.Id.Value)
                                                 .ToList();

                        await _pickOrderPrintService.PrintReportBySaleOrderIds(null, readyItemsIds, copiesCount: copiesNumber);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.OrderPdf))
                    {
                        await _saleOrderPrintService.PrintReport(null, orderIds, false, copiesCount: copiesNumber);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.Invoice))
                    {
                        var readyItemsIds = items.Where(x => !x.FullReturn && x.Id.HasValue)
                                                 .Select(x => x.Id.Value)
                                                 .ToList();

                        await _invoicePrintService.PrintInvoicesBySaleOrderIds(null, readyItemsIds, copiesCount: copiesNumber);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.PackingSlip))
                    {
                        var readyItemsIds = items.Where(x => !x.FullReturn && x.Id.HasValue)
                                                 .Select(x => x.Id.Value)
                                                 .ToList();

                        await _shipOrderPrintService.PrintReportBySaleOrderIds(null, readyItemsIds, false,
                            copiesCount: copiesNumber);
                    }

                    if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.CustomerCredit))
                    {
                        var readyItemsIds = items.Where(x => x.ContainsReturn && x.Id.HasValue)
                                                 .Select(x => x.Id.Value)
                                                 .ToList();

                        await _customerCreditPrintService.PrintReportBySaleOrderReturns(null, readyItemsIds, false, copiesCount: copiesNumber);
                    }
                }

                // Emailing needs a single order, at least one email type and a focused row. Each
                // chosen type becomes a PDF named after the order number, and all of them go out
                // in one email.
                if (isBulkPrint is false && dialogResult != null && dialogResult.ToEmail.Count > 0 && SelectedModel != null)
                {
                    var saleOrderIdForEmail = SelectedModel?.Id ?? default;
                    var attachments = new List<string>();
                    var isNeedSendEmail = false;

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.Receipt))
                    {
                        var path = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderIdForEmail }, null, $"{SelectedModel.OrderNumber}_Receipt.pdf");

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.OrderPdf))
                    {
                        var path = await _saleOrderPrintService.CreateReport(new List<long> { saleOrderIdForEmail }, false, $"{SelectedModel.OrderNumber}_PDFReceipt.pdf");

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.GiftReceipt))
                    {
                        var path = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderIdForEmail }, null, $"{SelectedModel.OrderNumber}_GiftCardReceipt.pdf", true);

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    // The walk-in check is made once per email pass. The pick list is attached
                    // only when the order has walk-in items.
                    var hasWalkinItems = await _saleOrderService.HasWalkInItems(SelectedModel?.Id);

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.PickList) && hasWalkinItems)
                    {
                        var path = await _pickOrderPrintService.CreateReportBySaleOrderId(saleOrderIdForEmail, $"{SelectedModel.OrderNumber}_PickList.pdf");

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.PackingSlip))
                    {
                        var path = await _shipOrderPrintService.CreateReportBySaleOrderId(saleOrderIdForEmail, $"{SelectedModel.OrderNumber}_PackingSlip.pdf");

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.Invoice))
                    {
                        var path = await _invoicePrintService.CreateInvoiceBySaleOrderId(saleOrderIdForEmail, $"{SelectedModel.OrderNumber}_Invoice.pdf");

                        attachments.Add(path);

                        isNeedSendEmail = true;
                    }

                    // The customer credit is attached only when the server returns a credit for
                    // the order's return.
                    if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.CustomerCredit))
                    {
                        var creditModel = await _customerCreditService.LoadBySaleOrderReturn(saleOrderIdForEmail);

                        if (creditModel != null)
                        {
                            var param = new BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel>
                            {
                                Model = creditModel,
                                Items = creditModel.OrderItems
                            };

                            var path = await _customerCreditPrintService.CreateReport($"{SelectedModel.OrderNumber}_CustomerCredit.pdf", null, param, true);

                            attachments.Add(path);

                            isNeedSendEmail = true;
                        }
                    }

                    // The email is sent only when at least one attachment was produced. It is
                    // linked to the order by id, type and number.
                    if (isNeedSendEmail is true)
                    {
                        await _paymentsPrintService.EmailReport(null, SelectedModel.CustomerId, attachments, new List<NameDto>()
                        {
                            new NameDto()
                            {
                                Id = saleOrderIdForEmail,
                                BusinessObjectType = BusinessObjectType.SaleOrder,
                                Name = SelectedModel.OrderNumber
                            }
                        }, selectedPageType: PageType.PosOpenOrders);
                    }
                }

            }
            finally
            {
                // Runs in a finally block, so the busy indicator is cleared even if printing fails.
                Wait(false);
            }
        }

        /// <summary>
        /// Only checked rows count, and the focused row alone does not enable the command. Rows
        /// without an id can enable it, but ConnectRoute leaves them out.
        /// </summary>
        private bool CanConnectRoute()
        {
            return Items.Any(x => x.Selected
                                  && x.SoStatus != SaleOrderStatus.Shipped
                                  && x.SoStatus != SaleOrderStatus.CompletedShipped);
        }

        private async Task ExportToExcel()
        {
            await ExportSaleOrderToExcel();
        }

        /// <summary>
        /// Opens the web portal shipping route page preset with the checked orders that have not
        /// shipped yet.
        /// </summary>
        private Task ConnectRoute()
        {
            var documents = Items
                .Where(x => x.Selected
                            && x.Id.HasValue
                            && x.SoStatus != SaleOrderStatus.Shipped
                            && x.SoStatus != SaleOrderStatus.CompletedShipped)
                .Select(x => new IdTypeModel(x.Id.Value, BusinessObjectType.SaleOrder))
                .ToList();

            // When no checked order qualifies, nothing opens and no message is shown.
            if (documents.Any())
            {
                _webPortalNavigationHelper.OpenConnectRoute(documents);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Exports the rows loaded in the list to an Excel file; the table key names the sheet, so
        /// the delivery and pickup views export under their own names.
        /// </summary>
        private async Task ExportSaleOrderToExcel()
        {
            await PosSaleOrdersExcelExporter.ExportAsync(Items.Select(x => x.Model), GetTableKey(), _dialogHelper);
        }

        /// <summary>
        /// Labels need the full order (customer, notes, lines), which the list row lacks, so the
        /// focused order is loaded first. Null when no row is focused.
        /// </summary>
        private async Task<SaleOrderModel> LoadSelectedSaleOrder()
        {
            if (SelectedModel?.Id == null)
            {
                return null;
            }

            try
            {
                // The busy indicator is cleared in finally even when Get throws, and the exception
                // still reaches the caller.
                Wait();
                return await _saleOrderService.Get(SelectedModel.Id.Value);
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task PrintTinyLabel()
        {
            // The property pattern skips printing when no order was loaded.
            if (await LoadSelectedSaleOrder() is { } model)
            {
                await _pointOfSalePrintManager.PrintTinyLabel(model);
            }
        }

        private async Task<bool> PrintGenericLabel(BaseChildControl window)
        {
            // Returns false to the command when no order could be loaded.
            if (await LoadSelectedSaleOrder() is not { } model)
            {
                return false;
            }

            await _pointOfSalePrintManager.PrintGenericLabel(window, model);
            return true;
        }

        /// <summary>
        /// Prints the point-of-sale receipt, or the gift receipt, for the checked orders, or the
        /// focused one when none is checked.
        /// </summary>
        private async Task PrintSoReceiptInternal(bool isGiftReceipt)
        {
            // GetSelectedItems falls back to the focused row, and rows without ids are dropped.
            // With nothing left the method returns before showing the busy indicator.
            var orderIds = GetSelectedItems().Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (orderIds.Count == 0)
            {
                return;
            }

            try
            {
                Wait();
                await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, orderIds, null, isGiftReceipt, 1, true);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Copies the focused order on the server and opens the copy in the point-of-sale screen.
        /// </summary>
        private async Task CopySaleOrder()
        {
            // Shows a message instead of copying when no focused row with an id exists.
            if (SelectedModel?.Id == null)
            {
                _messageDialog.Show(Resources.Dictionary.m_SelectSaleOrder);
                return;
            }

            long newOrderId;
            try
            {
                Wait();
                newOrderId = await _saleOrderService.GetNewCopySaleOrder(new InitNewCopySaleOrderCommandModel { SaleOrderId = SelectedModel.Id.Value });
            }
            finally
            {
                Wait(false);
            }

            // The copy opens only when the server returned a positive id and the point-of-sale
            // screen can be reached through the parent chain.
            if (newOrderId > 0 && ParentViewModel?.ParentViewModel != null)
            {
                await ParentViewModel.ParentViewModel.OpenOrder(newOrderId);
            }
        }

        /// <summary>
        /// Shows the focused order in the quick view of the open orders tab and hides the customer
        /// quick view, so only one quick view is open at a time.
        /// </summary>
        private void ShowQuickView()
        {
            var pointOfSale = ParentViewModel?.ParentViewModel;
            // Does nothing when the parent chain is unset or the focused row has no id.
            if (pointOfSale != null && SelectedModel?.Id != null)
            {
                pointOfSale.ForOpenOrdersSaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
                pointOfSale.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }

        /// <summary>
        /// Shows the item availability of every loaded order; rows without an id are left out.
        /// </summary>
        private Task ShowItemAvailability()
        {
            // An empty list returns quietly. Rows that exist but have no ids produce a message
            // instead.
            if (Items == null || Items.Count == 0)
            {
                return Task.CompletedTask;
            }

            var ids = Items.Select(x => x.Id).Where(x => x.HasValue).Select(x => x.Value).ToList();
            if (ids.Count == 0)
            {
                _messageDialog.Show(Resources.Dictionary.e_NoItemsSelectedToShowAvailability);
                return Task.CompletedTask;
            }

            _navigationExplorer.ShowItemAvailabilityForOrderList(ids);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives one key for the general list and a suffixed key for the delivery or pickup list.
        /// Example: on the pickup list the key is PointOfSaleLoadOpenSaleOrdersList_PickupOrders.
        /// When both flags are true, the delivery key wins.
        /// </summary>
        private string GetTableKey()
        {
            var tableKey = "PointOfSaleLoadOpenSaleOrdersList";

            if(ShowOnlyDeliveryOrders is false && ShowOnlyPickupOrders is false)
            {
                return tableKey;
            }

            return ShowOnlyDeliveryOrders is true
                ? $"{tableKey}_DeliveryOrders"
                : $"{tableKey}_PickupOrders";
        }

        private async Task OpenExportPdfDialog()
        {
            var dialog = new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog));
            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ExportPdf);
        }

        /// <summary>
        /// Chain for the toolbar receipt: PrintReceipt calls PrintSoReceipt, which prints the
        /// regular receipt for the checked or focused orders.
        /// </summary>
        private async Task PrintReceipt()
        {
            await PrintSoReceipt();
        }

        private async Task PrintSoReceipt()
        {
            await PrintSoReceiptInternal(false);
        }

        /// <summary>
        /// Prints gift receipts for the same selection and always returns true to the command.
        /// </summary>
        private async Task<bool> PrintGiftReceipt(BaseChildControl window)
        {
            await PrintSoReceiptInternal(true);
            return true;
        }

        /// <summary>
        /// Opens the note dialog for the focused order, passing its id through ViewParams. A
        /// cancelled dialog (null result) changes nothing. This method only updates the row's model
        /// and makes no service call of its own.
        /// </summary>
        private async Task EditNote()
        {
            if (SelectedModel is null)
            {
                return;
            }

            ViewParams["Id"] = SelectedModel.Id;
            var dialog = new DialogControl<object>(typeof(PosNotesDialog));
            var result = await dialog.ShowDialog<object>(null, "Order Note", null, true, true) as EditPosNotesDialogModel;

            if (result != null)
            {
                // Non-empty text updates OrderNote and either rewrites the existing cashier note
                // or adds one, creating the notes list when it is null.
                if (!string.IsNullOrEmpty(result.Note.Text))
                {
                    SelectedModel.OrderNote = result.Note.Text;

                    var note = SelectedModel.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.POCashierOrderNote);

                    if (note != null)
                    {
                        note.Text = result.Note.Text;
                    }
                    else
                    {
                        SelectedModel.Notes ??= new List<OrderNoteDto>();
                        SelectedModel.Notes.Add(new OrderNoteDto
                        {
                            Text = result.Note.Text,
                            NoteReferenceType = NoteReferenceType.POCashierOrderNote
                        });
                    }
                }
                else
                {
                    // Empty text clears OrderNote and removes every note on the row, not only the
                    // cashier note.
                    SelectedModel.OrderNote = string.Empty;
                    SelectedModel.Notes?.Clear();
                }
            }
        }

        private async Task CopyOrder()
        {
            await CopySaleOrder();
        }

        /// <summary>
        /// True when a row is focused or any row is checked.
        /// </summary>
        private bool CanShipOrReceiveOrder()
        {
            if (SelectedModel != null)
            {
                return true;
            }
            if (Items.Any(x => x.Selected))
            {
                return true;
            }
            return false;
        }

        private async Task ShipOrder()
        {
            await ShipSoOrder();
        }

        /// <summary>
        /// Ships the focused order. It first refuses when lines are not yet received and lets holds
        /// be confirmed. An order with an open balance goes through the payment dialog, while one
        /// without ships directly. Each successful path ends in AfterShipAction. The finally block
        /// resets the payment panel, refreshes the parent's order lists and clears the busy
        /// indicator, even on early returns.
        /// </summary>
        private async Task ShipSoOrder()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            try
            {
                Wait();

                var orderItems = await _saleOrderItemService.LoadItems(SelectedModel.Id.Value, null);

                // Any line still Open, Pick, Pack or PartiallyPacked blocks shipping and shows a
                // message.
                if (orderItems.Any(x => x.Status is SaleOrderItemStatus.Open or SaleOrderItemStatus.Pick or SaleOrderItemStatus.Pack or SaleOrderItemStatus.PartiallyPacked))
                {
                    _messageDialog.Show(Resources.Dictionary.SorryYouCanNotShipSelectedOrdersPleaseReceiveItemsBeforeShipping);
                    return;
                }

                var hasWalkinItems = await _saleOrderService.HasWalkInItems(SelectedModel.Id);
                var result = await _shipOrderService.CheckShipOrderHold(new CheckShipOrderHoldContract { SaleOrderId = SelectedModel.Id.Value });

                // Unreleased holds need confirmation from ShipAnyway. Declining ends the method,
                // though the finally block still refreshes.
                if (result.NotReleasedShipOrderIds.IsNotEmpty())
                {
                    var processed = await _holdOrderManager.ShipAnyway(ShipOrderActionType.PayAndShip);

                    if (!processed)
                    {
                        return;
                    }
                }

                var companySettings = await _companySettingsProvider.Get();
                // OpenBalance is nullable, so null counts as not on account and the order ships
                // directly below.
                var isOnAccount = SelectedModel.OpenBalance > 0;

                if (isOnAccount)
                {
                    var customer = await _customerService.LoadById(SelectedModel.CustomerId, companySettings.ShowCustomerDisplayNameOnOrders);
                    // The customer and total go into ViewParams before the panel is initialized
                    // and the payment dialog opens.
                    ViewParams[ViewParam.InputModel] = customer;
                    ViewParams[ViewParam.Total] = SelectedModel.OpenBalance;
                    await PaymentPanel.Initialize();
                    PaymentPanel.UserType = UserType.Customer;
                    PaymentPanel.OwnerId = customer?.Id;
                    // Both the interface Total and the panel's invoice amount take the open
                    // balance. Example: a balance of 25.00 sets both to 25.00.
                    Total = PaymentPanel.PaymentViewModel.InvoiceAmount = SelectedModel.OpenBalance.Value;
                    // When held ship orders exist, the panel skips its own on-account
                    // confirmation, because the admin check below takes its place.
                    PaymentPanel.PaymentViewModel.SkipOnAccountConfirmation = result.HoldShipOrderIds?.Count > 0;
                    var dialog = new DialogControl<object>(typeof(PosAcceptPaymentDialog));
                    var input = await dialog.ShowDialog<IPaymentPanelViewModel>(PaymentPanel, Resources.Dictionary.t_AcceptPayment);

                    // A null or false result means the dialog was dismissed, and nothing ships.
                    if (input is not (null or false))
                    {
                        // On account ships without collecting money, but if holds exist an
                        // administrator must approve; on approval every held ship order is
                        // overridden before shipping so the ship call is not blocked by them.
                        if (input is PaymentType type
                            && type == PaymentType.Account)
                        {
                            if (result.HoldShipOrderIds?.Count > 0)
                            {
                                ViewParams[ViewParam.InputParameter] = BusinessObjectType.Payment;
                                ViewParams[ViewParam.CustomerHoldOnReasons] = HoldOnReasonExtension.ParseToCustomerHoldOnReasons(result.OrderHoldOnReason);

                                // Only an explicit true from the verification dialog continues.
                                // Null or false leaves the order unshipped.
                                var adminVerificationResult = _navigationExplorer.ShowAdminVerificationDialog();

                                if (adminVerificationResult.Result.HasValue
                                    && adminVerificationResult.Result.Value)
                                {
                                    foreach (var id in result.HoldShipOrderIds)
                                    {
                                        await _shipOrderService.Override(id);
                                    }

                                    var allShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id.Value, true);
                                    WarnIfNotEveryShipmentShipped(allShipped);

                                    await AfterShipAction(SelectedModel, hasWalkinItems);
                                }
                            }
                            else
                            {
                                var allShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id.Value, true);
                                WarnIfNotEveryShipmentShipped(allShipped);

                                await AfterShipAction(SelectedModel, hasWalkinItems);
                            }
                        }
                        else
                        {
                            // Any payment type other than Account is collected and shipped in one
                            // PayAndShipSaleOrder call.
                            var paymentModel = PaymentPanel.PaymentViewModel.GetModel();

                            if (paymentModel != null)
                            {
                                decimal invoiceAmount = SelectedModel.OpenBalance.GetValueOrDefault();
                                // Example: a balance of 50 and a payment of 60 open the
                                // overpayment dialog. Give change sets WithCashBack and apply to
                                // invoices sets PayOpenInvoices. Declining resets the panel and
                                // ships nothing.
                                if (paymentModel.Amount > invoiceAmount)
                                {
                                    bool isOverpayment = await PaymentPanel.ShowOverpaymentDialogAsync(0.1M);
                                    if (isOverpayment)
                                    {
                                        var overpaymentResult = (OverpaymentDialogResult)PaymentPanel.OverpaymentDialogResult;
                                        paymentModel.WithCashBack = (overpaymentResult == OverpaymentDialogResult.GiveChange);
                                        paymentModel.PayOpenInvoices = (overpaymentResult == OverpaymentDialogResult.ApplyToInvoices);
                                        paymentModel.CheckRefunds = PaymentPanel.PaymentViewModel.CheckRefunds;
                                    }
                                    else
                                    {
                                        PaymentPanel.PaymentViewModel.Reset();
                                        return;
                                    }
                                }

                                // forceShipHoldOrder lets the ship go ahead despite holds already
                                // accepted through ShipAnyway.
                                var allShipped = await _saleOrderService.PayAndShipSaleOrder(SelectedModel.Id.Value, paymentModel, forceShipHoldOrder: true);
                                WarnIfNotEveryShipmentShipped(allShipped);

                                await AfterShipAction(SelectedModel, hasWalkinItems);
                            }
                        }
                    }

                    PaymentPanel.PaymentViewModel.Reset();
                }
                else
                {
                    // With no open balance no payment is taken and the order ships straight away.
                    var allShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id, true);
                    WarnIfNotEveryShipmentShipped(allShipped);

                    await AfterShipAction(SelectedModel, hasWalkinItems);
                }
            }
            finally
            {
                // The parent refresh reloads the container's order lists rather than this list
                // alone.
                PaymentPanel.PaymentViewModel.Reset();
                await ParentViewModel.RefreshSaleOrders();

                Wait(false);
            }
        }

        /// <summary>
        /// Needs a focused row and the AssignTags role, read live from the current user. Without
        /// checked rows the focused row is tagged. The ids go through ViewParams, and the refresh
        /// after the dialog is started without being awaited.
        /// </summary>
        private void ApplyTags()
        {
            var canAssignTags = _securityManager.CurrentUser.Roles.Contains(UserRoles.AssignTags);
            var selectedItems = Items.Where(x => x.Selected).ToList();

            if (SelectedModel == null || !canAssignTags)
            {
                return;
            }

            if (!selectedItems.Any())
            {
                selectedItems.Add(SelectedModel);
            }

            ViewParams["Ids"] = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            ViewParams["OrderType"] = BusinessObjectType.SaleOrder;
            _navigationExplorer.ShowAssignTagsDialog();
            RefreshData().Forget();
        }

        /// <summary>
        /// Ship action for a single row. An open balance is paid first through PaySaleOrder, and
        /// the ship dialog then does the shipping. Account payments with holds need admin approval
        /// and override each hold, while account payments without holds go straight to the dialog.
        /// Cancellations return false, and the finally block resets the panel and refreshes this
        /// list.
        /// </summary>
        private async Task<bool> ShipSaleOrder(PointOfSaleLoadOpenSaleOrdersListItemViewModel order)
        {
            if (order?.Id == null)
            {
                return false;
            }

            try
            {
                Wait();

                var hasWalkinItems = await _saleOrderService.HasWalkInItems(order.Id);
                var companySettings = await _companySettingsProvider.Get();

                // A null or zero balance skips payment and goes straight to the ship dialog.
                if (order.OpenBalance > 0)
                {
                    var result = await _shipOrderService.CheckShipOrderHold(new CheckShipOrderHoldContract { SaleOrderId = order.Id.Value });
                    var customer = await _customerService.LoadById(order.CustomerId, companySettings.ShowCustomerDisplayNameOnOrders);
                    ViewParams[ViewParam.InputModel] = customer;
                    ViewParams[ViewParam.Total] = order.OpenBalance;
                    await PaymentPanel.Initialize();
                    PaymentPanel.UserType = UserType.Customer;
                    PaymentPanel.OwnerId = customer?.Id;
                    Total = PaymentPanel.PaymentViewModel.InvoiceAmount = order.OpenBalance.Value;
                    PaymentPanel.PaymentViewModel.SkipOnAccountConfirmation = result.HoldShipOrderIds?.Count > 0;
                    var dialog = new DialogControl<object>(typeof(PosAcceptPaymentDialog));
                    var input = await dialog.ShowDialog<IPaymentPanelViewModel>(PaymentPanel, Resources.Dictionary.t_AcceptPayment);

                    // A dismissed payment dialog (null or false) ends here, and the finally block
                    // still refreshes the list.
                    if (input == null || input is bool isApplied && !isApplied)
                    {
                        return false;
                    }

                    if (input is PaymentType type
                        && type == PaymentType.Account)
                    {
                        if (result.HoldShipOrderIds?.Count > 0)
                        {
                            ViewParams[ViewParam.InputParameter] = BusinessObjectType.Payment;
                            ViewParams[ViewParam.CustomerHoldOnReasons] = HoldOnReasonExtension.ParseToCustomerHoldOnReasons(result.OrderHoldOnReason);

                            var adminVerificationResult = _navigationExplorer.ShowAdminVerificationDialog();

                            if (!adminVerificationResult.Result.HasValue
                                || !adminVerificationResult.Result.Value)
                            {
                                return false;
                            }

                            foreach (var id in result.HoldShipOrderIds)
                            {
                                await _shipOrderService.Override(id);
                            }
                        }
                    }
                    else
                    {
                        var paymentModel = PaymentPanel.PaymentViewModel.GetModel();

                        if (paymentModel != null)
                        {
                            // Inside this branch OpenBalance is above zero, so the comparison sees
                            // a real value.
                            if (paymentModel.Amount > order.OpenBalance)
                            {
                                var isOverpayment = await PaymentPanel.ShowOverpaymentDialogAsync(0.1M);
                                if (isOverpayment)
                                {
                                    var overpaymentResult = (OverpaymentDialogResult)PaymentPanel.OverpaymentDialogResult;
                                    paymentModel.WithCashBack = overpaymentResult == OverpaymentDialogResult.GiveChange;
                                    paymentModel.PayOpenInvoices = overpaymentResult == OverpaymentDialogResult.ApplyToInvoices;
                                    paymentModel.CheckRefunds = PaymentPanel.PaymentViewModel.CheckRefunds;
                                }
                                else
                                {
                                    // When the overpayment is declined, the panel is reset and
                                    // true is returned without paying or opening the ship dialog.
                                    PaymentPanel.PaymentViewModel.Reset();
                                    return true;
                                }
                            }

                            // Only the payment is recorded here; shipping is left to
                            // ShowShipSaleOrderDialog.
                            await _saleOrderService.PaySaleOrder(order.Id.Value, paymentModel);
                        }
                    }
                }

                // A false result (already shipped or dialog closed) returns false without the
                // after-ship steps.
                if (!await ShowShipSaleOrderDialog(order.Id.Value))
                {
                    return false;
                }

                await AfterShipAction(order, hasWalkinItems);
            }
            finally
            {
                PaymentPanel.PaymentViewModel.Reset();
                await RefreshData();
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Shows an informational message when the ship call reports that not every shipment
        /// shipped. What did ship is left as it is.
        /// </summary>
        private void WarnIfNotEveryShipmentShipped(bool allShipped)
        {
            if (!allShipped)
            {
                _messageDialog.Show(Resources.Dictionary.m_notEveryShipmentShipped, type: MessageType.Info);
            }
        }

        /// <summary>
        /// Runs the optional note popup, the optional automatic receipt and then the print dialog.
        /// Callers run it before their finally block resets the payment panel, so GetModel still
        /// returns the payment just entered.
        /// </summary>
        private async Task AfterShipAction(PointOfSaleLoadOpenSaleOrdersListItemViewModel order, bool isWalkIn)
        {
            var settings = await _companySettingsProvider.Get();
            if (settings.DisplayOrderNotePopupAfterShippingOnPOS)
            {
                // Focuses the shipped order so that EditNote edits that order's note.
                SelectedModel = order;
                await EditNote();
            }

            var printerSettingModel = _printerSettingManager.Settings;
            // The automatic receipt needs both the company setting and a configured payment
            // receipt printer.
            if (settings.AutoPrintReceiptOnPos && !string.IsNullOrEmpty(printerSettingModel.PaymentReceiptPrinter))
            {
                await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { order.Model.Id.Value }, PaymentPanel.PaymentViewModel.GetModel(), false, 1, false);
            }

            // The open balance is passed as 0 when it is null.
            await _pointOfSalePrintManager.ShowPrintDialog(order.Model.Id.Value, order.OrderNumber, order.OpenBalance.GetValueOrDefault(),
                                                           false, false, isWalkIn, null, PaymentPanel);
        }

        /// <summary>
        /// Reloads the order's short form and shows a message instead of the dialog when it is
        /// missing or already shipped. The email template follows the same delivery and pickup
        /// choice as bulk send. Any non-null dialog result counts as shipped.
        /// </summary>
        private async Task<bool> ShowShipSaleOrderDialog(long id)
        {
            var order = await _saleOrderService.GetShortSaleOrderById(id);
            if (order == null
                || order.Status.IsShipped())
            {
                _messageDialog.Show(Resources.Dictionary.m_OrderWasFullyShipped);
                return false;
            }

            var viewModel = new PointOfSaleShipSaleOrderDialogInputModel
            {
                SaleOrderId = id,
                EmailTemplateActionType = EmailTemplateActionType.SaleOrderReceipt
            };

            if (ShowOnlyDeliveryOrders)
            {
                viewModel.EmailTemplateActionType = EmailTemplateActionType.ReceiptDelivery;
            }
            else if (ShowOnlyPickupOrders)
            {
                viewModel.EmailTemplateActionType = EmailTemplateActionType.ReceiptPickup;
            }

            ViewParams[ViewParam.InputModel] = viewModel;
            var dialog = new DialogControl<object>(typeof(PosShipSaleOrderDialog));

            return await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ShipSaleOrder) != null;
        }

        /// <summary>
        /// Gates only on a focused row. ApplyTags also checks the AssignTags role.
        /// </summary>
        private bool CanApplyTags()
        {
            return SelectedModel != null;
        }

        /// <summary>
        /// Example: no focused row and two checked rows give true, and no focused row with nothing
        /// checked gives false. An unloaded list gives false.
        /// </summary>
        private bool HasSelectedItems()
        {
            if (Items == null)
            {
                return false;
            }

            if (SelectedModel != null)
            {
                return true;
            }

            return Items.Count(x => x.Selected) > 0;
        }

        /// <summary>
        /// Returns the checked rows, or just the focused row when none is checked, or an empty
        /// list. The result is never null.
        /// </summary>
        private IList<PointOfSaleLoadOpenSaleOrdersListItemViewModel> GetSelectedItems()
        {
            if (Items == null)
            {
                return new List<PointOfSaleLoadOpenSaleOrdersListItemViewModel>();
            }

            var selectedItems = Items.Where(x => x.Selected).ToList();

            if (!selectedItems.Any() && SelectedModel != null)
            {
                selectedItems.Add(SelectedModel);
            }

            return selectedItems;
        }

        /// <summary>
        /// Works the same way as BulkSend: runs the chosen move, then clears every check and
        /// re-evaluates the command gates.
        /// </summary>
        private async Task MoveTo()
        {
            var dialog = new DialogControl<object>(typeof(PosMoveToSelectionDialog));
            var result = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_Move);

            if (result is MoveType type)
            {
                if (type == MoveType.Delivery)
                {
                    await MoveOrdersToDelivery();
                }

                if (type == MoveType.Pickup)
                {
                    await MoveOrdersToPickup();
                }

                Items.ForEach(x => x.SetSelection(false));
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Moves the checked or focused orders, with duplicate ids removed, to delivery, then
        /// refreshes the parent's order lists. The busy indicator is cleared in finally.
        /// </summary>
        private async Task MoveOrdersToDelivery()
        {
            var soIds = GetSelectedItems().Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).Distinct().ToList();

            try
            {
                Wait();

                await _saleOrderService.MoveToDelivery(soIds);

                await ParentViewModel.RefreshSaleOrders();
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// The pickup twin of MoveOrdersToDelivery.
        /// </summary>
        private async Task MoveOrdersToPickup()
        {
            var soIds = GetSelectedItems().Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).Distinct().ToList();

            try
            {
                Wait();

                await _saleOrderService.MoveToPickup(soIds);

                await ParentViewModel.RefreshSaleOrders();
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task SearchNumber(string name)
        {
            await Search();
        }

        /// <summary>
        /// Members required by ICustomerPaymentBasedViewModel for the payment panel. Total is the
        /// one written in this class; both ship flows set it to the open balance.
        /// </summary>
        public long? PaymentId { get; set; }

        public bool CanWriteOffPayment { get; set; }

        public bool ShowPaymentsPanel { get; set; }

        public IPaymentPanelViewModel PaymentPanel { get; set; }

        public decimal SubTotal { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal Total { get; set; }

        public bool SimulatePaymentEdit { get; set; }

        public bool SkipCreditCardOverpaymentValidation => false;

        public void RecalculateWriteOffForItems()
        {
        }

        public void WriteOffPaymentChanged()
        {
        }

        /// <summary>
        /// Fills the merchant payment model from the focused row, so it expects SelectedModel to be
        /// set.
        /// </summary>
        public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            model.BusinessObjectType = BusinessObjectType.SaleOrder;
            model.OrderId = SelectedModel.Model.Id;
            model.OrderNumber = SelectedModel.Model.OrderNumber;
            model.CustomerId = SelectedModel.CustomerId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The chosen warehouse first, then the current user's warehouse, and otherwise null.
        /// </summary>
        public long? GetWarehouseId()
        {
            return SelectedWarehouse?.Id ?? _securityManager.CurrentUser?.WarehouseId;
        }

        /// <summary>
        /// Recomputes SelectAll across all rows and re-evaluates the command gates that depend on
        /// checks, such as BulkSend, ConnectRoute, ShipOrder and MoveTo.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        public Task ItemChanged()
        {
            return Task.CompletedTask;
        }
    }
}
