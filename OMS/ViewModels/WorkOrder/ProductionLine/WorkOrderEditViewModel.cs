/*
 * Drives the edit screen for a production-line work order, which may also be a template or a
 * production-queue order, on top of EditViewModel. InitViewParamsInternal reads the order id and
 * seeds from ViewParams. InitializeInternal then fetches a WorkOrderModel and hands it to
 * RefreshByModel, the one place that rebuilds the production flow, bill-of-materials and category
 * rows, the filtered bill-of-materials view, the lookups and the per-piece costs. Edits go the
 * other way through PickupModel, which copies the non-empty rows back into Model before
 * SaveInternal or QuickSave sends a clone to WorkOrderService. Each grid keeps a trailing empty
 * row (IsEmptyItem) for typing a new entry, and the Check... methods add one back whenever none is
 * left. Reserve, consumption, quick assembly, reopen and cost recording call the service and then
 * reload the whole order through RefreshDataInternal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Attributes;
using OMS.Resources;
using OMS.Controls.Helpers.HotKeys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using OMS.Controls.NoteOrder;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared.Settings;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.WorkOrder.Save;
using OMS.Locators;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.WorkOrder;
using OMS.UserControls.Workorder.ProductionLine.Dialogs;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.LandedCost.LandedCostItemInfo;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement;
using OMS.ViewModels.WorkOrder.ProductionLine.Dialogs;
using OMS.ViewModels.WorkOrder.ProductionLine.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using UomWorkOrder = OMS.UnitOfMeasure.Models.WorkOrder.UomWorkOrder;
using UomWorkOrderBillOfMaterialPart = OMS.UnitOfMeasure.Models.WorkOrder.UomWorkOrderBillOfMaterialPart;

namespace OMS.ViewModels.WorkOrder.ProductionLine;
using Dictionary = OMS.Resources.Dictionary;

public partial class WorkOrderEditViewModel : EditViewModel<WorkOrderModel>, ISyncEntityViewModel, IIdModel
{
    /// <summary>
    /// Records, clears and loads which users have this order open; used only by the viewing-users
    /// commands near the end.
    /// </summary>
    private readonly UserOrderActivityService _userOrderActivityService;
    private readonly ItemService _itemService;
    private readonly WorkOrderService _workOrderService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly WorkOrderLabelPrintProvider _workOrderLabelPrintProvider;
    private readonly SecurityManager _securityManager;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly SettingsService _settingsService;
    private readonly WarehouseService _warehouseService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly IAppConfig _appConfig;
    private readonly HotKeysService _hotKeysService;
    private readonly Action<string> _errorAction;

    /// <summary>
    /// Id of the order to open, read from ViewParams; null means a new order is being created.
    /// </summary>
    private long? _id;
    /// <summary>
    /// Production line request the order is created from ("LinkedOrderId"). It is passed to
    /// GetForAdd as the copy source and sent again with every full save in SaveInternal.
    /// </summary>
    private long? _productionLineRequestId;
    /// <summary>
    /// Type of a new order ("InputParameter"). It must be present when a new order is created
    /// without a sale order seed, because InitializeInternal reads it with the null-forgiving
    /// Value.
    /// </summary>
    private WorkOrderType? _workOrderType;
    /// <summary>
    /// Seed for creating the order from a sale order; when present, it takes precedence over the
    /// blank GetForAdd path.
    /// </summary>
    private WorkOrderFromSaleOrderSeedModel _saleOrderSeed;

    private ObservableRangeCollection<SellingItemModel> _items;
    /// <summary>
    /// The row collections are created once and afterwards only cleared, refilled or trimmed, never
    /// replaced, so grids bound to them stay attached across reloads.
    /// </summary>
    private ObservableRangeCollection<WorkOrderProductionFlowItemViewModel> _productionFlowItems = new();
    private ObservableRangeCollection<WorkOrderBillOfMaterialViewModel> _billOfMaterials = new();
    /// <summary>
    /// Default collection view over BillOfMaterials with FilterBillOfMaterials attached; set in
    /// RefreshByModel and refreshed when the bill-of-materials tab changes.
    /// </summary>
    private ICollectionView _billOfMaterialsView;
    private ObservableRangeCollection<WorkOrderTemplateListItemDto> _templates;
    private WorkOrderProductionFlowItemViewModel _selectedProductionFlow;
    private WorkOrderBillOfMaterialViewModel _selectedBillOfMaterial;
    private WorkOrderEditTabs _selectedTab;
    /// <summary>
    /// Models of the production flow rows that are non-empty and error-free, as rebuilt by
    /// RefreshProductionFlowReferences.
    /// </summary>
    private IList<WorkOrderProductionFlowModel> _productionFlowModels;
    private bool _showMachineTypeColumn;
    private string _machineTypeColumnName;
    private bool _showMachineSubTypeColumn;
    private string _machineSubTypeColumnName;
    private decimal? _costPerPiece;
    private decimal? _landedCostPerPiece;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _machineTypes;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _machineSubTypes;
    /// <summary>
    /// Last non-null display unit replaced by another. UpdateByUnitOfMeasure falls back to it when
    /// a conversion starts from no unit, so quantities still convert from the unit that was shown
    /// last.
    /// </summary>
    private UnitOfMeasureDto _lastSelectedDisplayUnitOfMeasure;
    private ObservableRangeCollection<UnitOfMeasureDto> _displayUnitOfMeasures;
    /// <summary>
    /// Ids of already saved tickets removed on screen. They are sent as DeletedTickets with the
    /// next full save, and the list is emptied after every save call.
    /// </summary>
    private IList<long> _ticketIdsForRemove;
    private ObservableRangeCollection<WorkOrderCategoryViewModel> _categories = new();
    /// <summary>
    /// Cached result of CheckSelectedCategories; only that method updates it.
    /// </summary>
    private bool _selectedAllCategories;
    private WorkOrderBillOfMaterialsTabs _selectedBomTab;
    private WorkOrderCategoryViewModel _selectedCategory;
    private bool _addItemsNotLinkedToCategory;
    private bool _selectedAll;
    private DateTime? _lastSyncDate;
    private decimal? _displayQty;
    private bool _showLandedCostPanel;
    private EntitySyncStatus _syncStatus;
    private string _itemImageUrl;
    private ObservableRangeCollection<NameDto> _warehouses;
    private ObservableRangeCollection<NameDto> _allocationWarehouses;
    /// <summary>
    /// Visibility of the separate bill-of-materials tab; flipped by ShowBomInSeparateTab.
    /// </summary>
    private bool _isBillOfMaterialsTabVisible;
    private IList<string> _viewingUserNames;
    
    public WorkOrderEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        UserOrderActivityService userOrderActivityService,
        TransactionPanelViewModel transactionPanelViewModel,
        LandedCostItemInfoPanelViewModel landedCostItemInfoPanel,
        ItemService itemService,
        WorkOrderService workOrderService,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        DynamicDictionaryService dynamicDictionaryService,
        WorkOrderLabelPrintProvider workOrderLabelPrintProvider,
        ITransactionNavigationHelper transactionNavigationHelper,
        WorkOrderScanLogsDetailedPanelViewModel scanLogsPanel,
        WorkOrderUnreserveDetailedPanelViewModel workOrderUnreserveDetailedPanelViewModel,
        SecurityManager securityManager,
        AttachFilesListViewModel attachFilesListViewModel,
        ISendNotificationManager sendNotificationManager,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        SettingsService settingsService,
        WarehouseService warehouseService,
        SyncEntityManager syncEntityManager,
        UnitOfMeasureManager unitOfMeasureManager,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        IAppConfig appConfig,
        LandedCostInfoDetailedPanelViewModel landedCostInfoDetailedPanelViewModel,
        HotKeysService hotKeysService
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _userOrderActivityService = userOrderActivityService;
        _itemService = itemService;
        _workOrderService = workOrderService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _workOrderLabelPrintProvider = workOrderLabelPrintProvider;
        _transactionNavigationHelper = transactionNavigationHelper;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _appConfig = appConfig;
        _hotKeysService = hotKeysService;

        // Child panels get this view model as their parent or a Saved handler. ScanLogsPanel and
        // LandedCostInfoDetailedPanelViewModel have their handlers removed again in
        // DestroyInternal.
        TransactionPanelViewModel = transactionPanelViewModel;
        TransactionPanelViewModel.ParentViewModel = this;
        LandedCostItemInfoPanel = landedCostItemInfoPanel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        _dynamicDictionaryService = dynamicDictionaryService;
        ScanLogsPanel = scanLogsPanel;
        ScanLogsPanel.Saved.Add(ScanLogsPanel_Saved);
        WorkOrderUnreserveDetailedPanelViewModel = workOrderUnreserveDetailedPanelViewModel;
        WorkOrderUnreserveDetailedPanelViewModel.Saved.Add(WorkOrderUnreserveDetailedPanelViewModel_Saved);
        _securityManager = securityManager;
        _sendNotificationManager = sendNotificationManager;
        _settingsService = settingsService;
        _warehouseService = warehouseService;
        AttachFilesList = attachFilesListViewModel;
        _syncEntityManager = syncEntityManager;
        _unitOfMeasureManager = unitOfMeasureManager;
        LandedCostInfoDetailedPanelViewModel = landedCostInfoDetailedPanelViewModel;
        LandedCostInfoDetailedPanelViewModel.Saved.Add(LandedCostInfoDetailedPanelViewModel_Saved);
    }
    
    /// <summary>
    /// The search commands below all page the same way: a filter with Skip 0 replaces the list, a
    /// later page is appended, and the result tells the caller whether that page brought any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchTemplatesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTemplatesByNameCommand, SearchTemplatesByNameAsync);

    public AsyncDelegateCommand<long?> PrintLabelCommand => GetAsyncCommand<AsyncDelegateCommand<long?>, long?>(() => PrintLabelCommand, PrintLabel);

    public AsyncDelegateCommand<WorkOrderTicketDto> PrintCompleteLabelCommand => GetAsyncCommand<AsyncDelegateCommand<WorkOrderTicketDto>, WorkOrderTicketDto>(() => PrintCompleteLabelCommand, PrintCompleteLabel);

    public AsyncDelegateCommand<WorkOrderEditTicketViewModel> PrintGeneralLabelCommand => GetAsyncCommand<AsyncDelegateCommand<WorkOrderEditTicketViewModel>, WorkOrderEditTicketViewModel>(() => PrintGeneralLabelCommand, PrintGeneralLabel);

    public AsyncDelegateCommand<long?> PrintBomLabelCommand => GetAsyncCommand<AsyncDelegateCommand<long?>, long?>(() => PrintBomLabelCommand, PrintBomLabel);

    /// <summary>
    /// The third argument is the can-execute check; here printing needs at least one ticket ticked
    /// in any production flow row.
    /// </summary>
    public SimpleAsyncDelegateCommand PrintTicketsCommand => GetAsyncCommand(() => PrintTicketsCommand, PrintTickets, HasSelectedTickets);

    /// <summary>
    /// AddProductionFlowItem(true) appends the new row; without true the row would only be created
    /// and returned.
    /// </summary>
    public DelegateCommand AddProductionFlowItemCommand => GetCommand(() => AddProductionFlowItemCommand, () => AddProductionFlowItem(true));

    public DelegateCommand DeleteProductionFlowItemCommand => GetCommand(() => DeleteProductionFlowItemCommand, DeleteProductionFlowItem, () => SelectedProductionFlow is not null);

    /// <summary>
    /// Delete is available when rows are ticked or when a non-empty row is focused; see
    /// GetSelectedBillOfMaterials.
    /// </summary>
    public DelegateCommand DeleteBillOfMaterialCommand => GetCommand(() => DeleteBillOfMaterialCommand, DeleteBillOfMaterial, CanDeleteBillOfMaterial);

    public DelegateCommand DeleteCategoryCommand => GetCommand(() => DeleteCategoryCommand, DeleteCategory, CanDeleteCategory);
    
    public DelegateCommand OpenTicketsCommand => GetCommand(() => OpenTicketsCommand, OpenTickets);
    
    public DelegateCommand DeleteTicketCommand => GetCommand(() => DeleteTicketCommand, DeleteTicket, HasSelectedTickets);

    public AsyncDelegateCommand<SearchFilterModel> SearchMachineTypeByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchMachineTypeByNameCommand, SearchMachineTypeByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchMachineSubTypeByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchMachineSubTypeByNameCommand, SearchMachineSubTypeByName);

    /// <summary>
    /// Deletes the saved order on the server and closes the window on success.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> DeleteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteCommand, Delete);

    public SimpleAsyncDelegateCommand ReOpenWorkOrderCommand => GetAsyncCommand(() => ReOpenWorkOrderCommand, ReOpenWorkOrder);

    /// <summary>
    /// The three quick-assembly commands share CanQuickAssembly; the deliver and transfer-request
    /// variants also require production and allocation warehouses to differ.
    /// </summary>
    public SimpleAsyncDelegateCommand QuickAssemblyCommand => GetAsyncCommand(() => QuickAssemblyCommand, QuickAssembly, CanQuickAssembly);

    public SimpleAsyncDelegateCommand QuickAssemblyAndDeliverCommand => GetAsyncCommand(() => QuickAssemblyAndDeliverCommand, QuickAssemblyAndDeliver, () => CanQuickAssembly() && IsCrossWarehouse);

    public SimpleAsyncDelegateCommand QuickAssemblyWithTransferRequestCommand => GetAsyncCommand(() => QuickAssemblyWithTransferRequestCommand, QuickAssemblyWithTransferRequest, () => CanQuickAssembly() && IsCrossWarehouse);

    /// <summary>
    /// True only when both warehouses are set and their ids differ. For example, Warehouse Id 3 and
    /// AllocationWarehouse Id 7 give true; if either is unset, the result is false.
    /// </summary>
    public bool IsCrossWarehouse
    {
        get
        {
            if (Warehouse is not null && AllocationWarehouse is not null)
            {
                return Warehouse.Id != AllocationWarehouse.Id;
            }
            return false;
        }
    }

    /// <summary>
    /// Needs a production warehouse and a valid ordered quantity (HasValidOrderedQty). The order
    /// must also be unsaved (no Id), or its status must be NotStarted or InProcess.
    /// </summary>
    private bool CanQuickAssembly()
    {
        if (Warehouse is not null && HasValidOrderedQty)
        {
            return Model.Id is null || Model.Status == WorkOrderStatus.NotStarted || Model.Status == WorkOrderStatus.InProcess;
        }
        return false;
    }

    /// <summary>
    /// Opens the document named by the clicked NameDto through the transaction navigation helper.
    /// </summary>
    public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);

    public DelegateCommand CreateItemReceiptCommand => GetCommand<DelegateCommand, WorkOrderTicketDto>(() => CreateItemReceiptCommand, CreateItemReceipt);

    /// <summary>
    /// Cost recording needs a saved order; see CanRecordWorkOrderInventoryCost.
    /// </summary>
    public SimpleAsyncDelegateCommand RecordWorkOrderInventoryCostCommand => GetAsyncCommand(() => RecordWorkOrderInventoryCostCommand, RecordWorkOrderInventoryCost, CanRecordWorkOrderInventoryCost);

    public AsyncDelegateCommand<WorkOrderBillOfMaterialViewModel> ShowLandedCostInfoCommand => GetAsyncCommand<AsyncDelegateCommand<WorkOrderBillOfMaterialViewModel>, WorkOrderBillOfMaterialViewModel>(() => ShowLandedCostInfoCommand, ShowLandedCostInfo);

    public TransactionPanelViewModel TransactionPanelViewModel { get; private set; }

    public LandedCostItemInfoPanelViewModel LandedCostItemInfoPanel { get; private set; }

    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// Reserve is offered while some ticked row is still short. For example, a row with Qty 10 and
    /// AllocatedQty 4 qualifies, but one with 10 and 10 does not.
    /// </summary>
    public SimpleAsyncDelegateCommand ReserveCommand => GetAsyncCommand(() => ReserveCommand, Reserve, () => BillOfMaterials?.Count(x => x.Selected && x.AllocatedQty < x.Qty) > 0);

    public SimpleAsyncDelegateCommand UnReserveCommand => GetAsyncCommand(() => UnReserveCommand, UnReserve, () => BillOfMaterials?.Count(x => x.Selected) > 0);

    /// <summary>
    /// Consumption is offered when at least one non-empty row passes its own validation;
    /// RecordBillOfMaterialConsummation then sends only those rows.
    /// </summary>
    public SimpleAsyncDelegateCommand RecordBillOfMaterialConsummationCommand => GetAsyncCommand(() => RecordBillOfMaterialConsummationCommand, RecordBillOfMaterialConsummation,
        () => BillOfMaterials?.Count(x => !x.IsEmptyItem && x.Validate() == ValidationResult.Successful) > 0);

    /// <summary>
    /// The scan log, Excel export, unreserve and scan-bill-of-materials actions all need an order
    /// that has been saved and so has an Id.
    /// </summary>
    public DelegateCommand ViewScanLogsCommand => GetCommand(() => ViewScanLogsCommand, ViewScanLogs, () => Model.Id is not null);

    public SimpleAsyncDelegateCommand ExportBomExcelCommand => GetAsyncCommand(() => ExportBomExcelCommand, ExportBomExcel, () => Model.Id is not null);

    public SimpleAsyncDelegateCommand OpenUnreservePanelCommand => GetAsyncCommand(() => OpenUnreservePanelCommand, OpenUnreservePanel, () => Model.Id is not null);

    public WorkOrderUnreserveDetailedPanelViewModel WorkOrderUnreserveDetailedPanelViewModel { get; private set; }

    public DelegateCommand ShowScanBomCommand => GetCommand(() => ShowScanBomCommand, ShowScanBom, () => Model.Id is not null);

    public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

    public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);

    public DelegateCommand ShowBomInSeparateTabCommand => GetCommand(() => ShowBomInSeparateTabCommand, ShowBomInSeparateTab);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAllocationWarehousesCommand, SearchAllocationWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchDisplayUnitOfMeasuresCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDisplayUnitOfMeasuresCommand, SearchDisplayUnitOfMeasures);

    public DelegateCommand ShowLandedCostInfoDetailedPanelCommand => GetCommand(() => ShowLandedCostInfoDetailedPanelCommand, ShowLandedCostInfoDetailedPanel);

    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

    /// <summary>
    /// Lets the view ask for the notes badge to be re-read after notes change elsewhere.
    /// </summary>
    public DelegateCommand UpdateNotesCountCommand => GetCommand(() => UpdateNotesCountCommand, () => RaisePropertyChanged(nameof(NotesCount)));

    public LandedCostInfoDetailedPanelViewModel LandedCostInfoDetailedPanelViewModel { get; private set; }

    public bool ShowLandedCostPanel
    {
        get => _showLandedCostPanel;
        set
        {
            _showLandedCostPanel = value;
            RaisePropertyChanged(() => ShowLandedCostPanel);
        }
    }

    /// <summary>
    /// Templates skip the item, warehouse and quantity rules and make Name required instead,
    /// through the IsTemplate switch on the validation attributes.
    /// </summary>
    public bool IsTemplate => WorkOrderType == WorkOrderType.Template;

    /// <summary>
    /// Templates need no quantity; other orders need a positive display quantity or a positive
    /// model quantity. For example, DisplayQty null and Model.Qty 5 give true, while DisplayQty 0
    /// and Model.Qty null give false.
    /// </summary>
    private bool HasValidOrderedQty => IsTemplate || DisplayQty is > 0 || Model.Qty is > 0;

    /// <summary>
    /// Drives the next toggle in SelectAll and reflects whether every non-empty bill-of-materials
    /// row is ticked.
    /// </summary>
    public bool SelectedAll
    {
        get => _selectedAll;
        set
        {
            _selectedAll = value;
            RaisePropertyChanged(() => SelectedAll);
        }
    }

    public WorkOrderType WorkOrderType => Model.WorkOrderType;

    public WorkOrderEditTabs SelectedTab
    {
        get => _selectedTab;
        set
        {
            _selectedTab = value;
            RaisePropertyChanged(() => SelectedTab);
        }
    }

    public bool AddItemsNotLinkedToCategory
    {
        get => _addItemsNotLinkedToCategory;
        set
        {
            _addItemsNotLinkedToCategory = value;
            RaisePropertyChanged(() => AddItemsNotLinkedToCategory);
        }
    }

    /// <summary>
    /// Changing the bill-of-materials tab re-filters the rows; the refresh runs after a short delay
    /// and the setter does not wait for it.
    /// </summary>
    public WorkOrderBillOfMaterialsTabs SelectedBomTab
    {
        get => _selectedBomTab;
        set
        {
            _selectedBomTab = value;
            RaisePropertyChanged(() => SelectedBomTab);
            RefreshView().Forget();
        }
    }

    public bool SelectedAllCategories => _selectedAllCategories;

    /// <summary>
    /// IsEnableValidationProperty ties this required rule to IsTemplate, the reverse of the item,
    /// warehouse and quantity rules, which use IsDisableValidationProperty.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsTemplate))]
    public string Name { get => Model.Name; set => SetProperty(() => Name, () => Model.Name, Model, value); }

    public string Number => Model.Number;

    public string Description => Model.Description;

    public string SecondaryDescription => Model.SecondaryDescription;

    public WorkOrderScanLogsDetailedPanelViewModel ScanLogsPanel { get; private set; }

    /// <summary>
    /// A picked template is applied onto the order (RefreshByTemplate), without being awaited.
    /// </summary>
    public WorkOrderTemplateListItemDto Template
    {
        get => Model.Template;
        set
        {
            // Only a value that SetProperty reports as a change triggers the template merge.
            if (SetProperty(() => Template, () => Model.Template, Model, value))
            {
                RefreshByTemplate().Forget();
            }
        }
    }

    public ObservableRangeCollection<WorkOrderTemplateListItemDto> Templates
    {
        get => _templates;
        set
        {
            _templates = value;
            RaisePropertyChanged(() => Templates);
        }
    }

    public WorkOrderProductionFlowItemViewModel SelectedProductionFlow
    {
        get => _selectedProductionFlow;
        set
        {
            _selectedProductionFlow = value;
            RaisePropertyChanged(() => SelectedProductionFlow);
        }
    }

    public ObservableRangeCollection<WorkOrderProductionFlowItemViewModel> ProductionFlowItems => _productionFlowItems;

    public WorkOrderBillOfMaterialViewModel SelectedBillOfMaterial
    {
        get => _selectedBillOfMaterial;
        set
        {
            _selectedBillOfMaterial = value;
            RaisePropertyChanged(() => SelectedBillOfMaterial);
        }
    }

    public ObservableRangeCollection<WorkOrderBillOfMaterialViewModel> BillOfMaterials => _billOfMaterials;

    public ICollectionView BillOfMaterialsView => _billOfMaterialsView;

    public ObservableRangeCollection<WorkOrderCategoryViewModel> Categories => _categories;

    public WorkOrderCategoryViewModel SelectedCategory
    {
        get => _selectedCategory;
        set
        {
            _selectedCategory = value;
            RaisePropertyChanged(() => SelectedCategory);
        }
    }

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    /// <summary>
    /// A picked item has its details and units loaded (LoadSelectedItemDetailsAsync), without being awaited.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsTemplate))]
    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set
        {
            // As with Template, the follow-up load is started only when SetProperty reports a
            // change.
            if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
            {
                LoadSelectedItemDetailsAsync(value).Forget();
            }
        }
    }

    public string ItemImageUrl => _itemImageUrl;

    /// <summary>
    /// Status is null on a new order; CheckAllocationInfo reads it with Value, so it expects an
    /// order whose status is set.
    /// </summary>
    public WorkOrderStatus? Status => Model.Status;

    [RequiredRule(IsDisableValidationProperty = nameof(IsTemplate))]
    public NameDto Warehouse { get => Model.Warehouse; set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value); }

    public ObservableRangeCollection<NameDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    /// <summary>
    /// Read-only here; it changes only through a new or merged model.
    /// </summary>
    public NameDto AllocationWarehouse => Model.AllocationWarehouse;

    /// <summary>
    /// Server-provided flag; AskCreationRequestForAvailableItems refuses to proceed when it is
    /// false.
    /// </summary>
    public bool CanChangeAllocationStore => Model.CanChangeAllocationStore;

    public bool HasReceivedQty => Model.HasReceivedQty;

    public ObservableRangeCollection<NameDto> AllocationWarehouses
    {
        get => _allocationWarehouses;
        set
        {
            _allocationWarehouses = value;
            RaisePropertyChanged(() => AllocationWarehouses);
        }
    }

    /// <summary>
    /// Quantity in the chosen display unit. It lives in _displayQty, is copied to Model.DisplayQty
    /// by PickupModel, is reloaded from the model in RefreshByModel, and is rewritten by
    /// UpdateByUnitOfMeasure after a unit change.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsTemplate))]
    [NotZeroQtyRule(IsDisableValidationProperty = nameof(IsTemplate))]
    [NotNegativeRule(IsDisableValidationProperty = nameof(IsTemplate))]
    public decimal? DisplayQty
    {
        get => _displayQty;
        set => SetProperty(() => DisplayQty, ref _displayQty, value);
    }

    public decimal? Qty => Model.Qty;

    /// <summary>
    /// ReceivedQty replaces the ordered quantity as the per-piece divisor once the order is Closed.
    /// </summary>
    public decimal? ReceivedQty => Model.ReceivedQty;

    public IList<WorkOrderProductionFlowModel> ProductionFlowModels
    {
        get => _productionFlowModels;
        set
        {
            _productionFlowModels = value;
            RaisePropertyChanged(() => ProductionFlowModels);
        }
    }

    public bool ShowMachineTypeColumn => _showMachineTypeColumn;

    public string MachineTypeColumnName => _machineTypeColumnName;

    public ObservableRangeCollection<DynamicDictionaryItemDto> MachineTypes
    {
        get => _machineTypes;
        set
        {
            _machineTypes = value;
            RaisePropertyChanged(() => MachineTypes);
        }
    }

    public bool ShowMachineSubTypeColumn => _showMachineSubTypeColumn;

    public string MachineSubTypeColumnName => _machineSubTypeColumnName;

    public ObservableRangeCollection<DynamicDictionaryItemDto> MachineSubTypes
    {
        get => _machineSubTypes;
        set
        {
            _machineSubTypes = value;
            RaisePropertyChanged(() => MachineSubTypes);
        }
    }

    /// <summary>
    /// Set by UpdateCostPerPiece and by unit conversions. TotalCost has no notification of its own;
    /// LandedCostInfoDetailedPanelViewModel_Saved raises it explicitly.
    /// </summary>
    public decimal? CostPerPiece
    {
        get => _costPerPiece;
        set
        {
            _costPerPiece = value;
            RaisePropertyChanged(() => CostPerPiece);
        }
    }

    public decimal? LandedCostPerPiece
    {
        get => _landedCostPerPiece;
        set
        {
            _landedCostPerPiece = value;
            RaisePropertyChanged(() => LandedCostPerPiece);
        }
    }

    /// <summary>
    /// A missing part counts as zero. For example, CostPerPiece 2.50 and LandedCostPerPiece null
    /// give 2.50, and with 0.30 landed cost the total is 2.80.
    /// </summary>
    public decimal TotalCost => CostPerPiece.GetValueOrDefault() + LandedCostPerPiece.GetValueOrDefault();
    
    public bool IsBillOfMaterialsTabVisible => _isBillOfMaterialsTabVisible;

    /// <summary>
    /// The display unit is required once the selected item has a unit of measure set to pick from.
    /// </summary>
    public bool NeedValidateDisplayUnitOfMeasure => SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId is not null;

    /// <summary>
    /// IsEnableValidationProperty makes the unit required only when the item has a unit of measure
    /// set to pick from.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(NeedValidateDisplayUnitOfMeasure))]
    public UnitOfMeasureDto DisplayUnitOfMeasure
    {
        get => Model.DisplayUnitOfMeasure;
        // SetUnitOfMeasure stores the value before its first await, so this getter shows the new
        // unit at once; the quantity conversion finishes later and is not awaited.
        set => SetUnitOfMeasure(value).Forget();
    }

    public bool PrintCaseLabelWithCompanyInfo => Model.PrintCaseLabelWithCompanyInfo;

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

    /// <summary>
    /// Zero when the model has no notes collection.
    /// </summary>
    public int NotesCount => Notes?.Count ?? 0;

    public ObservableRangeCollection<UnitOfMeasureDto> DisplayUnitOfMeasures
    {
        get => _displayUnitOfMeasures;
        set
        {
            _displayUnitOfMeasures = value;
            RaisePropertyChanged(() => DisplayUnitOfMeasures);
        }
    }

    public IList<WorkOrderJournalEntryItemDto> JournalEntryItems => Model.JournalEntryItems;

    /// <summary>
    /// RefreshByTemplate keeps this user choice across the model swap, because RefreshByModel
    /// replaces Model.
    /// </summary>
    public bool GroupJournalEntryItemsByChartOfAccount
    {
        get => Model.GroupJournalEntryItemsByChartOfAccount;
        set
        {
            Model.GroupJournalEntryItemsByChartOfAccount = value;
            RaisePropertyChanged(() => GroupJournalEntryItemsByChartOfAccount);
        }
    }

    /// <summary>
    /// The public sync properties are read-only; writes come only through the explicit
    /// ISyncEntityViewModel members, which raise the public property's change.
    /// </summary>
    public EntitySyncStatus SyncStatus => _syncStatus;
    EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

    public DateTime? LastSyncDate => _lastSyncDate;
    DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

    public bool CasePerPalletRequired { get; set; }

    /// <summary>
    /// Covers every row in Categories, the trailing empty row included. An empty collection counts
    /// as all selected, because All is true on no items.
    /// </summary>
    public void CheckSelectedCategories()
    {
        _selectedAllCategories = Categories.All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAllCategories);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Adds a fresh empty row only when no empty row is left. A null Categories makes the check
    /// false, so nothing is added.
    /// </summary>
    public void CheckAddCategory()
    {
        var all = Categories?.All(x => x.IsEmptyItem == false) == true;
        if (all)
        {
            AddCategory(true);
        }
    }

    /// <summary>
    /// Same rule as CheckAddCategory for the bill-of-materials grid; called after loads and deletes
    /// so the user always has a row to type into.
    /// </summary>
    public void CheckAddBillOfMaterial()
    {
        var all = BillOfMaterials?.All(x => x.IsEmptyItem == false) == true;
        if (all)
        {
            AddBillOfMaterial(true);
        }
    }

    /// <summary>
    /// CalculateCostPerPiece always yields a number. The landed cost part is null when the model
    /// has no landed cost amount, and in that case the previous LandedCostPerPiece is kept.
    /// </summary>
    public void UpdateCostPerPiece()
    {
        var costPerPiece = CalculateCostPerPiece();
        if (costPerPiece.HasValue)
        {
            CostPerPiece = costPerPiece.Value;
        }

        var landedCostPerPiece = CalculateLandedCostPerPiece();
        if (landedCostPerPiece.HasValue)
        {
            LandedCostPerPiece = landedCostPerPiece.Value;
        }
    }

    /// <summary>
    /// Sums the rows' TotalCost, with a missing value counting as 0, and rounds the sum with
    /// RoundHelper.RoundRate away from zero. It then divides by ReceivedQty for a Closed order, or
    /// by DisplayQty otherwise. A divisor of zero or below becomes 1, so the whole total is
    /// returned. For example, rows of 30 and 20 with DisplayQty 4 give 12.5; with DisplayQty 0 the
    /// result is 50.
    /// </summary>
    public decimal? CalculateCostPerPiece()
    {
        var totalCost = BillOfMaterials?.Sum(x => x.TotalCost.GetValueOrDefault()) ?? 0;
        totalCost = RoundHelper.RoundRate(totalCost, MidpointRounding.AwayFromZero);

        var order = Status == WorkOrderStatus.Closed 
            ? Model?.ReceivedQty ?? 0 
            : DisplayQty ?? 0;
        if (order <= 0)
        {
            order = 1;
        }

        return totalCost / order;
    }

    /// <summary>
    /// Uses the same divisor rule as CalculateCostPerPiece on Model.LandedCostAmount, without
    /// rounding. For example, a Closed order with landed cost 12 and ReceivedQty 6 gives 2. A null
    /// amount gives null.
    /// </summary>
    public decimal? CalculateLandedCostPerPiece()
    {
        var totalLandedCost = Model.LandedCostAmount;

        var order = Status == WorkOrderStatus.Closed
            ? Model?.ReceivedQty ?? 0
            : DisplayQty ?? 0;
        if (order <= 0)
        {
            order = 1;
        }

        return totalLandedCost / order;
    }

    /// <summary>
    /// When called for a specific row, this is skipped until ProductionFlowModels has been built
    /// once. A null argument, as passed after a deletion, always runs it.
    /// </summary>
    public void RefreshProductionFlowReferences(WorkOrderProductionFlowItemViewModel viewModel)
    {
        if (viewModel is not null && ProductionFlowModels is null)
        {
            return;
        }

        // Only non-empty rows without unhandled errors feed ProductionFlowModels; rows still being
        // edited with errors are left out.
        var models = ProductionFlowItems
            .Where(x => x is
            {
                IsEmptyItem: false,
                HasUnhandledErrors: false
            })
            .Select(x => x.Model)
            .ToList();

        ProductionFlowModels = models;

        // Packing values come from the first row that has them, or else from the model defaults,
        // and are then moved onto the last step. For example, with rows at Index 1, 2 and 3 where
        // row 1 holds UnitsPerCase 12, row 3 ends with 12 and rows 1 and 2 with null.
        decimal? rootUnitsPerCase = ProductionFlowItems.FirstOrDefault(x => x.UnitsPerCase is not null)?.UnitsPerCase ?? Model.DefaultUnitsPerCase;
        int? rootCasePerPallet = ProductionFlowItems.FirstOrDefault(x => x.CasePerPallet is not null)?.CasePerPallet ?? Model.DefaultCasePerPallet;

        // The step with the highest Index is treated as the final one, whatever its position in
        // the collection.
        var maxIndexItem = ProductionFlowItems.MaxBy(x => x.Index);

        foreach (var item in ProductionFlowItems)
        {
            item.LastProductionFlow = item.Equals(maxIndexItem);
            if (item.LastProductionFlow)
            {
                item.UnitsPerCase = rootUnitsPerCase;
                item.CasePerPallet = rootCasePerPallet;
            }
            else
            {
                item.UnitsPerCase = null;
                item.CasePerPallet = null;
            }
        }
    }

    /// <summary>
    /// Toggles from the current SelectedAll value, not from the rows' state, and touches only
    /// non-empty rows. Afterwards the flag is recomputed from those rows; with no rows it becomes
    /// true.
    /// </summary>
    public void SelectAll()
    {
        var items = BillOfMaterials.Where(x => x.IsEmptyItem == false).ToList();

        var selected = !SelectedAll;
        items.ForEach(x => x.Selected = selected);

        SelectedAll = items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll);
    }

    /// <summary>
    /// Works on either the one row passed in or, when saving, every non-empty row whose
    /// AllocationType is Inferred. With neither, there is nothing to decide and the method returns
    /// true.
    /// </summary>
    public bool CheckAllocationInfo(WorkOrderBillOfMaterialViewModel selectedItem, bool fromSave = false)
    {
        var items = new List<WorkOrderBillOfMaterialViewModel>();
        if (selectedItem is not null)
        {
            items.Add(selectedItem);
        }
        else if (fromSave)
        {
            items.AddRange(BillOfMaterials.Where(x => x.IsEmptyItem == false && x.AllocationType == AllocationType.Inferred));
        }

        if (items.Count == 0)
        {
            return true;
        }

        var inputModel = new WorkOrderAllocationManagerInputModel
        {
            WorkOrderStatus = Status!.Value,
            Items = items,
            SelectedItem = selectedItem,
            WarehouseId = Warehouse?.Id,
        };

        // The dialog reads its input from ViewParams under "InputModel", so the model must be
        // stored there before the dialog opens.
        ViewParams["InputModel"] = inputModel;

        var outputModel = _navigationExplorer.ShowWorkOrderAllocationManagementDialog().GetOutputResult<IList<WorkOrderBillOfMaterialViewModel>>();

        // A null result means the dialog was dismissed; the caller receives false.
        if (outputModel is not null)
        {
            // Results are copied back by position, so the dialog must return rows in the same
            // order and number as items.
            for (var i = 0; i < outputModel.Count; i++)
            {
                items[i].AllocationType = outputModel[i].AllocationType;
            }
        }
        else
        {
            return false;
        }

        // For a NotStarted order checked on save, the check passes only if the user resolved every
        // Inferred row. Other statuses pass once the dialog returns.
        if (Model.Status == WorkOrderStatus.NotStarted && selectedItem is null)
        {
            return items.All(x => x.AllocationType != AllocationType.Inferred);
        }

        return true;
    }

    /// <summary>
    /// Does nothing for an unsaved order (null id) or when the attachment list has already been
    /// destroyed.
    /// </summary>
    public async Task UploadAttachedQueue(long? id)
    {
        if (id is null) return;

        if(AttachFilesList is not null)
        {
            await AttachFilesList.UploadAttachedQueue(id.Value);
        }
    }

    
    /// <summary>
    /// LinkedOrderId and InputModel are removed after reading so that a later screen opened through
    /// the same ViewParams does not pick them up; Id and InputParameter are left in place.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<long?>("Id"))
        {
            _id = ViewParams.Get<long?>("Id");
        }

        if (ViewParams.HasValue<WorkOrderType>("InputParameter"))
        {
            _workOrderType = ViewParams.Get<WorkOrderType>("InputParameter");
        }

        if (ViewParams.HasValue<long?>("LinkedOrderId"))
        {
            _productionLineRequestId = ViewParams.Get<long?>("LinkedOrderId");
            ViewParams.RemoveParams("LinkedOrderId");
        }

        if (ViewParams.HasValue<WorkOrderFromSaleOrderSeedModel>("InputModel"))
        {
            _saleOrderSeed = ViewParams.Get<WorkOrderFromSaleOrderSeedModel>("InputModel");
            ViewParams.RemoveParams("InputModel");
        }
    }

    /// <summary>
    /// Picks the first tab the form-builder settings allow. The bill-of-materials tab is chosen
    /// only when its Locked flag is explicitly false; otherwise the order is inventory,
    /// non-inventory, service, then assembly items, whichever is displayed first, and finally
    /// Categories. Missing settings fall through to Categories.
    /// </summary>
    private void SetSelectedBomTab()
    {
        SelectedBomTab =
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.WorkOrder?.BillOfMaterials?.Locked == false ? WorkOrderBillOfMaterialsTabs.BillOfMaterials :
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.WorkOrder?.InventoryItems?.DisplayOnUi == true ? WorkOrderBillOfMaterialsTabs.InventoryItems :
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.WorkOrder?.NonInventoryItems?.DisplayOnUi == true ? WorkOrderBillOfMaterialsTabs.NonInventoryItems :
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.WorkOrder?.ServiceItems?.DisplayOnUi == true ? WorkOrderBillOfMaterialsTabs.ServiceItems :
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.WorkOrder?.AssemblyItems?.DisplayOnUi == true ? WorkOrderBillOfMaterialsTabs.AssemblyItems :
            WorkOrderBillOfMaterialsTabs.Categories;
    }

    /// <summary>
    /// Order matters: column settings and permissions come first, then the model is fetched, the
    /// placeholder selections are created, RefreshByModel builds the rows, and only then are the
    /// network hooks and attachments wired to the loaded order.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var companySetting = await _settingsService.Get();
        // The machine type and subtype columns appear only when the company has a work-order
        // dictionary of that type, and the column header takes that dictionary's name.
        if (companySetting.CompanyDictionaryForWorkOrder?.Any(x => x.DictionaryType == DynamicDictionaryType.MachineType) == true)
        {
            _showMachineTypeColumn = true;
            _machineTypeColumnName = companySetting.CompanyDictionaryForWorkOrder.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.MachineType)?.Name;
        }
        if (companySetting.CompanyDictionaryForWorkOrder?.Any(x => x.DictionaryType == DynamicDictionaryType.MachineSubType) == true)
        {
            _showMachineSubTypeColumn = true;
            _machineSubTypeColumnName = companySetting.CompanyDictionaryForWorkOrder.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.MachineSubType)?.Name;
        }

        RefreshPermissions(false);
        // Re-runs RefreshPermissions whenever the current user's permissions are updated.
        Messenger.Register<bool>(EventMessageTypes.CurrentUserPermissionsUpdated, RefreshPermissions, this);

        WorkOrderModel data;
        // Three load paths: an existing order by id, a new order built from a sale order seed, or
        // a blank order of the requested type. The default bill-of-materials tab is chosen only on
        // the blank path.
        if (_id is null)
        {
            if (_saleOrderSeed is not null)
            {
                data = await _workOrderService.GetForCreateFromSaleOrder(_saleOrderSeed);
            }
            else
            {
                data = await _workOrderService.GetForAdd(new WorkOrderGetForAddModel
                {
                    WorkOrderType = _workOrderType!.Value,
                    CopyFromProductionLineRequestId = _productionLineRequestId,
                });

                SetSelectedBomTab();
            }

            // After creation from a production line request, the remembered type is set to
            // Regular.
            if (_productionLineRequestId is not null)
            {
                _workOrderType = WorkOrderType.Regular;
            }

            // A new template gets a warehouse list holding only the not-applicable entry;
            // RefreshByModel replaces it if the template carries a warehouse.
            if (data.WorkOrderType == WorkOrderType.Template)
            {
                Warehouses = new ObservableRangeCollection<NameDto>
                {
                    TemplateHelper.NotApplicableEntity,
                };
            }
        }
        else
        {
            data = await _workOrderService.Get(_id!.Value);
        }

        // Templates and production-queue orders open on the production flow tab; other types open
        // on Info.
        SelectedTab = data.WorkOrderType is WorkOrderType.Template or WorkOrderType.ToProductionQueue ? WorkOrderEditTabs.ProductionFlow : WorkOrderEditTabs.Info;

        _lastSyncDate = await _syncEntityManager.GetLastSyncDate(this);
        _syncStatus = _syncEntityManager.IsEntityModified(this) ? EntitySyncStatus.Modified : EntitySyncStatus.Synced;

        // These rows are created but not added to any grid; they serve as initial selections until
        // RefreshByModel fills the collections.
        SelectedCategory = AddCategory();
        SelectedBillOfMaterial = AddBillOfMaterial();
        SelectedProductionFlow = AddProductionFlowItem();

        await RefreshByModel(data);

        // Assigned to the field, so no change notification is raised here.
        _displayUnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>();

        // Connectivity changes arrive as the offline mode's messages and are passed on as
        // network availability.
        Messenger.Register<bool>(EventMessageTypes.OfflineStatusChanged, isOffline => NetworkAvailabilityIsChanged?.Invoke(this, !isOffline), this);

        // When the network returns, a saved order announces that this user has it open again; when
        // the network drops, the close is sent. Both are sent only if viewing-user notifications
        // are enabled.
        if (_appConfig.UseOMSCloudServices)
        {
            NetworkAvailabilityIsChanged += (_, isNetworkAvailable) =>
            {
                if (_sendNotificationManager.Settings.EnableSendNotificationViewingUsers)
                {
                    if (isNetworkAvailable)
                    {
                        if (Id is not null)
                        {
                            SendOpenCommand.ExecuteAsync(Id.Value).Forget();
                        }
                    }
                    else
                    {
                        SendCloseCommand.ExecuteAsync(Id!.Value).Forget();
                    }
                }
            };
        }

        // Points the attachment list at this order; for a new order the id is null until
        // SaveInternal re-points it.
        await AttachFilesList.PointAt(Model?.Id, OMS.Shared.Common.Enums.Storage.StorageSourceType.Workorder);

        return true;
    }
    
    /// <summary>
    /// Tears down the child panels, removes the Saved handlers subscribed in the constructor where
    /// shown, and nulls each reference so later calls skip the destroyed panel.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (TransactionPanelViewModel is not null)
        {
            TransactionPanelViewModel.Destroy();
            TransactionPanelViewModel = null;
        }

        if (ScanLogsPanel is not null)
        {
            ScanLogsPanel.Saved.Remove(ScanLogsPanel_Saved);
            ScanLogsPanel.Destroy();
            ScanLogsPanel = null;
        }

        if (WorkOrderUnreserveDetailedPanelViewModel is not null)
        {
            WorkOrderUnreserveDetailedPanelViewModel.Destroy();
            WorkOrderUnreserveDetailedPanelViewModel = null;
        }

        if (ItemQuickViewDetailedPanel is not null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }

        if (LandedCostItemInfoPanel is not null)
        {
            LandedCostItemInfoPanel.Destroy();
            LandedCostItemInfoPanel = null;
        }

        if (AttachFilesList is not null)
        {
            AttachFilesList?.Destroy();
            AttachFilesList = null;
        }


        if (LandedCostInfoDetailedPanelViewModel is not null)
        {
            LandedCostInfoDetailedPanelViewModel.Saved.Remove(LandedCostInfoDetailedPanelViewModel_Saved);
            LandedCostInfoDetailedPanelViewModel.Destroy();
            LandedCostInfoDetailedPanelViewModel = null;
        }
    }

    /// <summary>
    /// A plain save keeps the window open; SaveAndClose passes true instead.
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        return await SaveInternal(window, false);
    }

    /// <summary>
    /// Besides the base check, every non-empty production flow and bill-of-materials row must
    /// validate and the quantity rule must hold. An empty grid passes, but a null one fails,
    /// because of the == true comparison.
    /// </summary>
    protected override bool CanSave(BaseChildControl window)
    {
        var validationResult = base.CanSave(window);
        var productionFlowItems = ProductionFlowItems?.Where(x => !x.IsEmptyItem).All(x => x.Validate() == ValidationResult.Successful) == true;
        var billOfMaterials = BillOfMaterials?.Where(x => !x.IsEmptyItem).All(x => x.Validate() == ValidationResult.Successful) == true;

        return validationResult && productionFlowItems && billOfMaterials && HasValidOrderedQty;
    }

    /// <summary>
    /// Reloads by Model.Id, so it may only be called for a saved order.
    /// </summary>
    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await base.RefreshDataInternal(externalRefresh);
        var data = await _workOrderService.Get(Model!.Id!.Value);
        await RefreshByModel(data);
    }
    
    /// <summary>
    /// The item picker also offers item groups and assembly items.
    /// </summary>
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeGroups = true,
            IncludeAssemblyItems = true,
        });

        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchTemplatesByNameAsync(SearchFilterModel filter)
    {
        var items = await _workOrderService.Search(filter);
        if (filter.Skip == 0)
        {
            Templates = new ObservableRangeCollection<WorkOrderTemplateListItemDto>(items);
        }
        else
        {
            Templates.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// Only ever switches AddItemsNotLinkedToCategory off, when the user lacks the role to assemble
    /// without a bill of materials. It never switches it back on, and the bool argument from the
    /// message is ignored.
    /// </summary>
    private void RefreshPermissions(bool obj)
    {

        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.Item_Groups_Assemble_Without_BOM))
        {
            AddItemsNotLinkedToCategory = false;
        }

    }

    /// <summary>
    /// Loads the full template, then overwrites its identity and header fields with the current
    /// order's values. As a result, the template contributes mainly its production flow, bill of
    /// materials, categories and other settings, and the order keeps its id, item, warehouses,
    /// quantity and links.
    /// </summary>
    private async Task RefreshByTemplate()
    {
        if (Template is null)
            return;

        var template = await _workOrderService.Get(Template.Id!.Value);
        template.PrintCaseLabelWithCompanyInfo = PrintCaseLabelWithCompanyInfo;
        template.Id = Model.Id;
        // The applied result is always treated as a regular order, even though it was loaded from
        // a template.
        template.WorkOrderType = WorkOrderType.Regular;
        template.Item = SelectedItem;
        template.SecondaryDescription = SelectedItem?.SecondaryDescription;
        template.Warehouse = Warehouse;
        template.Qty = Qty;
        template.Template = Template;
        template.ProductionLineRequestId = Model.ProductionLineRequestId;
        template.DefaultUnitsPerCase = Model.DefaultUnitsPerCase;
        template.DefaultCasePerPallet = Model.DefaultCasePerPallet;
        template.AllocationWarehouse = Model.AllocationWarehouse;
        template.DisplayUnitOfMeasure = Model.DisplayUnitOfMeasure;
        template.FromSaleOrder = Model.FromSaleOrder;
        template.RelatedSaleOrders = Model.RelatedSaleOrders;
        // If the template has no bill-of-materials rows or categories, the rows already on screen
        // are kept rather than cleared.
        if (template.BillOfMaterialItems == null || template.BillOfMaterialItems.Count == 0)
        {
            template.BillOfMaterialItems = BillOfMaterials?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        }

        if (template.Categories == null || template.Categories.Count == 0)
        {
            template.Categories = Categories?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        }

        var groupJournalEntryItemsByChartOfAccount = GroupJournalEntryItemsByChartOfAccount;
        await RefreshByModel(template);

        GroupJournalEntryItemsByChartOfAccount = groupJournalEntryItemsByChartOfAccount;
    }

    /// <summary>
    /// Resolves a new row view model, links it to this parent and starts its initialization without
    /// waiting. The row joins the grid only when needAdd is true; RefreshByModel passes false and
    /// adds rows in bulk.
    /// </summary>
    private WorkOrderBillOfMaterialViewModel AddBillOfMaterial(bool needAdd = false)
    {
        var item = DependencyLocatorBase.Resolve<WorkOrderBillOfMaterialViewModel>();
        item.ParentViewModel = this;
        item.Initialize().Forget();

        if (needAdd)
        {
            BillOfMaterials.Add(item);
        }

        return item;
    }

    private WorkOrderCategoryViewModel AddCategory(bool needAdd = false)
    {
        var item = DependencyLocatorBase.Resolve<WorkOrderCategoryViewModel>();
        item.ParentViewModel = this;
        item.Initialize().Forget();

        if (needAdd)
        {
            Categories.Add(item);
        }

        return item;
    }

    private WorkOrderProductionFlowItemViewModel AddProductionFlowItem(bool needAdd = false)
    {
        var item = DependencyLocatorBase.Resolve<WorkOrderProductionFlowItemViewModel>();
        item.ParentViewModel = this;
        item.Initialize().Forget();

        if (needAdd)
        {
            ProductionFlowItems.Add(item);
        }

        return item;
    }

    /// <summary>
    /// Re-runs the reference pass with null so the last-step packing values move to the new final
    /// step.
    /// </summary>
    private void DeleteProductionFlowItem()
    {
        _productionFlowItems.Remove(SelectedProductionFlow);
        RefreshProductionFlowReferences(null);
    }

    /// <summary>
    /// Ticked non-empty rows win. With none ticked, the focused category is used if it is a real
    /// row. Otherwise the list is empty, which disables the delete command.
    /// </summary>
    private IList<WorkOrderCategoryViewModel> GetSelectedCategories()
    {
        if (Categories is null)
        {
            return new List<WorkOrderCategoryViewModel>();
        }

        if (Categories.All(x => x.Selected == false) && SelectedCategory is { IsEmptyItem: false })
        {
            return new List<WorkOrderCategoryViewModel> { SelectedCategory };
        }

        return Categories.Where(x => x is { IsEmptyItem: false, Selected: true }).ToList();
    }

    /// <summary>
    /// After removal, an empty row is restored if needed and the select-all flag is recomputed.
    /// </summary>
    private void DeleteCategory()
    {
        foreach (var x in GetSelectedCategories())
        {
            Categories.Remove(x);
        }

        CheckAddCategory();
        CheckSelectedCategories();
    }

    private bool CanDeleteCategory()
    {
        return GetSelectedCategories().Any();
    }

    /// <summary>
    /// RemoveRange takes the rows chosen by GetSelectedBillOfMaterials; CheckAddBillOfMaterial then
    /// brings back a trailing empty row if the last one went too.
    /// </summary>
    private void DeleteBillOfMaterial()
    {
        var selected = GetSelectedBillOfMaterials();
        BillOfMaterials.RemoveRange(selected);
        CheckAddBillOfMaterial();
    }

    private bool CanDeleteBillOfMaterial()
    {
        return GetSelectedBillOfMaterials().Any();
    }

    /// <summary>
    /// Falls back to the focused row only when nothing is ticked and that row is a real entry.
    /// </summary>
    private List<WorkOrderBillOfMaterialViewModel> GetSelectedBillOfMaterials()
    {
        var result = BillOfMaterials?.Where(x => x.Selected).ToList() ?? new List<WorkOrderBillOfMaterialViewModel>();

        if (result.Count == 0 && SelectedBillOfMaterial is not null && !SelectedBillOfMaterial.IsEmptyItem)
        {
            result.Add(SelectedBillOfMaterial);
        }

        return result;
    }

    /// <summary>
    /// Refuses when the allocation store cannot change. It asks for a Yes/No confirmation when some
    /// quantity has already been received, and otherwise allows the change.
    /// </summary>
    private bool AskCreationRequestForAvailableItems()
    {
        if (CanChangeAllocationStore == false)
        {
            return false;
        }

        if (HasReceivedQty)
        {
            return _messageDialog.Show(Dictionary.m_WorkOrderAllocationWarehouseChange, MessageType.Warning, MessageBoxButton.YesNo)
                   == MessageBoxResult.Yes;
        }

        return true;
    }

    private async Task RefreshByModel(WorkOrderModel model)
    {
        // Errors are cleared first so fields do not show errors while the new model is swapped in
        // half-built.
        StopValidation();
        Model = model;
        // The external id is kept only if no other work order already uses it; otherwise it is
        // cleared.
        Model.ExternalId = !await CheckExistExternalId(Model.ExternalId) ? Model.ExternalId : null;

        // Seeds each lookup with just the current warehouse so the combo box can show the
        // selection before any search runs.
        if (Warehouse is not null)
        {
            Warehouses = new ObservableRangeCollection<NameDto>(new[] { Warehouse });
        }

        if (AllocationWarehouse is not null)
        {
            AllocationWarehouses = new ObservableRangeCollection<NameDto>(new[] { AllocationWarehouse });
        }

        // The template list is replaced only when none of the offered templates has the current
        // template's id; otherwise the existing list stays.
        if (Model.Templates is not null && Model.Templates.All(x => x.Id != model.Template?.Id))
        {
            Templates = new ObservableRangeCollection<WorkOrderTemplateListItemDto>(Model.Templates);
        }

        // Machine type and subtype choices are split out of the model's dictionary items by
        // dictionary type.
        if (Model.DynamicDictionaryItems is not null && Model.DynamicDictionaryItems.Count > 0)
        {
            MachineTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(Model.DynamicDictionaryItems.Where(x => x.DictionaryType == DynamicDictionaryType.MachineType).Select(x => x.Value!));
            MachineSubTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(Model.DynamicDictionaryItems.Where(x => x.DictionaryType == DynamicDictionaryType.MachineSubType).Select(x => x.Value!));
        }

        _itemImageUrl = Model.Item?.ImageUrl;

        _displayQty = Model.DisplayQty;

        // Rows are created unattached, marked non-empty and given their tickets. Each ticket keeps
        // its flow row as parent, which DeleteTicket relies on to remove it.
        var productionFlowItems = Model.ProductionFlowItems.Select(x =>
        {
            var vm = AddProductionFlowItem();
            vm.Model = x;
            vm.IsEmptyItem = false;
            if (x.Tickets is { Count: > 0 })
            {
                vm.Tickets = new(x.Tickets.Select(c => new WorkOrderEditTicketViewModel
                {
                    Model = c,
                    ParentViewModel = vm,
                }));
            }

            return vm;
        }).ToList();

        _productionFlowItems.Clear();
        _productionFlowItems.AddRange(productionFlowItems);

        var billOfMaterialItems = Model.BillOfMaterialItems.Select(x =>
        {
            var vm = AddBillOfMaterial();
            vm.Model = x;
            vm.IsEmptyItem = false;
            // The order's own allocation is added back to stock on hand. For example, InStockQty 8
            // and AllocatedQty 2 give RealAvailableQty 10; a null stock value counts as 0.
            vm.RealAvailableQty = x.InStockQty.GetValueOrDefault() + x.AllocatedQty;
            vm.UpdateCanUseUnitOfMeasure();
            // Initialization runs again now that the model is set; the call inside
            // AddBillOfMaterial started before the model was assigned.
            vm.Initialize().Forget();

            return vm;
        }).ToList();

        var categoryItems = Model.Categories.Select(x =>
        {
            var vm = AddCategory();
            vm.ParentViewModel = this;
            vm.Model = x;

            return vm;
        }).ToList();

        // Collections are emptied and refilled in place, then a trailing empty row is added back.
        _billOfMaterials.Clear();
        _billOfMaterials.AddRange(billOfMaterialItems);
        CheckAddBillOfMaterial();

        _categories.Clear();
        _categories.AddRange(categoryItems);
        CheckAddCategory();

        // Null when the order has no categories yet.
        SelectedCategory = Categories?.FirstOrDefault(x => !x.IsEmptyItem);

        // CollectionViewSource.GetDefaultView returns the shared default view of the collection,
        // so setting Filter here also filters any grid bound directly to BillOfMaterials.
        var c = CollectionViewSource.GetDefaultView(BillOfMaterials);
        _billOfMaterialsView = c;
        _billOfMaterialsView.Filter = FilterBillOfMaterials;

        // ShowBomInSeparateTab flips the flag rather than setting it, so the tab's visibility
        // after a refresh depends on its state before the refresh.
        if (BillOfMaterials.Any(x => x.IsEmptyItem == false))
        {
            ShowBomInSeparateTab();
        }

        UpdateCostPerPiece();
        
        RaiseCanExecuteChanged();
    }

    private void OpenTickets()
    {
        SelectedTab = WorkOrderEditTabs.Tickets;
    }

    /// <summary>
    /// Empty rows and rows without an item are always shown so new entries stay editable. The All
    /// and Categories tabs show every row; each other tab shows only rows whose item type matches
    /// it. For example, a Service row is hidden on the InventoryItems tab.
    /// </summary>
    private bool FilterBillOfMaterials(object obj)
    {
        if (obj is WorkOrderBillOfMaterialViewModel bom)
        {
            if (bom.IsEmptyItem)
                return true;

            if (bom.SelectedItem is null)
                return true;

            if (SelectedBomTab is WorkOrderBillOfMaterialsTabs.All or WorkOrderBillOfMaterialsTabs.Categories)
                return true;

            if (SelectedBomTab == WorkOrderBillOfMaterialsTabs.InventoryItems && bom.SelectedItem.Type == ItemType.InventoryItem)
                return true;

            if (SelectedBomTab == WorkOrderBillOfMaterialsTabs.NonInventoryItems && bom.SelectedItem.Type == ItemType.NonInventoryItem)
                return true;

            if (SelectedBomTab == WorkOrderBillOfMaterialsTabs.ServiceItems && bom.SelectedItem.Type == ItemType.Service)
                return true;

            if (SelectedBomTab == WorkOrderBillOfMaterialsTabs.AssemblyItems && bom.SelectedItem.Type == ItemType.AssemblyItem)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Waits 25 ms and then re-applies the filter; the null check covers calls made before
    /// RefreshByModel has created the view.
    /// </summary>
    private async Task RefreshView()
    {
        await Task.Delay(25);
        BillOfMaterialsView?.Refresh();
    }

    private async Task<bool> SaveAndClose(BaseChildControl window)
    {
        return await SaveInternal(window, true);
    }

    private async Task<bool> SaveInternal(BaseChildControl window, bool close)
    {
        // Rows are copied without validation here; full validation runs only if the save fails, so
        // errors are then shown.
        PickupModel(false);

        var model = new SaveWorkOrderModel
        {
            EntityType = WorkOrderType,
            WorkOrder = (WorkOrderModel)Model.BaseClone(),
            ProductionLineRequestId = _productionLineRequestId,
            DeletedTickets = _ticketIdsForRemove?.ToList(),
        };

        // Templates and production-queue orders are saved without company info on case labels and
        // without reservations.
        if (model.EntityType is WorkOrderType.Template or WorkOrderType.ToProductionQueue)
        {
            model.WorkOrder.PrintCaseLabelWithCompanyInfo = false;
            model.WorkOrder.Reservations = null;
        }
        else
        {
            model.WorkOrder.PrintCaseLabelWithCompanyInfo = PrintCaseLabelWithCompanyInfo;
        }

        var result = await _workOrderService.Save(model);
        // The deleted-ticket list is emptied after the call, whether the save succeeded or not.
        _ticketIdsForRemove ??= new List<long>();
        _ticketIdsForRemove.Clear();      

        // A non-null CheckResult means the save succeeded; on failure, the result is shown as a
        // dialog.
        var save = result.CheckResult(window, ShowMode.Dialog);
        if (save is not null)
        {
            if (result.Model is not null)
            {
                if (AttachFilesList is not null)
                {
                    // A new order gets its id only here, so queued attachments are uploaded
                    // against it and the list is re-pointed to it.
                    await AttachFilesList.UploadAttachedQueue(result.Model.Id ?? 0);
                    await AttachFilesList.PointAt(result.Model.Id, OMS.Shared.Common.Enums.Storage.StorageSourceType.Workorder);
                }
            }
            
            // The screen is rebuilt when either warehouse changed, or, with both unchanged, when
            // the save raised no document warnings. Otherwise only id, number and status are
            // merged so the rows stay as they are. For example, unchanged warehouses and
            // PurchaseOrderWarning 2 lead to MergeStatus.
            var changedAllocationWarehouse = result.Model.Warehouse?.Id != Warehouse?.Id || result.Model.AllocationWarehouse?.Id != AllocationWarehouse?.Id;
            if(changedAllocationWarehouse == false)
            {
                changedAllocationWarehouse = result.PurchaseOrderWarning == 0 && result.OrderToProduceWarning == 0 && result.PurchaseRequestWarning == 0;
            }

            if (changedAllocationWarehouse)
            {
                await RefreshByModel(result.Model!);
            }
            else
            {
                MergeStatus(result.Model!);
            }

            // Warnings are shown when the server flags them or when closing, after switching to
            // the Info tab.
            if (result.Warning || close)
            {
                SelectedTab = WorkOrderEditTabs.Info;
                await ShowSaveWarnings(result);
            }

            window?.SetGuiParameters("Data", Model);
            // Templates and regular orders notify different listeners; only regular orders also
            // send WorkorderSaved with their id.
            if (IsTemplate)
            {
                Messenger.Send(EventMessageTypes.AddedWorkOrderTemplate, Model);
            }
            else
            {
                Messenger.Send(EventMessageTypes.AddedWorkOrder, Model);
                Messenger.Send(EventMessageTypes.WorkorderSaved, Model.Id.GetValueOrDefault());
            }

            // Closing destroys this view model before the window closes.
            if (close)
            {
                Destroy();
                window?.Close();
            }

            Saved?.Invoke(this, EventArgs.Empty);

            return true;
        }

        // On failure, the edits are picked up again with validation so the screen shows what is
        // wrong.
        PickupModel();
        return false;
    }

    /// <summary>
    /// The machine type and subtype searches query the dynamic dictionary filtered by their
    /// dictionary type and page like the other searches.
    /// </summary>
    private async Task<bool> SearchMachineTypeByName(SearchFilterModel filter)
    {
        var result = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter { DictionaryType = DynamicDictionaryType.MachineType, Name = filter.Search, Skip = filter.Skip, Take = filter.Take });
        if (filter.Skip == 0)
        {
            MachineTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(result);
        }
        else
        {
            MachineTypes.AddRange(result);
        }

        return result.Any();
    }

    private async Task<bool> SearchMachineSubTypeByName(SearchFilterModel filter)
    {
        var result = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter { DictionaryType = DynamicDictionaryType.MachineSubType, Name = filter.Search, Skip = filter.Skip, Take = filter.Take });
        if (filter.Skip == 0)
        {
            MachineSubTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(result);
        }
        else
        {
            MachineSubTypes.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Resolves its own WorkOrderService instance and picks up the model with validation. On
    /// success it tells the order lists and the production schedule to refresh, raises Destroyed,
    /// closes the window and raises Saved.
    /// </summary>
    private async Task<bool> Delete(BaseChildControl window)
    {
        var service = DependencyLocatorBase.Resolve<WorkOrderService>();
        PickupModel();

        var result = await service.Delete(Model);
        var save = result.CheckResult(window, ShowMode.Dialog);
        if (save is not null)
        {
            window?.SetGuiParameters("Data", Model);
            Messenger.Send(EventMessageTypes.WorkOrderDeleted, Model.Id);
            Messenger.Send(EventMessageTypes.ProductionScheduleListRefreshData);
            Destroyed?.Raise(this, EventArgs.Empty);
            window?.Close();
            Saved?.Invoke(this, EventArgs.Empty);
            return true;
        }

        return false;
    }

    private async Task<bool> PrintLabel(long? ticketId)
    {
        if (ticketId is null)
            return false;

        // The JSON round trip with the grid serializer options produces a separate object graph,
        // so later changes to the model do not reach what is printed.
        var data = Model.BaseClone();
        var linkedModel = JsonSerializer.Deserialize<WorkOrderModel>(JsonSerializer.Serialize(data, DefaultSerializerOptions.GridCommunicationSerializerOptions),
            DefaultSerializerOptions.GridCommunicationSerializerOptions);

        PickupModel(false);

        var linkedTicket = linkedModel?.ProductionFlowItems.SelectMany(x => x.Tickets).FirstOrDefault(x => x.Id == ticketId);
        // A ticket that already has item receipts is printed from the plain clone instead of the
        // round-tripped copy.
        if(linkedTicket?.ItemReceipts?.Count > 0)
        {
            linkedModel = (WorkOrderModel)data;
            linkedTicket = linkedModel?.ProductionFlowItems.SelectMany(x => x.Tickets).FirstOrDefault(x => x.Id == ticketId);
        }
        
        var result = await _workOrderLabelPrintProvider.Print(linkedModel, DocumentGenerationFormat.Pdf, ticketId.Value);

        // Printing a Scheduled ticket moves it to InProduction with its unmodified quantities and
        // a UTC start time, then reloads the order. In that case the print result is not checked.
        if (linkedTicket is { Status: WorkOrderTicketStatus.Scheduled })
        {
            await _workOrderService.ChangeTicketStatus(new ChangeWorkOrderTicketStatusIn
            {
                Id = linkedTicket.Id,
                ItemId = (linkedModel!.Item ?? linkedModel.PnpItem)!.Id!.Value,
                LotId = linkedTicket.Lot?.Id,
                PalletCode = linkedTicket.PalletCode,
                SscCode = linkedTicket.SscCode,
                ScannedLabelQty = 0,
                BagQty = linkedTicket.NonModifiedBagQty,
                CasesQty = linkedTicket.NonModifiedCaseQty,
                HalfCasesQty = linkedTicket.NonModifiedHalfCaseQty,
                LabelExpirationDate = linkedTicket.LabelExpirationDate,
                PalletsQty = linkedTicket.Pallets?.Count ?? 0,
                StartedAt = DateTime.UtcNow,
                Status = WorkOrderTicketStatus.InProduction,
            });

            await RefreshData();
            return true;
        }

        if (result.CheckPrint(ShowMode.Notification))
        {
            PickupModel(false);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Prints the ticket's label and then sends the ticket's quantities, lot, codes, production
    /// weight (0 when missing) and production date. Status is not set in this request.
    /// </summary>
    private async Task<bool> PrintCompleteLabel(WorkOrderTicketDto ticket)
    {
        var data = Model.BaseClone();
        var result = await _workOrderLabelPrintProvider.Print(
            (WorkOrderModel)data, 
            DocumentGenerationFormat.Pdf, 
            ticket.Id);

        var ticketModifications = new ChangeWorkOrderTicketStatusIn
        {
            Id = ticket.Id,
            ItemId = (Model.Item ?? Model.PnpItem)!.Id!.Value,
            LotId = ticket.Lot?.Id,
            PalletCode = ticket.PalletCode,
            SscCode = ticket.SscCode,
            BagQty = ticket.NonModifiedBagQty,
            CasesQty = ticket.NonModifiedCaseQty,
            HalfCasesQty = ticket.NonModifiedHalfCaseQty,
            LabelExpirationDate = ticket.LabelExpirationDate,
            PalletsQty = ticket.Pallets?.Count ?? 0,
            ProductionWeight = ticket.ProductionWeight ?? 0,
            ProductionDate = ticket.ProductionDate,
        };

        await _workOrderService.ChangeTicketStatus(ticketModifications);

        if (result.CheckPrint(ShowMode.Notification))
        {
            PickupModel(false);
            return true;
        }

        return false;
    }

    private async Task<bool> PrintGeneralLabel(WorkOrderEditTicketViewModel ticket)
    {
        var data = Model.BaseClone() as WorkOrderModel;
        if (data != null)
        {
            await _workOrderLabelPrintProvider.PrintGeneralLabel(data, DocumentGenerationFormat.Pdf, ticket.Id);
        }

        return false;
    }

    /// <summary>
    /// Marks the cloned model as a bill-of-materials label before printing; the live model keeps
    /// its label type.
    /// </summary>
    private async Task<bool> PrintBomLabel(long? ticketId)
    {
        var data = Model.BaseClone() as WorkOrderModel;
        if (data != null)
        {
            data.ProductionLabelType = ProductionLabelType.BillOfMaterialLabel;
            await _workOrderLabelPrintProvider.Print(data, DocumentGenerationFormat.Pdf, ticketId);
        }

        return false;
    }

    /// <summary>
    /// Only a Yes answer proceeds. A Closed order goes back to Created and any other status to
    /// InProgress; the order is then reloaded under its id.
    /// </summary>
    private async Task ReOpenWorkOrder()
    {
        if (_messageDialog.Show(Dictionary.m_ReOpenWorkOrderQuestion, MessageType.Question, MessageBoxButton.YesNoCancel) is MessageBoxResult.Cancel or MessageBoxResult.No)
            return;

        await _workOrderService.ReOpen(new ReOpenWorkOrderModel
        {
            Id = Model.Id!.Value,
            Status = Model.Status == WorkOrderStatus.Closed ? ReOpenWorkOrderStatus.Created : ReOpenWorkOrderStatus.InProgress,
        });

        ViewParams["Id"] = Model.Id;
        await RefreshDataInternal();
    }

    private Task QuickAssembly()
    {
        return RunQuickAssembly(Resources.Dictionary.m_QuickAssemblyConfirm, Resources.Dictionary.m_QuickAssemblyFailed, Resources.Dictionary.m_QuickAssemblyFailedWithError);
    }

    private Task QuickAssemblyAndDeliver()
    {
        // The confirmation names both warehouses, with fixed fallback names when one is missing.
        return RunQuickAssembly(
            string.Format(Resources.Dictionary.m_QuickAssemblyAndDeliverConfirm, Warehouse?.Name ?? "Production Store", AllocationWarehouse?.Name ?? "Final Destination Store"),
            Resources.Dictionary.m_QuickAssemblyAndDeliverFailed,
            Resources.Dictionary.m_QuickAssemblyAndDeliverFailedWithError,
            deliverToFinalDestination: true);
    }

    private Task QuickAssemblyWithTransferRequest()
    {
        return RunQuickAssembly(
            string.Format(Resources.Dictionary.m_QuickAssemblyAndCreateTransferRequestConfirm, Warehouse?.Name ?? "Production Store", AllocationWarehouse?.Name ?? "Final Destination Store"),
            Resources.Dictionary.m_QuickAssemblyFailed,
            Resources.Dictionary.m_QuickAssemblyFailedWithError,
            deliverToFinalDestination: false,
            successAdditionalMessage: Resources.Dictionary.m_QuickAssemblyTransferRequestCreated);
    }

    /// <summary>
    /// Shared flow for the quick-assembly commands: confirm, pick up edits with validation,
    /// complete on the server, then show the result dialog and reload, or show the errors. For
    /// example, errors "A" and "B" are joined as "A\r\nB" into errorFormat and placed after
    /// failMessage on a new line.
    /// </summary>
    private async Task RunQuickAssembly(string confirmMessage, string failMessage, string errorFormat, bool deliverToFinalDestination = false, string? successAdditionalMessage = null)
    {
        var confirmed = _messageDialog.Show(confirmMessage, MessageType.Question, MessageBoxButton.YesNoCancel);
        if (confirmed is MessageBoxResult.Cancel or MessageBoxResult.No)
            return;

        PickupModel();

        var result = await _workOrderService.QuickComplete(Model.Id!.Value, deliverToFinalDestination);

        if (result is { Success: true })
        {
            await ShowQuickAssemblyResultDialog(result, successAdditionalMessage);

            // The id is stored in ViewParams before reloading.
            ViewParams["Id"] = Model.Id;
            await RefreshDataInternal();
            return;
        }

        _messageDialog.Show($"{failMessage}\r\n{string.Format(errorFormat, string.Join("\r\n", result.Errors!))}", MessageType.Error, MessageBoxButton.OK);
    }

    private async Task ShowQuickAssemblyResultDialog(QuickCompleteWorkOrderResult result, string? additionalMessage = null)
    {
        var inputModel = new QuickAssemblyResultDialogInputModel
        {
            Result = result,
            AdditionalMessage = additionalMessage,
        };

        // Shows QuickAssemblyResultDialog with the result and optional extra message.
        DialogControl<object> dialogControl = new(typeof(QuickAssemblyResultDialog));
        await dialogControl.ShowDialog(inputModel, Resources.Dictionary.t_QuickAssemblyResult);
    }

    private void OpenTransaction(NameDto model)
    {
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    private void CreateItemReceipt(WorkOrderTicketDto ticket)
    {
        // Id is cleared so the receipt screen opens as a new receipt, prefilled from the ticket's
        // scheduling and ticket ids.
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = new ItemReceiptParamModel
        {
            ProductionSchedulingId = ticket.ProductionLineSchedulingId,
            WorkOrderTicketId = ticket.Id,
        };

        _navigationExplorer.ShowItemReceipt();
    }

    /// <summary>
    /// On success, reloads the order as an external refresh and reports it, adding a note when some
    /// item cost could not be found; on failure, shows the server's message.
    /// </summary>
    private async Task RecordWorkOrderInventoryCost()
    {
        var result = await _workOrderService.RecordWorkOrderInventoryCost(Model.Id!.Value);
        if (result.Success == false)
        {
            _messageDialog.Show(result.GetMessage());
        }
        else
        {
            await RefreshDataInternal(true);
            var message = Resources.Dictionary.m_WorkOrderCostRecordedSuccessfully;
            if (result.ItemCostWasNotFound)
            {
                message += " " + Resources.Dictionary.m_WorkOrderItemCostWasNotFound;
            }

            _messageDialog.Show(message);
        }
    }

    private void ViewScanLogs()
    {
        if (Model.Id is null) return;
        ScanLogsPanel.Show(Model.Id.Value);
    }

    private async Task ExportBomExcel()
    {
        // The file is generated before the save dialog appears; if the user cancels, the content
        // is not written anywhere.
        var excelResult = await _workOrderService.ExportBomExcel(Model);
        var saveFileDialog = new SaveFileDialog
        {
            Filter = "Excel Files|*.xlsx|Other Files|*.*",
        };
        if (saveFileDialog.ShowDialog() == true)
        {
            var stream = await excelResult.Content.ReadAsStreamAsync();
            await using var file = File.OpenWrite(saveFileDialog.FileName);
            await stream.CopyToAsync(file);
        }
    }

    private async Task OpenUnreservePanel()
    {
        if (Model.Id is null)
            return;

        // Saves first so the panel works against the rows currently on screen.
        await QuickSave();

        WorkOrderUnreserveDetailedPanelViewModel.Show(Model.Id.Value);
    }

    private void WorkOrderUnreserveDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        // Reloads the order after the unreserve panel saves, without waiting.
        RefreshDataInternal().Forget();
    }

    /// <summary>
    /// Saved tickets are queued in _ticketIdsForRemove for the next full save, while unsaved ones
    /// simply disappear. Each ticket is removed from its own flow row's list.
    /// </summary>
    private void DeleteTicket()
    {
        var selectedTickets = GetSelectedItems();
        if (selectedTickets is { Count: > 0 })
        {
            foreach (var t in selectedTickets)
            {
                if (t.Id.HasValue)
                {
                    _ticketIdsForRemove.Add(t.Id.Value);
                }

                t.ParentViewModel.Tickets.Remove(t);
            }
        }
    }

    private bool HasSelectedTickets() => GetSelectedItems()?.Count > 0;

    /// <summary>
    /// Prints the ticked tickets one at a time through PrintLabel, so each Scheduled ticket is
    /// moved to production and the order reloaded in turn.
    /// </summary>
    private async Task PrintTickets()
    {
        var selectedItems = GetSelectedItems();
        if (ProductionFlowItems != null)
        {
            foreach (var item in selectedItems)
            {
                await PrintLabel(item.Id);
            }
        }
    }

    /// <summary>
    /// Returns null when there are no production flow rows, which HasSelectedTickets treats as none
    /// selected.
    /// </summary>
    private IList<WorkOrderEditTicketViewModel> GetSelectedItems()
    {
        var allItems = ProductionFlowItems?.Where(x => x.Tickets?.Count(c => c.Selected == true) > 0)
            .SelectMany(x => x.Tickets.Where(c => c.Selected));

        return allItems?.ToList();
    }

    /// <summary>
    /// Opens the landed cost panel on the clicked row. A row that has not been saved yet (no Id)
    /// leaves the panel without data; otherwise data is loaded for that row, limited to the order's
    /// warehouse.
    /// </summary>
    private async Task<bool> ShowLandedCostInfo(WorkOrderBillOfMaterialViewModel item)
    {
        ShowLandedCostPanel = true;
        SelectedBillOfMaterial = item;
        if (SelectedBillOfMaterial is not { Model.Id: not null })
        {
            return true;
        }

        var initModel = new InventoryCostManagementReportInitModel
        {
            SelectedItem = SelectedBillOfMaterial.SelectedItem,
            Warehouses = new[]
            {
                new WarehouseDto
                {
                    Id = Warehouse?.Id,
                },
            },
        };

        await LandedCostItemInfoPanel.LoadData(new List<long> { SelectedBillOfMaterial.Model.Id.Value }, InventoryItemType.WorkOrderBillOfMaterialItem, initModel);
        return true;
    }

    private void ScanLogsPanel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// Saves first so the rows have server ids, then requests each ticked row with a quantity at
    /// its full Qty, reloads and runs SelectAll.
    /// </summary>
    private async Task Reserve()
    {
        await QuickSave();

        var selected = BillOfMaterials.Where(x => x.Selected && x.Qty.HasValue).ToList();
        var itemIds = selected.Select(x => x.Model.Id!.Value).ToList();

        var result = await _workOrderService.Reserve(selected.Select(x => new IdQtyDto { Id = x.Model.Id, Qty = x.Qty ?? 0m }).ToList());

        await RefreshDataInternal();
        SelectAll();
    }

    /// <summary>
    /// Sends the ids of the ticked rows that have a quantity, with no save beforehand, then reloads
    /// and runs SelectAll.
    /// </summary>
    private async Task UnReserve()
    {
        var selected = BillOfMaterials.Where(x => x.Selected && x.Qty.HasValue).ToList();
        var itemIds = selected.Select(x => x.Model.Id!.Value).ToList();

        var result = await _workOrderService.UnReserve(itemIds);

        await RefreshDataInternal();
        SelectAll();
    }

    /// <summary>
    /// A lighter save used before row actions. It sends no production line request or
    /// deleted-ticket list, does not validate, and keeps the current model and rows instead of
    /// taking the server's copy; CheckResult is called without a window.
    /// </summary>
    private async Task QuickSave()
    {
        PickupModel(false);

        var model = new SaveWorkOrderModel
        {
            EntityType = WorkOrderType,
            WorkOrder = (WorkOrderModel)Model.BaseClone(),
        };

        var result = await _workOrderService.Save(model);
        _ticketIdsForRemove.Clear();

        PickupModel(false);
        _ = result.CheckResult();
    }

    /// <summary>
    /// Saves, then sends every valid non-empty row with the order quantity (0 when missing); a
    /// false result stops before the reload.
    /// </summary>
    private async Task RecordBillOfMaterialConsummation()
    {
        await QuickSave();

        var itemIds = _billOfMaterials.Where(x => !x.IsEmptyItem && x.Validate() == ValidationResult.Successful).Select(x => x.Model).ToList();

        var result = await _workOrderService.RecordBillOfMaterialConsummation(Model.Id!.Value, Model.Qty ?? 0m, itemIds);
        if (result == false)
            return;

        await RefreshDataInternal();
        SelectAll();
    }

    private void ShowScanBom()
    {
        // The scan screen reads the order id from ViewParams. The reload is started right after
        // navigation and is not awaited.
        ViewParams["Id"] = Model.Id;
        _navigationExplorer.ShowScanBom();
        RefreshData().Forget();
    }
    
    private void OpenItemQuickView(long? itemId)
    {
        if (itemId is null)
            return;

        ItemQuickViewDetailedPanel.Show(itemId);
    }
    
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var items = await _warehouseService.SearchShortByName(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<NameDto>(items);
        }
        else
        {
            Warehouses.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
    {
        var items = await _warehouseService.SearchShortByName(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            AllocationWarehouses = new ObservableRangeCollection<NameDto>(items);
        }
        else
        {
            AllocationWarehouses.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// Units offered are limited to the selected item's unit set, excluding custom and disabled
    /// units.
    /// </summary>
    private async Task<bool> SearchDisplayUnitOfMeasures(SearchFilterModel filter)
    {
        var result = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take,
            UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
            WithDisabled = false,
        });

        if (filter.Skip == 0)
        {
            DisplayUnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
        }
        else
        {
            DisplayUnitOfMeasures.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Loads the item's additional info once, when it is missing, for the work-order unit context
    /// and current warehouse. It then fills the unit list from the item's set and picks a default
    /// display unit from the item's unit or its extended settings.
    /// </summary>
    private async Task LoadSelectedItemDetailsAsync(SellingItemModel item)
    {
        if (item is { Id: not null, AdditionalInfo: null })
        {
            item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
            {
                Ids = new List<long> { item.Id.GetValueOrDefault() },
                UomType = UnitOfMeasureBusinessObjectType.WorkOrder,
                WarehouseId = Warehouse?.Id,
            });
        }

        RaisePropertyChanged(nameof(NeedValidateDisplayUnitOfMeasure));

        if (item?.AdditionalInfo?.UnitOfMeasureSetId is not null)
        {
            var result = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = item.AdditionalInfo.UnitOfMeasureSetId,
                WithDisabled = false,
            });

            DisplayUnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
        }
        else
        {
            DisplayUnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>();
        }

        // Assigning the unit goes through SetUnitOfMeasure, so quantities are converted to it as
        // well.
        DisplayUnitOfMeasure = item?.AdditionalInfo?.UnitOfMeasure ?? item?.GetUnitOfMeasureByExtendedSettings();
    }

    /// <summary>
    /// A null new unit only records the old one; the next conversion from no unit then uses that
    /// remembered unit. For example, clearing Case records it, and a later pick of Each converts
    /// from Case.
    /// </summary>
    private async Task UpdateByUnitOfMeasure(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        if (oldMeasure is not null)
        {
            _lastSelectedDisplayUnitOfMeasure = oldMeasure;
        }

        if (newMeasure is null)
            return;

        oldMeasure ??= _lastSelectedDisplayUnitOfMeasure;

        // The server converts quantity, received quantity, cost per piece and each row's
        // UnitsPerQty. Rows are matched back by Guid, and rows without UnitsPerQty are left out.
        var parameter = new ConvertUomParameter<UomWorkOrder>
        {
            Object = new UomWorkOrder
            {
                UnitOfMeasureId = newMeasure.Id,
                Qty = DisplayQty,
                ReceivedQty = Model.ReceivedQty,
                CostPerPiece = CalculateCostPerPiece(),
                BillOfMaterials = BillOfMaterials
                    .Where(x => !x.IsEmptyItem && x.UnitsPerQty is not null)
                    .Select(x => new UomWorkOrderBillOfMaterialPart
                    {
                        Guid = x.Model.Guid,
                        UnitsPerQty = x.UnitsPerQty,
                    }).ToList(),
            },
        };

        // Without any known previous unit, no FromMeasure is sent.
        if (oldMeasure is not null)
        {
            parameter.FromMeasure = new UomObject { UnitOfMeasureId = oldMeasure.Id };
        }

        var convert = await _workOrderService.ConvertWorkOrder(parameter);
        DisplayQty = convert.Qty;
        Model.ReceivedQty = convert.ReceivedQty;
        RaisePropertyChanged(() => ReceivedQty);
        CostPerPiece = convert.CostPerPiece;
        // The landed cost per piece is recomputed locally from the converted DisplayQty.
        LandedCostPerPiece = CalculateLandedCostPerPiece();

        foreach (var bom in convert.BillOfMaterials)
        {
            var model = BillOfMaterials.FirstOrDefault(x => x.Model.Guid == bom.Guid);
            if (model is not null)
            {
                model.UnitsPerQty = bom.UnitsPerQty;
            }
        }
    }

    private void ShowBomInSeparateTab()
    {
        _isBillOfMaterialsTabVisible = !_isBillOfMaterialsTabVisible;
        RaisePropertyChanged(nameof(IsBillOfMaterialsTabVisible));
        // Showing the tab also switches to it; hiding it returns to Info.
        SelectedTab = IsBillOfMaterialsTabVisible ? WorkOrderEditTabs.BillOfMaterials : WorkOrderEditTabs.Info;
    }

    /// <summary>
    /// Opens the landed cost panel with the order's linked landed cost documents.
    /// </summary>
    private void ShowLandedCostInfoDetailedPanel()
    {
        var model = new LandedCostInfoDetailedPanelModel
        {
            Id = Model.Id,
            ItemName = Model.Item?.Name,
            Description = Description,
            LinkedLandedCostDocuments = Model.LandedCostDocuments,
        };

        LandedCostInfoDetailedPanelViewModel.Show(model);
    }

    private void LandedCostInfoDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        // Reads the edited documents from ViewParams under "OutputParameter" and recomputes the
        // landed amount. For example, documents of 10 and 5.5 give 15.5, which is then divided per
        // piece.
        if (ViewParams.HasValue<LandedCostInfoDetailedPanelModel>("OutputParameter"))
        {
            var viewModel = ViewParams.Get<LandedCostInfoDetailedPanelModel>("OutputParameter");

            Model.LandedCostDocuments = viewModel.LinkedLandedCostDocuments;
            Model.LandedCostAmount = Model.LandedCostDocuments.Sum(x => x.Amount);

            LandedCostPerPiece = CalculateLandedCostPerPiece();

            RaisePropertyChanged(() => TotalCost);
        }
    }
    
    private void OpenNotesDialog()
    {
        // The note editor works on the order's Notes collection; the count is re-raised
        // afterwards.
        EditNoteCommand command = new EditNoteCommand();
        command.Execute(new EditNoteModel
        {
            Notes = this.Notes,
            Description = null,
            BusinessObjectType = this.BusinessObjectType,
            ShowTags = false,
            ShowDescriptions = false,
            HideMemo = true,
            Tags = new ObservableCollection<TagModel>()
        });

        RaisePropertyChanged(nameof(NotesCount));
    }

    #region IViewingUsers
    
    public IList<string> ViewingUserNames => _viewingUserNames;

    public BusinessObjectType BusinessObjectType => BusinessObjectType.WorkOrder;

    public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendOpenCommand, SendOpenAsync);

    public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendCloseCommand, SendCloseAsync);

    public AsyncDelegateCommand<long> LoadViewingUsersCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => LoadViewingUsersCommand, LoadViewingUsers);

    /// <summary>
    /// Record and clear this user's viewing activity for the order; called by the network handler
    /// set up in InitializeInternal.
    /// </summary>
    private async Task<bool> SendOpenAsync(long id)
    {
        await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);
        return true;
    }

    private async Task<bool> SendCloseAsync(long id)
    {
        await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);
        return true;
    }

    private async Task<bool> LoadViewingUsers(long id)
    {
        await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id);
        return true;
    }
    #endregion

    #region IAttachableViewModel
    
    public AttachFilesListViewModel AttachFilesList { get; set; }

    public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

    private void AttachFiles()
    {
        // Opens the attachment list panel.
        AttachFilesList.Show(null);
    }
    #endregion

    long? IIdModel.Id
    {
        // The interface id maps straight to the base view model's Id.
        get => base.Id;
        set => base.Id = value;
    }

    /// <summary>
    /// Raised with true when the network comes back and false when it drops.
    /// </summary>
    public event EventHandler<bool> NetworkAvailabilityIsChanged;

    /// <summary>
    /// Raised after the work order was saved (or deleted).
    /// </summary>
    public event EventHandler Saved;

    /// <summary>
    /// The inventory cost can be recorded for a saved work order.
    /// </summary>
    private bool CanRecordWorkOrderInventoryCost() => Model?.Id is not null;

    /// <summary>
    /// Takes the new display unit and converts the quantities from the unit shown before.
    /// </summary>
    private async Task SetUnitOfMeasure(UnitOfMeasureDto value)
    {
        // The old unit must be read before SetProperty overwrites it, since the conversion needs
        // both units.
        var oldMeasure = Model.DisplayUnitOfMeasure;
        SetProperty(() => DisplayUnitOfMeasure, () => Model.DisplayUnitOfMeasure, Model, value);

        await UpdateByUnitOfMeasure(oldMeasure, value);
    }

    /// <summary>
    /// Clears the shown validation errors so a model being rebuilt is not flagged part-way.
    /// </summary>
    private void StopValidation()
    {
        // The rule keys are copied to a list before errors are removed.
        foreach (var property in ValidationManager.GetValidationRules().Keys.ToList())
        {
            ValidationManager.RemoveErrors(property);
        }

        ValidationManager.RaiseErrorsChanged(this);
    }

    /// <summary>
    /// Whether another work order already has the outside id.
    /// </summary>
    private Task<bool> CheckExistExternalId(string externalId)
    {
        return _workOrderService.CheckExistExternalId(Model?.Id, externalId);
    }

    /// <summary>
    /// Puts the screen's edits into the model: the display quantity and the non-empty production
    /// flow, bill-of-materials and category rows; validates the screen unless asked not to.
    /// </summary>
    private void PickupModel(bool validate = true)
    {
        // A null collection leaves the model's existing list untouched through the ?? fallback.
        Model.DisplayQty = DisplayQty;
        Model.ProductionFlowItems = ProductionFlowItems?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList() ?? Model.ProductionFlowItems;
        Model.BillOfMaterialItems = BillOfMaterials?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList() ?? Model.BillOfMaterialItems;
        Model.Categories = Categories?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList() ?? Model.Categories;

        if (validate)
        {
            Validate();
        }
    }

    /// <summary>
    /// Takes the saved order's identity and status without rebuilding the rows on screen.
    /// </summary>
    private void MergeStatus(WorkOrderModel model)
    {
        // Copies only identity, number, status and received flag, then raises changes for all
        // properties.
        Model.Id = model.Id;
        Model.Number = model.Number;
        Model.Status = model.Status;
        Model.HasReceivedQty = model.HasReceivedQty;
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Tells the user which documents the save could not create.
    /// </summary>
    private Task ShowSaveWarnings(SaveWorkOrderResponse result)
    {
        // One line per non-zero count. For example, PurchaseOrderWarning 2 yields "2 purchase
        // order(s) could not be created."; with every count at zero, no dialog is shown.
        var warnings = new List<string>();
        if (result.PurchaseOrderWarning > 0)
            warnings.Add($"{result.PurchaseOrderWarning} purchase order(s) could not be created.");
        if (result.OrderToProduceWarning > 0)
            warnings.Add($"{result.OrderToProduceWarning} order(s) to produce could not be created.");
        if (result.PurchaseRequestWarning > 0)
            warnings.Add($"{result.PurchaseRequestWarning} purchase request(s) could not be created.");

        if (warnings.Count > 0)
        {
            _messageDialog.Show(string.Join("\r\n", warnings), MessageType.Warning);
        }

        return Task.CompletedTask;
    }
}
