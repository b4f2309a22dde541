/*
 * Lists purchase orders on top of the generic ListViewModel, which is typed with the list row
 * model, the PurchaseOrderFilter and a row view model. The class also implements
 * IListViewModelWithStatuses. The constructor receives every service and helper it needs and
 * stores them in read-only fields; the navigation manager and messenger go only to the base class.
 * The many private fields are backing state for filter choices, lookup lists and selections.
 * Toolbar, context-menu and search actions are exposed as command properties, each built through
 * the base GetCommand or GetAsyncCommand helpers from a handler and, for some, a can-execute
 * predicate.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Controls;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.UserTask;
using OMS.Core.Settings;
using OMS.Domain;
using OMS.Domain.Models;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Quoting.Helpers;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.List;
using OMS.ViewModels.Orders;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.PurchaseOrder.List;
using OMS.ViewModels.PurchaseOrder.QuickView;

namespace OMS.ViewModels.PurchaseOrder.List
{
    using Models = global::OMS.Models;
    public partial class PurchaseOrderListViewModel :
        ListViewModel<
            PurchaseOrderListItemModel,
            PurchaseOrderFilter,
            PurchaseOrderListItemViewModel
        >, IListViewModelWithStatuses
    {
        /// <summary>
        /// Injected collaborators. Every one of these read-only fields is assigned exactly once in
        /// the constructor, and nothing else in this class writes to them.
        /// </summary>
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// The same instance is also passed to the base constructor as its list service, so the
        /// base list loading and this field talk to one service object.
        /// </summary>
        private readonly PurchaseOrderService _purchaseOrderService;
        private readonly PurchaseOrderReportService _purchaseOrderReportService;
        private readonly MessageDialog _messageDialog;
        private readonly VendorService _vendorService;
        private readonly CustomerService _customerService;
        private readonly UserTaskProvider _userTaskProvider;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly DialogHelper _dialogHelper;
        private readonly WarehouseService _warehouseService;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;
        /// <summary>
        /// Uses the namespace-qualified Utils.Helpers.Excel.IExcelHelper name so that it matches
        /// the constructor parameter's type.
        /// </summary>
        private readonly Utils.Helpers.Excel.IExcelHelper _excelHelper;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly PurchaseOrderMapper _purchaseOrderMapper;
        private readonly HotKeysService _hotKeysService;
        private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly PurchaseOrderPrintService _purchaseOrderPrintService;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagWorkflowService _documentTagWorkflowService;
        private readonly ItemArrivalService _itemArrivalService;
            
        /// <summary>
        /// Links back to the owning list views are kept through WeakReferenceEx wrappers rather
        /// than as plain references.
        /// </summary>
        private WeakReferenceEx<PurchaseOrdersAndRequestsListViewModel> _parentViewModel;
        private WeakReferenceEx<OrderLinkedDocumentsViewModel> _parentOrderLinkedDocumentsModel;
        
        /// <summary>
        /// Lookup sources and selected values for the vendor and PO-number search boxes. The two
        /// search-by-name commands further down take a SearchFilterModel for these boxes.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<NameDto> _poNumbers;
        private string _soNumber;
        private string _vendorPoNumber;

        private NameDto _selectedPoNumber;
        private VendorListDto _selectedVendor;
        /// <summary>
        /// Separate date ranges back separate filter fields: other-PO dates, closed-PO dates,
        /// expected dates, and, further down, cancel and discount dates.
        /// </summary>
        private DateRange _otherPoDateRange;
        private DateRange _closedPoDateRange;
        private DateRange _expectedDateRange;
        /// <summary>
        /// Nullable, so the state with no bucket selected is distinct from every
        /// PurchaseOrderBucket value.
        /// </summary>
        private PurchaseOrderBucket? _selectedBucket;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        /// <summary>
        /// Starts as PurchaseOrderStatus.All because the constructor writes it directly.
        /// </summary>
        private PurchaseOrderStatus _selectedStatus;
        private ObservableCollection<BrandDto> _brands;
        /// <summary>
        /// Brand and category filters each pair a full list with a separate list of selected
        /// entries. Item classes, departments, colors and sizes follow the same pattern further
        /// down.
        /// </summary>
        private ObservableCollection<BrandDto> _selectedBrands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _selectedCategories;
        private ObservableRangeCollection<WarehouseShortDto> _warehouses;
        private WarehouseShortDto _selectedWarehouse;
        /// <summary>
        /// Boolean filter flags. Some of them come in opposing pairs, such as emailed and not
        /// emailed, paid, unpaid and partially paid, or attention-needed only and
        /// no-attention-needed only. They are stored independently, so more than one flag in a
        /// group can be true at the same time.
        /// </summary>
        private bool _excludeVoid;
        private bool _showEmailed;
        private bool _showNotEmailed;
        private bool _showWithClt;
        private bool _paid;
        private bool _unpaid;
        private bool _partiallyPaid;
        private bool _onlySuggestedDeposit;
        private DateRange _cancelDateRange;
        private DateRange _discountDateRange;
        private bool _viewWithDiscount;
        private bool _showOnlyOrdersWithNotChangedPrice;
        private PurchaseOrderCounters _counters;
        
        /// <summary>
        /// Notes gathered in this list view before they are saved, kept as OrderNoteModel entries.
        /// </summary>
        private ObservableCollection<OrderNoteModel> _notesToSave;
        private ObservableRangeCollection<UserModel> _users;
        private UserModel _selectedUser;
        private bool _dropShip;
        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;
        private ObservableCollection<NameDescriptionDto> _colors;
        private ObservableCollection<NameDescriptionDto> _sizes;
        /// <summary>
        /// Tags and attention-needed reasons are wrapped in SelectableViewModel so each entry
        /// carries its own selection state. This is unlike the brand and category filters, which
        /// keep selected items in a second collection.
        /// </summary>
        private ObservableCollection<SelectableViewModel<DocumentTagDto>> _tags;
        /// <summary>
        /// The full namespace is written here through the Models alias declared at the top of the
        /// namespace, so the name resolves to global OMS.Models rather than to a nearer Models
        /// namespace.
        /// </summary>
        private ObservableCollection<SelectableViewModel<Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonListItemDto>> _attentionNeededReasons;
        private bool _attentionNeededOnly;
        private bool _noAttentionNeededOnly;
        private ObservableRangeCollection<NameDescriptionDto> _selectedColors;
        private ObservableRangeCollection<NameDescriptionDto> _selectedSizes;

        private int _relatedOrderLoadGeneration;
        private bool _allStatusesSelected;
        private PurchaseOrderListTab _selectedTab;

        /// <summary>
        /// Status state: a full list in a plain List, an object recording what the statuses were
        /// built for, and an observable collection of the statuses currently offered for binding.
        /// </summary>
        private List<StatusViewModel> _allStatuses;
        private object _statusesBuiltFor;
        private ObservableRangeCollection<StatusViewModel> _availableStatuses;
        

        /// <summary>
        /// Every dependency arrives through this parameter list, in an order that differs from the
        /// field assignments below. When adding a dependency, add both a parameter and an
        /// assignment, because readonly fields can only be set here.
        /// </summary>
        public PurchaseOrderListViewModel(
            ViewParams viewParams,
            PurchaseOrderService service,
            PurchaseOrderReportService purchaseOrderReportService,
            NavigationExplorer navigationExplorer,
            NavigationManager navigationManager,
            Messenger messenger,
            MessageDialog messageDialog,
            VendorService vendorService,
            SearchItemViewModel searchItemViewModel,
            CustomerService customerService,
            UserTaskProvider userTaskProvider,
            WebPortalNavigationHelper webPortalNavigationHelper,
            ITransactionNavigationHelper transactionNavigationHelper,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            BrandService brandService,
            CategoryService categoryService,
            CompanySettingsProvider companySettingsProvider,
            ItemReceiptService itemReceiptService,
            BulkSendEmailViewModel bulkSendEmailDialog,
            ColumnSelectorViewModel columnSelector,
            DialogHelper dialogHelper,
            WarehouseService warehouseService,
            SyncEntityManager syncEntityManager,
            SecurityManager securityManager,
            ISendNotificationManager sendNotificationManager,
            UserService userService,
            CommandExecutionManager commandExecutionManager,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            ProductionDoorStickerLabelService productionDoorStickerLabelService,
            ModulesSettingsStorage modulesSettingsStorage,
            OMS.Utils.Helpers.Excel.IExcelHelper excelHelper,
            OrderBulkActionStatusService orderBulkActionStatusService,
            HotKeysService hotKeysService,
            PurchaseOrderMapper purchaseOrderMapper,
            FormBuilderSettingsProvider formBuilderSettingsProvider,
            ItemClassService itemClassService,
            DepartmentService departmentService,
            DynamicDictionaryService dynamicDictionaryService,
            PurchaseOrderPrintService purchaseOrderPrintService,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagWorkflowService documentTagWorkflowService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ItemArrivalService itemArrivalService)
            : base(viewParams, service, navigationManager, messenger)
        {
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _itemArrivalService = itemArrivalService;
            _purchaseOrderService = service;
            _purchaseOrderReportService = purchaseOrderReportService;
            _messageDialog = messageDialog;
            _vendorService = vendorService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            _userTaskProvider = userTaskProvider;
            _webPortalNavigationHelper = webPortalNavigationHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _brandService = brandService;
            _categoryService = categoryService;
            _companySettingsProvider = companySettingsProvider;
            _itemReceiptService = itemReceiptService;
            _securityManager = securityManager;
            _sendNotificationManager = sendNotificationManager;
            _userService = userService;
            _commandExecutionManager = commandExecutionManager;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _modulesSettingsStorage = modulesSettingsStorage;

            // The item search view model is given this list as its parent and told not to refresh,
            // so owning this list does not trigger a refresh of that view model.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            
            // Writes the backing field rather than the SelectedStatus property, so the property
            // setter's logic does not run during construction. The explicit RaisePropertyChanged
            // is then needed so bindings still read the initial All value.
            _selectedStatus = PurchaseOrderStatus.All;
            RaisePropertyChanged(() => SelectedStatus);
            // The bulk email dialog and column selector are exposed as properties for the view,
            // while the remaining collaborators go into private fields.
            BulkSendEmailDialog = bulkSendEmailDialog;
            ColumnSelector = columnSelector;
            _dialogHelper = dialogHelper;
            _warehouseService = warehouseService;
            _syncEntityManager = syncEntityManager;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _excelHelper = excelHelper;
            _orderBulkActionStatusService = orderBulkActionStatusService;

            _purchaseOrderMapper = purchaseOrderMapper;
            _hotKeysService = hotKeysService;
            _formBuilderSettingsProvider = formBuilderSettingsProvider;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _purchaseOrderPrintService = purchaseOrderPrintService;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _documentTagWorkflowService = documentTagWorkflowService;
        }

        /// <summary>
        /// Both receipt commands share the CanCreateReceipt predicate, so changing that predicate
        /// enables or disables regular and direct receipts together.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateReceiptCommand => GetAsyncCommand(() => CreateReceiptCommand, CreateReceipt, CanCreateReceipt);

        public SimpleAsyncDelegateCommand CreateDirectReceiptCommand => GetAsyncCommand(() => CreateDirectReceiptCommand, CreateDirectReceipt, CanCreateReceipt);

        /// <summary>
        /// Passes no can-execute predicate, so this command is not gated by a predicate at the
        /// command level.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateCltOrderCommand => GetAsyncCommand(() => CreateCltOrderCommand, CreateCltOrder);

        /// <summary>
        /// Synchronous DelegateCommand, unlike the neighbouring SimpleAsyncDelegateCommand
        /// properties that wrap async handlers.
        /// </summary>
        public DelegateCommand PayBillsCommand => GetCommand(() => PayBillsCommand, PayBills, CanPayBills);

        public SimpleAsyncDelegateCommand ReturnItemsCommand => GetAsyncCommand(() => ReturnItemsCommand, ReturnItems, CanReturnItems);

        /// <summary>
        /// ShipCommand is async while PartialShipCommand is synchronous, yet both use CanShip, so
        /// full and partial shipping become available under the same condition.
        /// </summary>
        public SimpleAsyncDelegateCommand ShipCommand => GetAsyncCommand(() => ShipCommand, Ship, CanShip);

        public SimpleAsyncDelegateCommand OverrideCommand => GetAsyncCommand(() => OverrideCommand, Override, CanOverride);

        public DelegateCommand PartialShipCommand => GetCommand(() => PartialShipCommand, PartialShip, CanShip);

        public DelegateCommand MergePOCommand => GetCommand(() => MergePOCommand, MergePO, CanMergePO);

        /// <summary>
        /// The print, send-email and apply-tags commands pass no predicate. Bulk printing, by
        /// contrast, is gated by CanBulkPrint.
        /// </summary>
        public DelegateCommand PrintPOCommand => GetCommand(() => PrintPOCommand, PrintPO);

        public DelegateCommand SendEmailsCommand => GetCommand(() => SendEmailsCommand, ShowSendEmailsDialog);

        public SimpleAsyncDelegateCommand BulkPrintCommand => GetAsyncCommand(() => BulkPrintCommand, BulkPrint, CanBulkPrint);

        public DelegateCommand ApplyTagsCommand => GetCommand(() => ApplyTagsCommand, ApplyTags);

        /// <summary>
        /// Typed async commands: the second generic argument, SearchFilterModel, is the parameter
        /// the view passes to the search handler for each lookup box.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchPONumberByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPONumberByNameCommand, SearchPONumberByName);

        /// <summary>
        /// Takes the row view model as its command parameter, so the verification acts on the row
        /// that supplied it rather than on SelectedModel.
        /// </summary>
        public DelegateCommand CustomerAccountVerificationCommand =>
            GetCommand<DelegateCommand, PurchaseOrderListItemViewModel>(() => CustomerAccountVerificationCommand,
                CustomerAccountVerification);

        public DelegateCommand ShowQuickViewCommand =>
            GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// Customer quick view and opening a linked document both take an INameModel parameter
        /// instead of using the current selection.
        /// </summary>
        public DelegateCommand ShowCustomerQuickViewCommand =>
            GetCommand<DelegateCommand, INameModel>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public DelegateCommand OpenLinkedDocumentCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        /// <summary>
        /// Receives a bool parameter from the view when the context menu opens and handles it
        /// asynchronously.
        /// </summary>
        public AsyncDelegateCommand<bool> ContextMenuOpeningCommand =>
            GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ContextMenuOpeningCommand, ContextMenuOpening);

        /// <summary>
        /// Opens the task list for the currently selected order, identified by its Id, PONumber and
        /// the PurchaseOrders entity type. There is no can-execute predicate, and Id.Value is read
        /// directly, so this assumes SelectedModel is set and has a non-null Id when the command
        /// runs.
        /// </summary>
        public ICommand OpenUserTasksCommand =>
            GetCommand(() => OpenUserTasksCommand, () =>
            {
                _userTaskProvider.OpenUserTasks(
                    SelectedModel.Id.Value,
                    SelectedModel.PONumber,
                    UserTaskEntityType.PurchaseOrders
                );
            });

        public DelegateCommand OpenTaskInWebCommand =>
            GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

        /// <summary>
        /// Returns without doing anything when the task or its Id is null; otherwise the web portal
        /// helper opens that task id.
        /// </summary>
        private void OpenTaskInWeb(INameModel task)
        {
            if (task?.Id is null) { return; }
            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }


        public DelegateCommand OpenRouteCommand =>
            GetCommand<DelegateCommand, long?>(() => OpenRouteCommand, OpenRoute);
        
        /// <summary>
        /// A null route id makes this a no-op, so rows without a route can bind the command without
        /// a separate check.
        /// </summary>
        private void OpenRoute(long? routeId)
        {
            if (!routeId.HasValue) { return; }
            _webPortalNavigationHelper.OpenRoute(routeId.Value);
        }

        /// <summary>
        /// Two Excel report commands, one for orders and one for orders with items, plus barcode
        /// export and import. None of them has a can-execute predicate.
        /// </summary>
        public SimpleAsyncDelegateCommand SavePurchaseOrdersExcelReportCommand =>
            GetAsyncCommand(() => SavePurchaseOrdersExcelReportCommand, SavePurchaseOrdersExcelReport);

        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand =>
            GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);

        public SimpleAsyncDelegateCommand SavePurchaseOrdersExcelReportWithItemsCommand =>
            GetAsyncCommand(() => SavePurchaseOrdersExcelReportWithItemsCommand, SavePurchaseOrdersExcelReportWithItems);

        public SimpleAsyncDelegateCommand ImportPurchaseOrdersCommand =>
            GetAsyncCommand(() => ImportPurchaseOrdersCommand, ImportPurchaseOrders);

        /// <summary>
        /// Warehouse lookup search, following the same SearchFilterModel pattern as the vendor,
        /// PO-number and customer searches.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesByNameCommand, SearchWarehousesByName);

        /// <summary>
        /// Opens the notes dialog asynchronously and is not gated by a predicate.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenNotesDialogCommand =>
            GetAsyncCommand(() => OpenNotesDialogCommand, OpenNotesDialog);
    }
}
