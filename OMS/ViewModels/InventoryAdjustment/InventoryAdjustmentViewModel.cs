/*
 * Backs the inventory adjustment screen, which has two modes: entering a new adjustment in a grid
 * of item rows that always keeps spare blank rows, and viewing a stored adjustment chosen from a
 * paged search list on the left. InitializeInternal picks how the grid is first filled from the
 * ViewParams keys. It can load a stored adjustment by id, preset item ids, a received item,
 * grouped count differences, or inventory count requests. Opening a stored adjustment through
 * InitViewOrder first snapshots the unsaved draft, and NewAdjustment puts that draft back. Bulk
 * commands act on the selected non-blank rows. SaveInternal sends only non-blank rows, stamped
 * with the header's date, account, warehouse and type.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AllocatedOrdersPanel;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.TransactionPanel;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Shared.Common.Models.Order;

namespace OMS.ViewModels.InventoryAdjustment
{
    public partial class InventoryAdjustmentViewModel : BaseOrderViewModel<Domain.Models.InventoryAdjustment.InventoryAdjustmentModel,
        Domain.Models.Item.InventoryAdjustment.InventoryAdjustmentItemModel, InventoryAdjustmentItemViewModel>
    {
        /// <summary>
        /// Base number of blank rows. FillEmptyRows adds one more than this (31 by default), and
        /// InitByItemIds compares the preset id count against it.
        /// </summary>
        private const int RowsCount = 30;
        /// <summary>
        /// Services and helpers injected through the constructor. Each is kept for the life of the
        /// screen and used by the commands and loaders below.
        /// </summary>
        private readonly InventoryAdjustmentService _inventoryAdjustmentService;
        private readonly ChartOfAccountService _accountService;
        private readonly SecurityManager _securityManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly ItemService _itemService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly MessageDialog _messageDialog;
        private readonly IExcelHelper _excelHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly IAppConfig _appConfig;
        private readonly LabelPrintManager _labelPrintManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ISuppressViewModelManager _suppressViewModelManager;
        private readonly PalletService _palletService;
        private readonly CommandExecutionManager _commandExecutionManager;

        /// <summary>
        /// Row that was current when StoreCurrentEditableState took its snapshot of the draft.
        /// </summary>
        private InventoryAdjustmentItemViewModel _editInventoryAdjustmentItem;
        private InventoryAdjustmentItemViewModel _selectedInventoryAdjustmentItem;
        /// <summary>
        /// Backing field of the left-list pick. InitViewOrder also sets it to the first stored row
        /// of the opened adjustment, and that row serves as the header: id, number, date, account,
        /// warehouse and type.
        /// </summary>
        private Domain.Models.InventoryAdjustment.InventoryAdjustmentShortModel _selectedSearchInventoryAdjustmentItem;
        private TransactionLogsViewModel _logPanel;
        private InventoryAdjustmentSourceViewModel _inventoryAdjustmentSourceViewModel;
        #region Main View

        /// <summary>
        /// Adjustment-level memo. It starts as an empty string in the constructor, so the length
        /// rule never sees null at first.
        /// </summary>
        private string _memo;

        #endregion
        #region Search View

        private string _searchItemText;
        /// <summary>
        /// Offset of the next page of the left search list. Each loaded page advances it by that
        /// page's size.
        /// </summary>
        private int _searchSkip;
        /// <summary>
        /// Becomes false once a search page comes back empty. LoadMoreCommand stays enabled until
        /// then.
        /// </summary>
        private bool _hasMoreSearchItems;
        /// <summary>
        /// True while a stored adjustment is shown. InitViewOrder and NewAdjustment write this
        /// field directly, without a change notice, and then raise all properties at once.
        /// </summary>
        private bool _isView;

        #endregion

        /// <summary>
        /// Snapshot of the unsaved draft (date, account, rows) taken when a stored adjustment is
        /// opened. NewAdjustment restores it and resets the rows snapshot to null, so each snapshot
        /// is restored only once.
        /// </summary>
        private DateTime? _newAdjustmentDate;
        private ChartOfAccountShortInfoDto _newSelectedAccount;
        private ObservableRangeCollection<InventoryAdjustmentItemViewModel> _newInventoryAdjustments;
        /// <summary>
        /// Free text that FilterItems matches against each row's item name, description and SKU.
        /// </summary>
        private string _searchItemsQuery;
        /// <summary>
        /// Filtered view over InventoryAdjustments that the grid binds to. It is built at the end
        /// of InitializeInternal and refreshed by RefreshView.
        /// </summary>
        private ICollectionView _orderItemsView;
        private bool _showOnlyNotValidItems;

        /// <summary>
        /// Keeps the injected services and panels and creates the row and search collections, so
        /// bindings have lists before InitializeInternal fills them. The date starts at the current
        /// time.
        /// </summary>
        public InventoryAdjustmentViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, MessageDialog messageDialog,
            InventoryAdjustmentService inventoryAdjustmentService, ChartOfAccountService accountService, SecurityManager securityManager, Messenger messenger,
            NavigationExplorer navigationExplorer, WarehouseService warehouseService, ItemService itemService,
            ITransactionNavigationHelper transactionNavigationHelper,
            AllocatedOrdersPanelViewModel allocatedOrdersPanelViewModel,
            InventoryLocationService inventoryLocationService, IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper, IExcelHelper excelHelper, CompanySettingsProvider companySettingsProvider
            , InventoryAdjustmentSourceViewModel inventoryAdjustmentSourceViewModel, TransactionLogsViewModel transactionLogsViewModel, DynamicDictionaryService dynamicDictionaryService, IAppConfig appConfig
            , ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel, LabelPrintManager labelPrintManager, IFormBuilderSettingsManager formBuilderSettingsManager, Remote.Services.User.UserOrderActivityService userOrderActivityService
            , ColumnSelectorViewModel columnSelector, ISuppressViewModelManager suppressViewModelManager, PalletService palletService,
            CommandExecutionManager commandExecutionManager) : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService, transactionNavigationHelper, updateOrderItemRowNumberHelper)
        {
            _inventoryAdjustmentService = inventoryAdjustmentService;
            _accountService = accountService;
            _excelHelper = excelHelper;
            ViewParams = viewParams;
            _messageDialog = messageDialog;
            // Both collections are created here and their properties have no setter, so the grid
            // and the search list stay bound to the same instances for the screen's life.
            _inventoryAdjustments = new ObservableRangeCollection<InventoryAdjustmentItemViewModel>();
            _inventoryAdjustmentsSearch = new ObservableRangeCollection<InventoryAdjustmentShortModel>();
            _adjustmentDate = DateTime.Now;
            _memo = string.Empty;
            _securityManager = securityManager;
            _navigationExplorer = navigationExplorer;
            _warehouseService = warehouseService;
            _itemService = itemService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _inventoryLocationService = inventoryLocationService;
            _companySettingsProvider = companySettingsProvider;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _suppressViewModelManager = suppressViewModelManager;
            _palletService = palletService;

            // Side panels are injected as ready view models; the source panel is told which
            // adjustment to describe in LoadAdjustmentSource and InitViewOrder.
            InventoryAdjustmentSource = inventoryAdjustmentSourceViewModel;
            LogPanel = transactionLogsViewModel;
            _dynamicDictionaryService = dynamicDictionaryService;
            _appConfig = appConfig;
            AllocatedOrdersPanelViewModel = allocatedOrdersPanelViewModel;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            _labelPrintManager = labelPrintManager;
            _inventoryLocationSearch = new ObservableRangeCollection<InventoryLocationDto>();
            ColumnSelector = columnSelector;
            _commandExecutionManager = commandExecutionManager;
        }

        /// <summary>
        /// Set once in InitializeInternal: taken from ViewParams only for a new adjustment when the
        /// company setting asks for it, otherwise from the company default type.
        /// </summary>
        public InventoryAdjustmentBasedCostType InventoryAdjustmentBasedCost { get; set; }

        /// <summary>
        /// Opens the allocated-orders panel for the row passed as command parameter;
        /// ShowAllocatedOrdersPanel needs that row to have an item id.
        /// </summary>
        public DelegateCommand ShowAllocatedOrdersPanelCommand
            => GetCommand<DelegateCommand, InventoryAdjustmentItemViewModel>(() => ShowAllocatedOrdersPanelCommand, ShowAllocatedOrdersPanel);
        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAccountByNameCommand, SearchAccountByName);

        /// <summary>
        /// Clearing the grid filter goes through the SearchItemsQuery setter, so it also triggers
        /// the delayed view refresh.
        /// </summary>
        public DelegateCommand ClearFilterItemsCommand =>
            GetCommand(() => ClearFilterItemsCommand,
                () => { SearchItemsQuery = null; });

        public DelegateCommand ClearFilterCommand
            => GetCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand ClearLocationFilterCommand
            => GetCommand(() => ClearLocationFilterCommand, ClearLocationFilter);

        /// <summary>
        /// Leaves the opened stored adjustment and returns to the draft snapshot, if one was taken.
        /// </summary>
        public DelegateCommand NewAdjustmentCommand =>
            GetCommand(() => NewAdjustmentCommand, NewAdjustment);

        /// <summary>
        /// Loads the next 20 adjustments into the left list using the current search text, enabled
        /// while the last page was not empty.
        /// </summary>
        public SimpleAsyncDelegateCommand LoadMoreCommand => GetAsyncCommand(() => LoadMoreCommand, SearchInventoryAdjustmentsAsync, CanLoadMoreItems);
        public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem);
        /// <summary>
        /// Imports rows from a spreadsheet; see UploadFile for the 20,000-row cap and where the
        /// rows are inserted.
        /// </summary>
        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
        /// <summary>
        /// The four print commands differ only in the label type passed to the print manager.
        /// CanPrint enables all of them.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand(() => PrintCommand, Print, CanPrint);
        public SimpleAsyncDelegateCommand PrintWithPriceCommand => GetAsyncCommand(() => PrintWithPriceCommand, PrintWithPrice, CanPrint);
        public SimpleAsyncDelegateCommand PrintWithDateCommand => GetAsyncCommand(() => PrintWithDateCommand, PrintWithDate, CanPrint);
        public SimpleAsyncDelegateCommand PrintWithAmountAndDateCommand => GetAsyncCommand(() => PrintWithAmountAndDateCommand, PrintWithAmountAndDate, CanPrint);
        public DelegateCommand AddNewWarehouseCommand => GetCommand<DelegateCommand, string>(() => AddNewWarehouseCommand, AddNewWarehouse);
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder);
        /// <summary>
        /// Reloads the source panel and the action logs after the shown adjustment changes.
        /// </summary>
        public SimpleAsyncDelegateCommand AdjustmentItemChangedCommand => GetAsyncCommand(() => AdjustmentItemChangedCommand, AdjustmentItemChanged);
        public DelegateCommand OpenItemQuickViewCommand
            => GetCommand<DelegateCommand, long?>(() => OpenItemQuickViewCommand, id => { ItemQuickViewDetailedPanel.Show(id); });
        public AsyncDelegateCommand<SearchFilterModel> SearchAdjustmentTypesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAdjustmentTypesCommand, SearchAdjustmentTypes);
        /// <summary>
        /// Lot dialog for the current row. CanShowAddLot requires a non-blank row that either has
        /// lots to show (view mode) or passes validation (edit mode).
        /// </summary>
        public DelegateCommand ShowAddLotCommand => GetCommand(() => ShowAddLotCommand, ShowAddLotInternal, CanShowAddLot);
        /// <summary>
        /// Rounds the selected rows, enabled only with cartons on and at least one selected
        /// non-blank row.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, CanBulkRoundUp);
        /// <summary>
        /// Runs after a quantity cell loses focus: rounds up, copies the quantity to other selected
        /// rows, or reopens the lot dialog (QtyLostFocus).
        /// </summary>
        public AsyncDelegateCommand<InventoryAdjustmentItemViewModel> QtyLostFocusCommand => GetAsyncCommand<AsyncDelegateCommand<InventoryAdjustmentItemViewModel>, InventoryAdjustmentItemViewModel>(() => QtyLostFocusCommand, QtyLostFocus);

        #region Main View properties

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }
        public AllocatedOrdersPanelViewModel AllocatedOrdersPanelViewModel { get; private set; }
        public override BusinessObjectType BusinessObjectType => BusinessObjectType.InventoryAdjustment;
        /// <summary>
        /// Copied from company settings in InitializeInternal and read by the rows, which look back
        /// at this screen through ParentViewModel.
        /// </summary>
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        /// <summary>
        /// Each change sets the text first and then schedules a refresh of OrderItemsView about 50
        /// ms later, so FilterItems sees the new text.
        /// </summary>
        public string SearchItemsQuery
        {
            get => _searchItemsQuery;
            set
            {
                SetProperty(ref _searchItemsQuery, value);
                RefreshView().Forget();
            }
        }

        public ICollectionView OrderItemsView
        {
            get => _orderItemsView;
            set => SetProperty(ref _orderItemsView, value);
        }

        /// <summary>
        /// When true, FilterItems hides valid non-blank rows; the change also schedules a refresh
        /// of the grid view.
        /// </summary>
        public bool ShowOnlyNotValidItems
        {
            get => _showOnlyNotValidItems;
            set
            {
                SetProperty(ref _showOnlyNotValidItems, value);
                RefreshView().Forget();
            }
        }


        /// <summary>
        /// Bound view-mode flag. Column visibility (Allocated/Available on location), printing,
        /// lots and saving all branch on it.
        /// </summary>
        public bool IsView
        {
            get => _isView;
            set => SetProperty(ref _isView, value);
        }

        /// <summary>
        /// Validated by the validation manager: at most 500 characters.
        /// </summary>
        [StringLengthRule(500, Order = 0)]
        public string Memo
        {
            get => _memo;
            set => SetProperty(() => Memo, ref _memo, value);
        }


        private ChartOfAccountShortInfoDto _selectedAccount;
        /// <summary>
        /// Required before saving; InitializeInternal falls back to the first other-current-assets
        /// account when none is set.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto SelectedAccount
        {
            get => _selectedAccount;
            set => SetProperty(() => SelectedAccount, ref _selectedAccount, value);
        }

        private WarehouseDto _warehouse;

        /// <summary>
        /// Required; CanSave also returns false while it is null, and GetModel sends 0 as the
        /// warehouse id in that case.
        /// </summary>
        [RequiredRule]
        public WarehouseDto Warehouse
        {
            get => _warehouse;
            set => SetProperty(() => Warehouse, ref _warehouse, value);
        }

        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set => SetProperty(ref _warehouses, value);
        }

        /// <summary>
        /// Empty string when no account is chosen, so bindings never see null.
        /// </summary>
        public string SelectedCustomerName => SelectedAccount == null ? string.Empty : SelectedAccount.Name;
        public long? SelectedCustomerId => SelectedAccount?.Id;

        private DateTime? _adjustmentDate;

        /// <summary>
        /// Required. It is copied into every saved row by GetModel, and restored from the draft
        /// snapshot or set to now by NewAdjustment.
        /// </summary>
        [RequiredRule(Order = 1)]
        public DateTime? AdjustmentDate
        {
            get => _adjustmentDate;
            set => SetProperty(() => AdjustmentDate, ref _adjustmentDate, value);
        }

        private ObservableRangeCollection<Domain.Models.InventoryAdjustment.InventoryAdjustmentShortModel> _inventoryAdjustmentsSearch;

        /// <summary>
        /// Paged left-list results; SearchInventoryAdjustmentsAsync only appends to it.
        /// </summary>
        public ObservableRangeCollection<Domain.Models.InventoryAdjustment.InventoryAdjustmentShortModel> InventoryAdjustmentSearch
        {
            get => _inventoryAdjustmentsSearch;
        }

        private ObservableRangeCollection<InventoryLocationDto> _inventoryLocationSearch;

        /// <summary>
        /// Location stock info for the (location, item) pairs of the shown rows, replaced by
        /// SearchLocations.
        /// </summary>
        public ObservableRangeCollection<InventoryLocationDto> InventoryLocationSearch
        {
            get => _inventoryLocationSearch;
        }

        public Domain.Models.InventoryAdjustment.InventoryAdjustmentShortModel SelectedSearchInventoryAdjustmentItem
        {
            get => _selectedSearchInventoryAdjustmentItem;
            set
            {
                // A pick in the left list opens that adjustment, as the "Id" start does; the list clears no pick.
                if (value != null && SetProperty(ref _selectedSearchInventoryAdjustmentItem, value))
                    OpenSearchedAdjustment(value.Id).Forget();
            }
        }
        /// <summary>
        /// Current grid row; it drives DeleteItem when nothing is ticked and the lot commands.
        /// </summary>
        public InventoryAdjustmentItemViewModel SelectedInventoryAdjustmentItem
        {
            get => _selectedInventoryAdjustmentItem;
            set => SetProperty(ref _selectedInventoryAdjustmentItem, value);
        }

        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;

        /// <summary>
        /// Account lookup results, replaced on the first page and appended on later pages by
        /// SearchAccountByName.
        /// </summary>
        public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts
        {
            get => _accounts;
            set => SetProperty(ref _accounts, value);
        }

        private bool _selectAll;

        /// <summary>
        /// Ticks or unticks every non-blank row, and only when the value really changes. Commands
        /// are then told to re-check, since printing, round-up and delete depend on the selection.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                if (!SetProperty(ref _selectAll, value)) return;
                foreach (var item in InventoryAdjustments.Where(x => !x.IsEmptyItem))
                    item.SetSelection(value);
                RaiseCanExecuteChanged();
            }
        }


        private ObservableRangeCollection<InventoryAdjustmentItemViewModel> _inventoryAdjustments;

        public ObservableRangeCollection<InventoryAdjustmentItemViewModel> InventoryAdjustments
        {
            get => _inventoryAdjustments;
        }

        public string SearchItemText
        {
            get => _searchItemText;
            set => SetProperty(ref _searchItemText, value);
        }

        private string _searchLocationText;

        public string SearchLocationText
        {
            get => _searchLocationText;
            set => SetProperty(ref _searchLocationText, value);
        }

        /// <summary>
        /// Sum of AvailableInStock over non-blank rows that have it; rows without stock info add
        /// nothing.
        /// </summary>
        public decimal SummaryQtyOnHand => InventoryAdjustments
            .Where(x => !x.IsEmptyItem && x.AvailableInStock.HasValue)
            .Sum(x => x.AvailableInStock.Value);

        /// <summary>
        /// Plain mean of ItemCost over non-blank rows that have a cost, not weighted by quantity:
        /// costs 2, 4 and 9 give 15 / 3 = 5. Returns 0 when no row has a cost, so it never divides
        /// by zero.
        /// </summary>
        public decimal AvgCostPerItem
        {
            get
            {
                var itemsForCalculation = InventoryAdjustments
                    .Where(x => !x.IsEmptyItem && x.ItemCost.HasValue).ToList();

                if (itemsForCalculation.Any())
                {
                    var sum = itemsForCalculation.Sum(x => x.ItemCost.GetValueOrDefault());
                    return sum / itemsForCalculation.Count;
                }
                
                return 0;
            }
        }

        /// <summary>
        /// Sums each row's Value, but only over non-blank rows that have both a cost and a quantity
        /// difference.
        /// </summary>
        public decimal? Value => InventoryAdjustments
            .Where(x => !x.IsEmptyItem && x.ItemCost.HasValue && x.QtyDifference.HasValue)
            .Sum(x => x.Value);

        /// <summary>
        /// Company setting copied to each row as it is created, so rows made before
        /// InitializeInternal reads settings keep the default.
        /// </summary>
        public bool SupportNegativeInventory { get; set; }

        private bool _canManageInventoryAdjustment;
        /// <summary>
        /// Set by InitPermissions at start and again whenever a PermissionsChanged message arrives.
        /// </summary>
        public bool CanManageInventoryAdjustment
        {
            get => _canManageInventoryAdjustment;
            set => SetProperty(ref _canManageInventoryAdjustment, value);
        }

        /// <summary>
        /// Counts only rows holding an item; blank rows are never counted.
        /// </summary>
        public int NumberOfAdjustments => InventoryAdjustments.Count(x => !x.IsEmptyItem);

        private bool _useCartons;
        /// <summary>
        /// Company VendorUseCartons flag; round-up, both manual and automatic, is allowed only
        /// while it is on.
        /// </summary>
        public bool UseCartons
        {
            get => _useCartons;
            set => SetProperty(ref _useCartons, value);
        }

        public bool AutomaticallyRoundUpQty { get; set; }

        /// <summary>
        /// Action-log panel; LoadAdjustmentLogs replaces its list for the rows shown.
        /// </summary>
        public TransactionLogsViewModel LogPanel
        {
            get => _logPanel;
            set => SetProperty(ref _logPanel, value);
        }

        public InventoryAdjustmentSourceViewModel InventoryAdjustmentSource
        {
            get => _inventoryAdjustmentSourceViewModel;
            set => SetProperty(ref _inventoryAdjustmentSourceViewModel, value);
        }

        private ObservableRangeCollection<DynamicDictionaryItemDto> _adjustmentTypes;
        /// <summary>
        /// Adjustment type lookup results from the dynamic dictionary, paged by
        /// SearchAdjustmentTypes.
        /// </summary>
        public ObservableRangeCollection<DynamicDictionaryItemDto> AdjustmentTypes
        {
            get => _adjustmentTypes;
            set => SetProperty(ref _adjustmentTypes, value);
        }

        private DynamicDictionaryItemDto _selectedAdjustmentType;
        /// <summary>
        /// Sent as AdjustmentTypeId on save; it is taken from the opened adjustment, or set to the
        /// "Counted" entry for count-based starts.
        /// </summary>
        public DynamicDictionaryItemDto SelectedAdjustmentType
        {
            get => _selectedAdjustmentType;
            set => SetProperty(ref _selectedAdjustmentType, value);
        }

        /// <summary>
        /// Company setting that both case-related columns also require before they can be shown.
        /// </summary>
        public bool ItemUseCasesOnMobile { get; set; }
        #endregion

        /// <summary>
        /// Builds the grid's column list in display order, one resolved selector item per column.
        /// Some columns get a visibility check, which may depend on a role, on view mode or on form
        /// builder settings. Some also get a display name from form builder settings. The list is
        /// handed to the shared column selector under the key "InventoryAdjustmentEdit".
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columnsList = new List<ColumnSelectorItemViewModel>();

            var columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Number");
            columnsList.Add(columnColumnSelectorItemViewModel);
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("SKU");
            columnsList.Add(columnColumnSelectorItemViewModel);
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Shown only to users holding the ItemQuickView role.
            columnColumnSelectorItemViewModel.Map("Item Quick View",
                canShow: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ItemQuickView));
            columnsList.Add(columnColumnSelectorItemViewModel);
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Description");
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Total Qty in Stock");
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The two per-location allocated/available columns are hidden while a stored
            // adjustment is viewed.
            columnColumnSelectorItemViewModel.Map("Allocated Qty on selected location",
                canShow: () => !IsView);
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Available Qty on selected location",
                canShow: () => !IsView);
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("In Stock Qty on selected location");
            columnsList.Add(columnColumnSelectorItemViewModel);
            
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Case columns need both the form builder option for the Pos selector and the
            // company's ItemUseCasesOnMobile setting.
            columnColumnSelectorItemViewModel.Map("Qty Per Case",
                canShow: ShowUnitPerCaseColumn,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName);
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Total Cases",
                canShow: ShowNumOfCasesColumn,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName);
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Follows the form builder DisplayOnUi flag, treating a missing value as hidden.
            columnColumnSelectorItemViewModel.Map("Qty Difference",
                canShow: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InventoryAdjustment.QtyDifference.DisplayOnUi ?? false,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InventoryAdjustment.QtyDifference.DisplayName);
            columnsList.Add(columnColumnSelectorItemViewModel);
            
            
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("UOM");
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Item Cost is shown only to users with the SalePriceLessThanCost role.
            columnColumnSelectorItemViewModel.Map("Item Cost", canShow: ShowItemCostColumn);
            columnsList.Add(columnColumnSelectorItemViewModel);
            
            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Null-safe on each settings level, so a missing lot setting hides the column instead
            // of throwing.
            columnColumnSelectorItemViewModel.Map("Lot #", 
                canShow: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InventoryAdjustment?.LotNumber?.DisplayOnUi ?? false,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.InventoryAdjustment?.LotNumber?.DisplayName);
            columnsList.Add(columnColumnSelectorItemViewModel);

            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Expiration Date");
            columnsList.Add(columnColumnSelectorItemViewModel);


            columnColumnSelectorItemViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnColumnSelectorItemViewModel.Map("Channel");
            columnsList.Add(columnColumnSelectorItemViewModel);

            // Returns whatever the column selector's Init returns for this list.
            return await ColumnSelector.Init(columnsList, "InventoryAdjustmentEdit", true);
        }

        /// <summary>
        /// Sends one (location id, item id) pair per non-blank row that has both ids, and replaces
        /// InventoryLocationSearch with the result. Rows missing either id are left out.
        /// </summary>
        private async Task SearchLocations()
        {
            var itemLocations = InventoryAdjustments
                .Where(x => !x.IsEmptyItem && x.SelectedLocation?.Id != null && x.SelectedItem?.Id != null)
                .Select(x => new KeyValuePair<long, long>(x.SelectedLocation.Id.Value, x.SelectedItem.Id.Value))
                .ToList();

            var locations = await _inventoryLocationService.LoadLocationForItemByIds(itemLocations);

            InventoryLocationSearch.Clear();
            InventoryLocationSearch.AddRange(locations);
        }

        /// <summary>
        /// Keeps spare blank rows at the end in edit mode. Once no blank row is left, it adds ten
        /// at once in one AddRange. Nothing is added while a stored adjustment is viewed.
        /// </summary>
        public void CheckAddNewEmptyItem()
        {
            if (IsView) return;
            var emptyItemCount = InventoryAdjustments.Count(x => x.IsEmptyItem);
            if (emptyItemCount == 0)
            {
                List<InventoryAdjustmentItemViewModel> vms = new List<InventoryAdjustmentItemViewModel>();
                for (var i = 0; i < 10; i++)
                {
                    vms.Add(AddNewEmptyItem(false));
                }
                InventoryAdjustments.AddRange(vms);
            }
        }

        /// <summary>
        /// Re-runs validation on every non-blank row except those passed in, and raises their error
        /// change so the grid redraws. Called with no arguments, the array is empty and every row
        /// is checked.
        /// </summary>
        public void RevalidateItems(params InventoryAdjustmentItemViewModel[] except)
        {
            foreach (var item in InventoryAdjustments.Where(x => !x.IsEmptyItem))
            {
                // Rows are skipped by Equals, so a row passed in keeps its current error state.
                if (except != null && !except.Any(x => x.Equals(item)))
                {
                    item.Validate();
                    item.RaiseErrorsChanged();
                }
            }
        }

        #region actions

        /// <summary>
        /// Points the source panel at the picked adjustment, copies its type into the header and
        /// then waits for the source name to load.
        /// </summary>
        private async Task LoadAdjustmentSource()
        {
            InventoryAdjustmentSource.SelectedSearchInventoryAdjustmentItem = SelectedSearchInventoryAdjustmentItem;
            SelectedAdjustmentType = SelectedSearchInventoryAdjustmentItem?.InventoryAdjustmentType;
            await InventoryAdjustmentSource.LoadSourceName();
        }

        /// <summary>
        /// Loads the picked adjustment with the busy indicator, then refreshes source and logs. It
        /// is started without waiting from the left-list setter.
        /// </summary>
        private async Task OpenSearchedAdjustment(long? id)
        {
            await InitViewOrder(id, true);
            await AdjustmentItemChanged();
        }

        /// <summary>
        /// Collects the ids of non-blank rows that already have one and replaces the log panel's
        /// list with their action logs.
        /// </summary>
        private async Task LoadAdjustmentLogs()
        {
            var existingInventoryAdjustmentItems = InventoryAdjustments.Where(x => !x.IsEmptyItem);
            var inventoryAdjustmentIds = existingInventoryAdjustmentItems.Select(x => x.Id).Where(x => x != null)
                .Select(x => x.Value).ToList();

            var logs = await _inventoryAdjustmentService.GetActionLogs(inventoryAdjustmentIds);
            LogPanel.Logs.ReplaceRange(logs);
        }

        /// <summary>
        /// Runs base initialization, then applies permissions and company settings before any rows
        /// exist, so the first blank rows get SupportNegativeInventory. The start mode is decided
        /// by the first matching ViewParams key: "Id", then "ItemIds", then "InputParameter" as a
        /// received item, a count model, or a list of count requests. Otherwise a plain new
        /// adjustment is started. The default account, row numbers, search list and filtered view
        /// are set up after any mode.
        /// </summary>
        protected async override Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            InitPermissions();
            // Re-checks the manage permission whenever permissions change while the screen is
            // open.
            Messenger.Register<bool>(EventMessageTypes.PermissionsChanged, InitPermissions, this);
            // Company settings must be read before FillEmptyRows, because each new row copies
            // SupportNegativeInventory.
            var companySettings = await _companySettingsProvider.Get();
            SupportNegativeInventory = companySettings.SupportNegativeInventory;
            UseCartons = companySettings.VendorUseCartons;
            AutomaticallyRoundUpQty = companySettings.AutomaticallyRoundUpQty;
            ItemUseCasesOnMobile = companySettings.ItemUseCasesOnMobile;
            DoNotRecalculateQtyAfterUnitPerCaseUpdated = companySettings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
            // Adds 31 blank rows (RowsCount plus one) before any start mode fills them.
            FillEmptyRows();
            // A cost type passed in ViewParams is honoured only for a new adjustment and only when
            // the company asks to show the default-type message. An opened adjustment ("Id")
            // always uses the company default.
            if (companySettings.ShowInventoryAdjustmentBasedCostDefaultTypeMessage &&
                !ViewParams.HasValue<long>("Id") &&
                ViewParams.HasValue<InventoryAdjustmentBasedCostType>("InventoryAdjustmentBasedCost"))
                InventoryAdjustmentBasedCost = ViewParams.Get<InventoryAdjustmentBasedCostType>("InventoryAdjustmentBasedCost");
            else
                InventoryAdjustmentBasedCost = companySettings.InventoryAdjustmentBasedCostDefaultType;

            // Column visibility depends on settings and IsView, so the picker is built after
            // settings are loaded.
            await InitColumnPicker();

            // The busy indicator is turned on here and turned off in finally, so it is also cleared
            // when any branch throws.
            this.Wait();
            try
            {
            // Fetched before the branches so the default account can be applied after any start
            // mode.
            var accounts = await _accountService.SearchByDefaultTypes(new List<DefaultChartOfAccountTypes>
            {
                DefaultChartOfAccountTypes.OtherCurrentAssets,
            });

            // View mode: the adjustment is loaded without its own busy indicator, since this
            // method already shows one, then its type, source and logs are loaded.
            if (ViewParams.HasValue<long>("Id"))
            {
                var adjustmentId = ViewParams.Get<long>("Id");
                IsView = true;
                await InitViewOrder(adjustmentId, false);
                SelectedAdjustmentType = SelectedSearchInventoryAdjustmentItem?.InventoryAdjustmentType;
                await LoadAdjustmentSource();
                await LoadAdjustmentLogs();
            }
            else if (ViewParams.HasValue<List<long?>>("ItemIds"))
            {
                // The user's default warehouse is set first, so TryInitEmptyStore's null check
                // keeps it unless ViewParams carries a "Warehouse".
                _warehouse = await _warehouseService.GetDefaultByUser();
                await TryInitEmptyStore();
                var itemIds = ViewParams.Get<List<long?>>("ItemIds");
                // Fills the existing blank rows in order with the given item ids; see
                // InitByItemIds.
                await InitByItemIds(itemIds);
            }
            else if (ViewParams.HasValue<InventoryAdjustmenNewItemReceiveModel>("InputParameter"))
            {
                // Received item start: one row is built for the item and placed at the top, with
                // its new quantity converted to the row's unit of measure when needed.
                _warehouse = await _warehouseService.GetDefaultByUser();
                await TryInitEmptyStore();

                var newItem = ViewParams.Get<InventoryAdjustmenNewItemReceiveModel>("InputParameter");
                IsView = false;

                // Rows are resolved, initialised and marked non-blank before the item is set, so
                // SetItemById works on a ready row.
                var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentItemViewModel>();
                item.SupportNegativeInventory = SupportNegativeInventory;
                item.ParentViewModel = this;
                await item.Initialize();
                item.IsEmptyItem = false;
                var result = await item.SetItemById(newItem.Id.Value, true);
                InventoryAdjustments.Insert(0, item);

                // Conversion is needed only when the item's inventory unit differs from the row's
                // selected unit. The quantity travels in the SafetyStock field of a one-entry list
                // and comes back converted.
                if (item.InventoryUnitOfMeasureId != null && item.SelectedUnitOfMeasure?.Id != null && !Equals(item.InventoryUnitOfMeasureId, item.SelectedUnitOfMeasure.Id))

                {
                    var updateUOMItems = new List<UomStockInventoryItem>()
                    {
                        new UomStockInventoryItem()
                        {
                            // SafetyStock only carries the quantity for ConvertInventory; the
                            // converted value is read back from the same field.
                            SafetyStock = newItem.NewQty,
                            UnitOfMeasureId = item.InventoryUnitOfMeasureId
                        }
                    };

                    var convertedUOMItems = await _itemService.ConvertInventory(updateUOMItems, item.SelectedUnitOfMeasure.Id.Value);

                    var updatedUOMItem = convertedUOMItems.FirstOrDefault();

                    newItem.NewQty = updatedUOMItem?.SafetyStock;
                }

                // The received quantity overrides the row's only if the item was set and the
                // values differ, then the row is validated.
                if (result && newItem.NewQty != item.NewQty)
                {
                    item.NewQty = newItem.NewQty;
                }
                item.Validate();
            }
            else if (ViewParams.HasValue<InitInventoryAdjustmentModel>("InputParameter"))
            {
                // Count model start: the warehouse comes from the model, and entries with a zero
                // difference are dropped. Remaining entries are grouped per (location, item) into
                // one row each, with the type preset to the dictionary entry whose Value is
                // "Counted".
                var initModel = ViewParams.Get<InitInventoryAdjustmentModel>("InputParameter");
                await TryInitEmptyStore();
                _warehouse = await _warehouseService.Get(initModel.WarehouseId);
                await TryInitEmptyStore();
                var adjustmentTypes = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
                {
                    DictionaryType = DynamicDictionaryType.InventoryAdjustmentType,
                    Skip = 0,
                    Take = int.MaxValue
                });
                // Null when the dictionary has no "Counted" entry; the header type then stays
                // empty.
                SelectedAdjustmentType = adjustmentTypes.FirstOrDefault(x => x.Value == "Counted");
                // Entries with a null Difference are kept, since null != 0 in C#. Only exact zeros
                // are removed.
                var groupedItems = initModel.Items.Where(x => x.Difference != 0).GroupBy(x => new { x.LocationId, x.ItemId }).ToList();
                foreach (var newItem in groupedItems)
                {
                    // Sums the group's differences with nulls as zero, but gives null when every
                    // entry is null. For differences 3, -1 and null the row gets 2.
                    decimal? difference = newItem.Any(x => x.Difference.HasValue) ?
                        newItem.Sum(x => x.Difference.GetValueOrDefault()) :
                        null;
                    // Pallets are searched once per group, limited to the distinct pallet ids of
                    // its entries, with quantities loaded so they can be attached to packing
                    // items.
                    var pallets = await _palletService.Search(new PalletFilter()
                    {
                        InventoryLocationId = newItem.Key.LocationId,
                        ItemId = newItem.Key.ItemId,
                        PalletIds = newItem.Where(x => x.PalletId.HasValue).Select(x => x.PalletId.Value).Distinct().ToList(),
                        LoadQty = true
                    });

                    var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentItemViewModel>();
                    item.SupportNegativeInventory = SupportNegativeInventory;
                    item.ParentViewModel = this;
                    await item.Initialize();
                    item.IsEmptyItem = false;
                    await item.SetItemById(newItem.Key.ItemId, true);

                    // Inserting at the group's index keeps the rows at the top in the same order
                    // as the groups.
                    InventoryAdjustments.Insert(groupedItems.IndexOf(newItem), item);
                    // Keeps the count order item ids of the group, so the saved row can refer back
                    // to those lines.
                    item.InventoryCountOrderItemIds = newItem.Where(x => x.InventoryCountOrderItemId.HasValue).Select(x => x.InventoryCountOrderItemId.Value).ToList();
                    await item.SetLocationWithDifferenceQty(newItem.Key.LocationId, difference);
                    item.SelectedSyncAdjustmentQBType = SyncAdjustmentQBType.Edited;
                    var packingItems = new List<InventoryAdjustmentPackingItemDto>();
                    // One packing item per entry that has a pallet, with that entry's own
                    // difference as the quantity and the row's location attached.
                    foreach (var itemPallet in newItem.Where(x => x.PalletId.HasValue))
                    {
                        var packingItem = new InventoryAdjustmentPackingItemDto()
                        {
                            PalletId = itemPallet.PalletId,
                            Pallet = pallets.FirstOrDefault(x => x.Id == itemPallet.PalletId),
                            Qty = itemPallet.Difference,
                            InventoryLocationId = newItem.Key.LocationId,
                            InventoryLocation = item.SelectedLocation,
                        };
                        packingItems.Add(packingItem);
                    }
                    item.PackingItems = packingItems;
                }
            }
            else if (ViewParams.HasValue<List<InventoryCountRequestShortDto>>("InputParameter"))
            {
                // Count request start: requests are grouped per (item, stock location), and each
                // group becomes one row whose difference is the sum of the requests' ChangeQty.
                var selectedItems = ViewParams.Get<List<InventoryCountRequestShortDto>>("InputParameter");
                // Read once, as the count does, so a new adjustment opened later starts empty.
                ViewParams.Remove("InputParameter");
                // The warehouse is taken from the first request; if it has none, the screen keeps
                // no warehouse from this step.
                var warehouseId = selectedItems.FirstOrDefault()?.WarehouseId;
                if (warehouseId != null)
                {
                    _warehouse = await _warehouseService.Get(warehouseId.Value);
                }

                // Every group must carry an item id; a request group without one throws at
                // itemId.Value.
                foreach (var groupItems in selectedItems
                    .GroupBy(x => new { x.ItemId, x.StockLocationId }))
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentItemViewModel>();
                    item.SupportNegativeInventory = SupportNegativeInventory;
                    item.ParentViewModel = this;
                    await item.Initialize();
                    item.IsEmptyItem = false;
                    item.InventoryCountRequestIds = groupItems.Where(x => x.Id != null).Select(x => x.Id.Value).Distinct()
                        .ToList();
                    var itemId = groupItems.Key.ItemId;
                    var locationId = groupItems.Key.StockLocationId;
                    await item.SetItemById(itemId.Value, true);
                    // Each row is inserted at index 0, so the last group ends up as the top row.
                    InventoryAdjustments.Insert(0, item);
                    // Requests without ChangeQty count as 0: changes 5, -2 and null give a
                    // difference of 3.
                    var diff = groupItems.Sum(x => x.ChangeQty.GetValueOrDefault(0));
                    await item.SetLocationWithDifferenceQty(locationId.GetValueOrDefault(0), diff);
                    item.SelectedSyncAdjustmentQBType = SyncAdjustmentQBType.Edited;
                    item.Validate();
                }
            }
            else
            {
                // Plain new adjustment: resolves the warehouse and refreshes stock for the (still
                // blank) rows.
                await TryInitEmptyStore();
            }

            // All start modes insert rows out of order, so row numbers are recalculated once here.
            UpdateRowNumbers();

            // The left list's first page loads in the background; the busy indicator does not wait
            // for it.
            SearchInventoryAdjustmentsAsync().Forget();

            // An opened adjustment may already have set the account; otherwise the first
            // other-current-assets account is used, or null when there is none.
            if (SelectedAccount == null)
            {
                SelectedAccount = accounts.FirstOrDefault();
            }

            // The filtered view is created last, over the same collection, so later row changes
            // show through it and FilterItems decides what is visible.
            OrderItemsView = CollectionViewSource.GetDefaultView(InventoryAdjustments);
            OrderItemsView.Filter = FilterItems;
            }
            finally
            {
                this.Wait(false);
            }
            return true;
        }

        /// <summary>
        /// Warehouse precedence: an already set warehouse, else the user's default, and a
        /// "Warehouse" in ViewParams replaces either. Stock figures of the rows are then reloaded
        /// for the result.
        /// </summary>
        private async Task TryInitEmptyStore()
        {
            if (_warehouse == null)
            {
                _warehouse = await _warehouseService.GetDefaultByUser();
            }
            // When ViewParams holds no "Warehouse", the earlier choice stays.
            var warehouse = ViewParams.Get<WarehouseDto>("Warehouse");
            if (warehouse != null)
            {
                _warehouse = warehouse;
            }
            // Even with no rows holding items this still calls the service, with an empty list.
            await UpdateItemsByWarehouse();
        }

        /// <summary>
        /// Save closes the window after a successful save; QuickSave keeps it open.
        /// </summary>
        protected async override Task<bool> Save(BaseChildControl window)
        {
            return await SaveInternal(window);
        }


        private async Task<bool> QuickSave(BaseChildControl window)
        {
            return await SaveInternal(window, true);
        }

        /// <summary>
        /// Sends the model to Update for a viewed adjustment or Save for a new one, hiding the busy
        /// indicator even if the call throws. On failure it shows the server's message, if any, and
        /// returns false. On success it reloads dependent screens and closes unless skipClose is
        /// set.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool skipClose = false)
        {
            this.Wait();

            ActionResult<long?> saveResult;
            try
            {
                // IsView decides both the service call and, in GetModel, whether the stored id is
                // sent.
                if (IsView)
                {
                    saveResult = await _inventoryAdjustmentService.Update(GetModel());
                }
                else
                {
                    saveResult = await _inventoryAdjustmentService.Save(GetModel());
                }
            }
            finally
            {
                this.Wait(false);
            }

            // A null result is treated as a failure without a message.
            if (saveResult == null || !saveResult.IsSuccess)
            {
                if (!string.IsNullOrEmpty(saveResult?.ErrorMessage))
                {
                    _messageDialog.Show(saveResult.ErrorMessage);
                }

                return false;
            }

            // Other screens are reloaded before closing, so they see the saved adjustment.
            NavigationManager.ReloadData(this);
            if (!skipClose)
            {
                CloseWindowInternal(new DialogResult(true));
            }

            return true;
        }

        /// <summary>
        /// The adjustment as the server stores it: the rows that hold an item, each with the
        /// adjustment's date and account, the warehouse and the adjustment type; an adjustment
        /// already stored also sends its id.
        /// </summary>
        private InventoryAdjustmentSaveModel GetModel()
        {
            return new InventoryAdjustmentSaveModel
            {
                Id = IsView ? SelectedSearchInventoryAdjustmentItem?.Id : null,
                Adjustments = InventoryAdjustments.Where(x => !x.IsEmptyItem).Select(x =>
                {
                    // Date and account live on the header, but they are stamped onto every row
                    // model, since the saved rows carry them individually.
                    var model = x.GetModel();
                    model.Date = AdjustmentDate;
                    model.AccountId = SelectedAccount?.Id;
                    return model;
                }).ToArray(),
                WarehouseId = Warehouse?.Id ?? 0,
                AdjustmentTypeId = SelectedAdjustmentType?.Id
            };
        }

        /// <summary>
        /// Closes the screen's window (its tab or dialog) with the given result, unless closing is
        /// vetoed (CloseWindowInternal()).
        /// </summary>
        private void CloseWindowInternal(DialogResult result)
        {
            // The parameterless CloseWindowInternal can veto the close, and then nothing else
            // happens.
            if (!CloseWindowInternal())
            {
                return;
            }

            // Anything but an explicit true result is reported as a cancel.
            NavigationManager.CloseOwnerByViewModel(this, new CloseParameter { IsCancel = result?.Result != true, Result = result?.Result });
        }

        /// <summary>
        /// False while there is no row collection or no warehouse. Otherwise base rules must pass
        /// and every non-blank row must be valid.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (InventoryAdjustments == null || Warehouse == null)
            {
                return false;
            }

            var baseCanSave = base.CanSave(window);
            // The && stops calling IsValid after the first invalid row, so later rows are not
            // checked in that call.
            var rowsValid = InventoryAdjustments.Where(x => x != null && !x.IsEmptyItem).ToList().Aggregate(true, (current, item) => current && item.IsValid());

            return baseCanSave && rowsValid;
        }

        /// <summary>
        /// Print actions pass all rows and the view flag to the label print manager; only the label
        /// type differs among the four.
        /// </summary>
        private async Task Print()
        {
            await _labelPrintManager.PrintForInventoryAdjustments(IsView, InventoryAdjustments.ToList(), LabelPrintType.WithoutAmountAndDate);
        }

        private async Task PrintWithPrice()
        {
            await _labelPrintManager.PrintForInventoryAdjustments(IsView, InventoryAdjustments.ToList(), LabelPrintType.WithAmount);
        }

        private async Task PrintWithDate()
        {
            await _labelPrintManager.PrintForInventoryAdjustments(IsView, InventoryAdjustments.ToList(), LabelPrintType.WithDate);
        }

        private async Task PrintWithAmountAndDate()
        {
            await _labelPrintManager.PrintForInventoryAdjustments(IsView, InventoryAdjustments.ToList(), LabelPrintType.WithAmountAndDate);
        }

        /// <summary>
        /// Any ticked row, blank or not, enables printing, and a viewed adjustment can always be
        /// printed.
        /// </summary>
        private bool CanPrint()
        {
            return InventoryAdjustments.Any(x => x.Selected) || IsView;
        }

        /// <summary>
        /// Removes all ticked non-blank rows, or, when none is ticked, the current row even if it
        /// is blank. Row numbers, validation and totals are then refreshed.
        /// </summary>
        private void DeleteItem()
        {
            // Blank rows are left out, so ticking blank rows alone falls through to deleting the
            // current row.
            var selected = InventoryAdjustments.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (selected.Count > 0)
            {
                foreach (var item in selected)
                {
                    _inventoryAdjustments.Remove(item);
                }
                UpdateRowNumbers();
                RevalidateItems();
                RaisePropertiesChanged();
            }
            else
            {
                // Nothing is removed when no row is current.
                if (SelectedInventoryAdjustmentItem == null) return;
                _inventoryAdjustments.Remove(SelectedInventoryAdjustmentItem);
                UpdateRowNumbers();
                RevalidateItems();
                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Imports spreadsheet rows: the server matches them to items for the current warehouse.
        /// Matched items become filled rows. Unmatched inputs become blank rows that keep the name,
        /// quantity and cost from the file. All new rows go in at the position of the first blank
        /// row.
        /// </summary>
        private async Task UploadFile()
        {
            var createResult = await _excelHelper.UploadFile<ItemInventoryInfoDto>(ExcelUploadObjectType.InventoryAdjustment);
            // An empty or cancelled upload does nothing.
            if (createResult?.Result == null || createResult.Result.Count == 0) return;

            // Files with more than 20,000 rows are refused before any server call.
            if (createResult.Result.Count > 20000)
            {
                _messageDialog.Show("The file is too big, max 20,000 rows.");
                return;
            }
            try
            {
                this.Wait();
                // Change handling of this screen is suppressed while many rows are built; Map
                // suppresses each new row too, and all are released together.
                _suppressViewModelManager.AddSuppressedViewModel(this);
                var vms = new List<InventoryAdjustmentItemViewModel>();
                var index = -1;
                try
                {
                    
                // A null warehouse is passed as null; the server decides how to match without one.
                var createNewObjectResult =
                    await _inventoryAdjustmentService.CreateByInfo(createResult.Result,
                        Warehouse?.Id);
                // The insert position is read before the rows are built: the first blank row, or
                // -1 when there is none.
                var emptyItem = InventoryAdjustments.FirstOrDefault(x => x.IsEmptyItem);
                index = InventoryAdjustments.IndexOf(emptyItem);
                // Rows are built inside Async, and the collection is changed only after the
                // suppression is released.
                await Async(() =>
                {
                    foreach (var createdItem in createNewObjectResult.Items)
                    {
                        var vm = Map(createdItem);
                        vm.SetNotEmptyItem();
                        vm.RecalculateQtyDifference();
                        vms.Add(vm);
                    }

                    // Skipped inputs stay marked blank, so they are not saved, counted or filtered
                    // out until an item is chosen for them.
                    foreach (var newItem in createNewObjectResult.SkippedInputs)
                    {
                        var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentItemViewModel>();
                        item.SupportNegativeInventory = SupportNegativeInventory;
                        item.ParentViewModel = this;
                        item.IsEmptyItem = true;
                        item.Initialize().Forget();
                        item.NewItemName = newItem.Name;
                        item.NewQty = newItem.AvaliableQty;
                        item.ItemCost = newItem.ItemCost;
                        vms.Add(item);
                    }
                });

                }
                finally
                {
                    // The release runs in finally, so it also happens when an exception is thrown above.
                    _suppressViewModelManager.ReleaseSuppressedViewModels();
                }

                this.Wait(false);
                // All new rows are inserted in one call, then validation, row numbers and totals
                // are refreshed once.
                InventoryAdjustments.InsertRange(vms, index);
                RevalidateItems();
                UpdateRowNumbers();
                RaisePropertiesChanged();
            }
            finally
            {
                this.Wait(false);
            }
        }

        /// <summary>
        /// Delegates numbering to the shared helper over all rows, blank ones included.
        /// </summary>
        public override void UpdateRowNumbers()
        {
            if (InventoryAdjustments == null) return;
            UpdateOrderItemRowNumberHelper.Recalculate(InventoryAdjustments.Cast<IOrderItemRowNumber>().ToList());
        }


        /// <summary>
        /// Fills the first rows with the given items in order and switches to edit mode. With more
        /// than 30 ids, extra blank rows are added first: 35 ids give needToAdd = -5 and
        /// FillEmptyRows(4). That adds 5 rows, taking the 31 blank rows to 36.
        /// </summary>
        private async Task InitByItemIds(List<long?> itemIds)
        {
            IsView = false;

            // Can be negative; only the negative case adds rows.
            var needToAdd = RowsCount - itemIds.Count;

            if (needToAdd < 0)
            {
                FillEmptyRows(Math.Abs((needToAdd) + 1));
            }

            // Ids beyond the row count are skipped; each id used must have a value or Value
            // throws.
            for (var i = 0; i < itemIds.Count; i++)
            {
                if (i < InventoryAdjustments.Count)
                {
                    var itemId = itemIds[i];
                    await InventoryAdjustments[i].SetItemById(itemId.Value, true);
                }
            }
        }

        /// <summary>
        /// The base order screen asks each screen for its own blank row type.
        /// </summary>
        protected override InventoryAdjustmentItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            return AddNewEmptyItem(needAdd);
        }

        /// <summary>
        /// Creates a blank row tied to this screen and starts its initialisation without waiting.
        /// It is added to the grid unless the caller collects rows for one bulk insert.
        /// </summary>
        private InventoryAdjustmentItemViewModel AddNewEmptyItem(bool addToCollection = true)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<InventoryAdjustmentItemViewModel>();
            item.ParentViewModel = this;
            item.IsEmptyItem = true;
            item.SupportNegativeInventory = SupportNegativeInventory;
            // Initialize is not awaited, so the row may still be loading when it appears in the
            // grid.
            item.Initialize().Forget();
            if (addToCollection)
            {
                InventoryAdjustments.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Goes back to entering a new adjustment: leaves the opened adjustment and restores the
        /// rows, account and date that were being entered when it was opened
        /// (StoreCurrentEditableState), then fills up the empty rows.
        /// </summary>
        private void NewAdjustment()
        {
            // Fields are set directly and one RaisePropertiesChanged at the end updates the
            // bindings.
            _isView = false;
            _selectedSearchInventoryAdjustmentItem = null;
            Number = null;
            _inventoryAdjustments.Clear();

            // With no snapshot the grid is just emptied and refilled with blank rows, and the
            // account and date stay as they were.
            if (_newInventoryAdjustments != null)
            {
                _inventoryAdjustments.AddRange(_newInventoryAdjustments);
                _selectedAccount = _newSelectedAccount;
                _adjustmentDate = _newAdjustmentDate ?? DateTime.Now;
                _newInventoryAdjustments = null;
            }

            // The first restored row, or null when none, becomes current.
            _selectedInventoryAdjustmentItem = _inventoryAdjustments.FirstOrDefault();

            // FillEmptyRows also validates the restored non-blank rows before adding the spare
            // blanks.
            FillEmptyRows();
            RaisePropertiesChanged();
        }

        private void ClearLocationFilter()
        {
            SearchLocationText = string.Empty;
        }

        /// <summary>
        /// Clearing the left-list text also leaves any opened adjustment for the draft.
        /// </summary>
        private void ClearFilter()
        {
            SearchItemText = string.Empty;
            NewAdjustment();
        }

        /// <summary>
        /// Looks up accounts of the asset-like types by name, page by page. Skip 0 replaces the
        /// list, and later pages append. The return value tells the lookup whether the page had
        /// results.
        /// </summary>
        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            var result =
                await _accountService.SearchByNameWithTypes(new ChartOfAccountFilter()
                {
                    Types = new List<DefaultAccountTypes>
                    {
                        DefaultAccountTypes.FixedAsset,
                        DefaultAccountTypes.AccountsReceivable,
                        DefaultAccountTypes.OtherAsset,
                        DefaultAccountTypes.Bank,
                        DefaultAccountTypes.OtherCurrentAsset
                    },
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            if (filter.Skip == 0)
            {
                Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                Accounts.AddRange(result);
            }

            // An empty page ends further paging in the lookup.
            return result.Any();
        }

        /// <summary>
        /// Loads one page of 20 adjustments from the current offset and appends it. Pages of 20, 20
        /// and 5 give offsets 20, 40 and 45; the next empty page then disables LoadMoreCommand.
        /// </summary>
        private async Task SearchInventoryAdjustmentsAsync(string name)
        {
            var searchFilter = new InventoryAdjustmentSearchFilter()
            {
                Name = name,
                Skip = _searchSkip,
                Take = 20
            };
            var orders = await _inventoryAdjustmentService.Search(searchFilter);
            // Set false only by an empty page; a short page still allows one more request.
            _hasMoreSearchItems = orders.Length != 0;
            _searchSkip += orders.Length;
            _inventoryAdjustmentsSearch.AddRange(orders);
        }

        /// <summary>
        /// Used by InitializeInternal and LoadMoreCommand, always with the current search text.
        /// </summary>
        private Task SearchInventoryAdjustmentsAsync() =>
            SearchInventoryAdjustmentsAsync(SearchItemText);

        /// <summary>
        /// Validates the rows that already hold items, then appends count + 1 blank rows, because
        /// the loop bound is inclusive. The default count is RowsCount, giving 31 rows.
        /// </summary>
        private void FillEmptyRows(int? count = null)
        {
            foreach (var item in InventoryAdjustments)
            {
                if (!item.IsEmptyItem)
                {
                    item.Validate();
                }
            }

            var rowsCount = count ?? RowsCount;
            var inventoryAdjustmentViewModelItemsCount = InventoryAdjustments.Count;
            // Runs from the current size to size + count inclusive: with 10 rows and count 30, i
            // runs from 10 to 40, adding 31 rows.
            for (var i = inventoryAdjustmentViewModelItemsCount; i <= rowsCount + inventoryAdjustmentViewModelItemsCount; i++)
            {
                AddNewEmptyItem();
            }
        }
        #endregion

        /// <summary>
        /// Snapshot taken only when leaving edit mode. Each non-blank row is copied into a new row
        /// view model with its item, new quantity and memo. The current account and date are saved
        /// as well.
        /// </summary>
        private void StoreCurrentEditableState()
        {
            _editInventoryAdjustmentItem = _selectedInventoryAdjustmentItem;
            _newInventoryAdjustments = new ObservableRangeCollection<InventoryAdjustmentItemViewModel>();
            foreach (var item in _inventoryAdjustments.Where(x => !x.IsEmptyItem).ToArray())
            {
                var newItem = DependencyLocatorBase.Initialize<InventoryAdjustmentItemViewModel>();
                newItem.ParentViewModel = this;
                // The copies are flagged as blank rows.
                newItem.IsEmptyItem = true;
                newItem.SupportNegativeInventory = SupportNegativeInventory;
                newItem.SelectedItem = item.SelectedItem;
                newItem.NewQty = item.NewQty;
                newItem.Memo = item.Memo;
                _newInventoryAdjustments.Add(newItem);
            }

            _newSelectedAccount = _selectedAccount;
            _newAdjustmentDate = _adjustmentDate;
        }

        /// <summary>
        /// Turns one stored adjustment row into a grid row, filling it without triggering
        /// recalculation. Stock, allocation, quantities, units, packing and creator come from the
        /// stored row.
        /// </summary>
        private InventoryAdjustmentItemViewModel Map(InventoryAdjustmentShortModel model)
        {
            var item = DependencyLocatorBase.Initialize<InventoryAdjustmentItemViewModel>();
            // Each mapped row is added to the suppressed list, and ReleaseSuppressedViewModels
            // later releases it with the rest.
            _suppressViewModelManager.AddSuppressedViewModel(item);
            var itemShortModel = new InventoryAdjustmentItemModel()
            {
                Id = model.ItemId,
                ItemCost = model.ItemCost,
                Description = model.ItemDescription,
                Qty = (decimal?)model.QtyOnHand,
                Name = model.ItemName,
                Allocated = model.Allocated,
                OriginalAvarageItemCost = model.OriginalAvarageItemCost,
                OriginalValue = model.OriginalValue,
                UnitOfMeasure = model.UnitOfMeasure,
                Channels = model.Channels,
                SKUNumber = model.SKUNumber,
                IsImport = model.IsImport,
                UnitOfMeasureSetId = model.UnitOfMeasure?.UnitOfMeasureSetId
            };

            item.SupportNegativeInventory = SupportNegativeInventory;
            item.ParentViewModel = this;

            item.SetItemWithoutCalculation(itemShortModel);
            item.SetLocation(model.InventoryLocation);
            item.SelectedSyncAdjustmentQBType = model.SyncAdjustmentQbType;
            item.Items = new ObservableRangeCollection<InventoryAdjustmentItemModel>(new[] { itemShortModel });
            item.NewQty = (decimal?)model.NewQty;
            item.TotalQtyInStock = model.TotalQtyInStock;
            item.AvailableInStock = itemShortModel.Qty;
            item.Allocated = (decimal?)itemShortModel.Allocated;
            item.QtyDifference = (decimal?)model.QtyDifference;
            // Zero units per case or zero cases are treated as unset and passed as null.
            item.SetUnitPerCase(model.UnitPerCase == 0 ? null : model.UnitPerCase);
            item.SetNumberOfCases(model.NumberOfCases == 0 ? null : model.NumberOfCases);
            item.Memo = model.Memo;
            item.CreatorId = model.CreatorId;
            item.CreatorName = model.CreatorName;
            item.ItemCost = (decimal?)model.ItemCost;
            item.PackingItems = model.PackingItems?.ToList();
            item.IsEmptyItem = false;
            item.ExpirationDate = model.ExpirationDate;

            item.SetCartonCBMRuleWithoutCalculation(model.CartonCBMRule);
            item.SetUnitOfMeasureWithoutCalculation(model.UnitOfMeasure);
            item.CanUseUnitsOfMeasure = model.UnitOfMeasure != null;

            // The import flag is cleared on the row's selected item after all fields are set.
            item.SelectedItem.IsImport = false;
            return item;
        }

        /// <summary>
        /// Enables LoadMoreCommand until a search page comes back empty.
        /// </summary>
        private bool CanLoadMoreItems() => _hasMoreSearchItems;

        /// <summary>
        /// Warehouse lookup paging: Skip 0 replaces the list, later pages append, and an empty page
        /// reports no more results.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var result = await _warehouseService.Search(filter.GetNameFilter());

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                Warehouses.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Opens the warehouse editor as a new warehouse prefilled with the typed name. If the
        /// dialog returns true with a warehouse, that warehouse becomes the screen's warehouse.
        /// </summary>
        private void AddNewWarehouse(string name)
        {
            // Setting "Id" to null makes the editor open empty rather than an existing warehouse.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowWarehouseEdit();
            if (result.Result.HasValue && result.Result.Value)
            {
                if (result.HasOutputResult<WarehouseDto>())
                {
                    Warehouse = result.GetOutputResult<WarehouseDto>();
                }
            }
        }

        /// <summary>
        /// Reloads stock figures for the warehouse, passing each non-blank row's item id with its
        /// unit id. A null warehouse is passed as null.
        /// </summary>
        private async Task UpdateItemsByWarehouse()
        {
            var items = InventoryAdjustments.Where(x => !x.IsEmptyItem && x.SelectedItem?.Id != null).ToList();

            var inputs = items.Select(x => new KeyValuePair<long, long?>(x.SelectedItem.Id.Value, x.SelectedItem.UnitOfMeasure?.Id)).ToList();

            var result = await _itemService.LoadItemInStockQty(inputs, Warehouse?.Id);

            foreach (var item in items)
            {
                // Matched by item id only, so rows of the same item get the first result. A row
                // without a match receives null.
                var foundItem = result.FirstOrDefault(x => x.Id == item.SelectedItem.Id);
                item.ApplyNewWarehouseInfo(foundItem);
            }
        }

        /// <summary>
        /// Opens the linked transaction by its business object type and id.
        /// </summary>
        private void OpenOrder(INameModel order)
        {
            _transactionNavigationHelper.OpenTransaction(order.BusinessObjectType, order.Id);
        }

        /// <summary>
        /// Source first, then logs; both read the current pick and the rows.
        /// </summary>
        private async Task AdjustmentItemChanged()
        {
            await LoadAdjustmentSource();
            await LoadAdjustmentLogs();
        }

        /// <summary>
        /// Shows orders allocated for the row's item, unit, warehouse and location; the row must
        /// have an item id.
        /// </summary>
        private void ShowAllocatedOrdersPanel(InventoryAdjustmentItemViewModel item)
        {
            var allocatedOrdersPanel = AllocatedOrdersPanelViewModel;

            allocatedOrdersPanel.Show(new AllocatedOrdersPanelInitModel()
            {
                ItemId = item.SelectedItem.Id.Value,
                UnitOfMeasureId = item.SelectedUnitOfMeasure?.Id,
                WarehouseId = Warehouse?.Id,
                InventoryLocationId = item.SelectedLocation?.Id
            });
        }

        /// <summary>
        /// Destroys the allocated-orders panel and drops the reference before base cleanup, so it
        /// is destroyed only once.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (AllocatedOrdersPanelViewModel != null)
            {
                AllocatedOrdersPanelViewModel.Destroy();
                AllocatedOrdersPanelViewModel = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// Moves every ticked non-blank row to the location of the given row, but only if all other
        /// ticked rows have stock there. Stock here means available or unallocatable quantity above
        /// zero. If any row lacks it, a message is shown and no row changes.
        /// </summary>
        public async Task BulkChangeLocation(InventoryAdjustmentItemViewModel vm)
        {

            // The source row is left out of the check, since it already uses that location.
            var itemIds = InventoryAdjustments.Where(x => x.Selected && x != vm && !x.IsEmptyItem).Select(x => new KeyValuePair<long, long>(vm.SelectedLocation.Id.Value, x.SelectedItem.Id.Value)).ToList();
            var locations = await _inventoryLocationService.LoadLocationForItemByIds(itemIds);
            var itemsWithStock = locations.Where(x => x.AvailableInStock > 0 || x.AvailableToUnallocate > 0).ToList();

            // Comparing counts means one item without stock blocks the whole move.
            if (itemIds.Count != itemsWithStock.Count)
            {
                _messageDialog.Show("Not all items have available qty on selected location.");

                return;
            }

            foreach (var item in InventoryAdjustments.Where(x => x.Selected && !x.IsEmptyItem))
            {
                var locationEditIdx = item.EditLocationSearch.FindIndex(c => c.ItemId == item.SelectedItem.Id);

                // Rows whose location did not change keep their existing entries.
                if (item.SetLocation(vm.SelectedLocation))
                {
                    if (locationEditIdx > -1)
                    {
                        // When the row sends its quantity by difference, the difference is saved
                        // before the location entry is replaced and put back afterwards.
                        decimal? qtyDifferenceTemp = item.SendQtyToItemByDifference ? item.QtyDifference : null;

                        item.EditLocationSearch[locationEditIdx] =
                            itemsWithStock.First(l => l.ItemId == item.SelectedItem.Id);

                        if (qtyDifferenceTemp != null)
                        {
                            item.QtyDifference = qtyDifferenceTemp;
                        }
                    }

                    RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Copies one new quantity to every ticked non-blank row and refreshes each row's bindings.
        /// </summary>
        public void BulkChangeNewQty(decimal? qty)
        {
            var items = InventoryAdjustments.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Any())
            {
                foreach (var item in items)
                {
                    item.NewQty = qty;
                    item.RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Copies one quantity difference to every ticked non-blank row after the bulk difference
        /// field loses focus.
        /// </summary>
        public void BulkQtyDifferenceFocusOut(decimal? qtyDifference)
        {
            var items = InventoryAdjustments.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Any())
            {
                foreach (var item in items)
                {
                    item.QtyDifference = qtyDifference;
                    item.RaisePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Pages the adjustment type dictionary with the caller's sort. Skip 0 replaces the list
        /// and later pages append; the return value reports whether the page had entries.
        /// </summary>
        private async Task<bool> SearchAdjustmentTypes(SearchFilterModel filter)
        {
            var result =
                await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
                {
                    DictionaryType = DynamicDictionaryType.InventoryAdjustmentType,
                    Name = filter.Search,
                    OrderBy = filter.OrderBy,
                    OrderDirection = filter.OrderDirection,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            if (filter.Skip == 0)
            {
                AdjustmentTypes = new ObservableRangeCollection<DynamicDictionaryItemDto>(result);
            }
            else
            {
                AdjustmentTypes.AddRange(result);
            }

            return result.Count > 0;
        }

        /// <summary>
        /// A blank or missing row never allows lots. In view mode the row needs stored lots that
        /// are not case allocations. In edit mode it must pass validation.
        /// </summary>
        private bool CanShowAddLot()
        {
            if (SelectedInventoryAdjustmentItem == null || SelectedInventoryAdjustmentItem.IsEmptyItem)
            {
                return false;
            }

            if (IsView)
            {
                // Case allocations are not lots, so they are left out of the count.
                var items = SelectedInventoryAdjustmentItem
                    .PackingItems?
                    .Where(x => !x.IsCaseAllocation())
                    .ToList();

                return items != null && items.Count > 0;
            }

            // Validate runs each time the command checks whether it can execute, so it also
            // refreshes the row's errors.
            var val = SelectedInventoryAdjustmentItem.Validate();
            if (val != ValidationResult.Successful)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shortcut for the current row; rows that cannot show lots are ignored.
        /// </summary>
        private void ShowAddLotInternal()
        {
            if (SelectedInventoryAdjustmentItem == null || SelectedInventoryAdjustmentItem?.CanShowLots == false)
            {
                return;
            }

            ShowAddLots(SelectedInventoryAdjustmentItem);
        }

        /// <summary>
        /// Opens the receiving dialog for one row's lots and replaces the row's packing items with
        /// the dialog result on OK. Returns false when nothing was opened or applied. A second call
        /// while the dialog is running is refused through the command execution manager.
        /// </summary>
        public bool ShowAddLots(InventoryAdjustmentItemViewModel model)
        {
            if (model == null || model?.CanShowLots == false)
            {
                return false;
            }
            // Prevent duplicate execution
            if (!string.IsNullOrEmpty(nameof(ShowAddLotCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(ShowAddLotCommand))) return false;
            try
            {
                // Marked running inside the try, so the finally below always clears it.
                _commandExecutionManager.SetCommandRunning(nameof(ShowAddLotCommand));

                var items = model?
                    .PackingItems?
                    .Where(x => !x.IsCaseAllocation())
                    .ToList();

                // A viewed row without lots has nothing to show.
                if (IsView && (items == null || items.Count == 0))
                {
                    return false;
                }

                // Inputs are handed to the dialog through ViewParams: current lots, warehouse,
                // edit permission and total units. The dialog also gets the location, whether the
                // adjustment removes stock, expiry, item, row number and package rule.
                ViewParams["InputModel"] = items?.Select(x => (PackingItemBase)x).ToList();
                ViewParams["WarehouseId"] = Warehouse?.Id;
                ViewParams["CanEdit"] = !IsView;
                ViewParams["TotalUnits"] = model.QtyDifference;
                ViewParams["InventoryLocationId"] = model.SelectedLocation?.Id;
                ViewParams["NegativeAdjustment"] = model.QtyDifference < 0;
                ViewParams["ExpirationDate"] = model.ExpirationDate;
                ViewParams["ItemId"] = model.SelectedItem?.Id;
                ViewParams["RowNumber"] = model.RowOrderNumber;
                ViewParams["PackageRule"] = model.SelectedCartonCBMRule;

                // Any result but OK, including a closed or missing dialog, leaves the row
                // unchanged.
                var result = _navigationExplorer.ShowManageReceivingDialog()?.GetOutputResult<MessageBoxResult>();

                if (result != MessageBoxResult.OK) return false;

                var receivingResult = ViewParams.Get<List<PackingItemBase>>("OutputParameter");
                // The dialog's items are deep-cloned into the adjustment packing type; the row's
                // items are replaced only when a result list came back.
                var inventoryAdjustmentPackingItems = receivingResult.DeepClone<List<PackingItemBase>, List<InventoryAdjustmentPackingItemDto>>();

                if (receivingResult != null)
                {
                    model.PackingItems = inventoryAdjustmentPackingItems;
                }

                // Lot number, the lot quantity error and lot availability are re-raised so the
                // grid shows the new lots.
                model.RaisePropertyChanged(() => model.LotNumber);
                model.RaisePropertyChanged(() => model.ShowLotsQtyError);
                model.RaisePropertyChanged(() => model.CanShowLots);
            }
            finally
            {
                _commandExecutionManager.SetCommandFinished(nameof(ShowAddLotCommand));
            }
            return true;
        }

        /// <summary>
        /// QuickBooks mode checks the purchase-manage role; other modes check the view-manage role.
        /// The bool argument only matches the messenger callback signature.
        /// </summary>
        private void InitPermissions(bool args = false)
        {
            CanManageInventoryAdjustment = _securityManager.CurrentUser.Roles.Contains(_appConfig.AppMode == ApplicationMode.QuickBooks
                ? UserRoles.InventoryAdjustmentPurchaseManage
                : UserRoles.InventoryAdjustmentViewManage);
        }

        /// <summary>
        /// Rounds up each ticked non-blank row.
        /// </summary>
        private void BulkRoundUp()
        {
            var items = InventoryAdjustments.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            if (items.Any())
            {
                foreach (var item in items)
                {
                    item.Roundup();
                }
            }
        }

        /// <summary>
        /// Requires carton use and at least one ticked non-blank row.
        /// </summary>
        private bool CanBulkRoundUp()
        {
            var items = InventoryAdjustments.Where(x => !x.IsEmptyItem && x.Selected).ToList();
            return UseCartons && items.Any();
        }

        /// <summary>
        /// After a quantity edit, either rounds the row up when cartons and automatic round-up are
        /// on, or copies the quantity to all ticked rows when this row is ticked. It then opens the
        /// lot dialog once if the lots no longer match the quantity.
        /// </summary>
        private async Task<bool> QtyLostFocus(InventoryAdjustmentItemViewModel item)
        {
            // Lost-focus events the helper flags are ignored.
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus()) return false;

            if (UseCartons && AutomaticallyRoundUpQty && !item.IsEmptyItem)
            {
                // The short delay lets the edited value settle in the row before it is rounded.
                await Task.Delay(250);
                item.Roundup();
            }
            else if (item.Selected)
            {
                // Only ticked rows spread their quantity; the round-up path never does.
                BulkChangeNewQty(item.NewQty);
            }

            // The flag is cleared before opening the dialog, so the dialog is offered once per
            // quantity change.
            if (item.ShowLotsQtyError && item.CanShowLots && item.CheckLotsAfterChangeQty)
            {
                item.CheckLotsAfterChangeQty = false;
                ShowAddLots(item);
            }

            return true;
        }

        /// <summary>
        /// Both case columns need the Pos display option in form builder settings and the company's
        /// ItemUseCasesOnMobile flag; missing settings count as hidden.
        /// </summary>
        private bool ShowUnitPerCaseColumn() =>
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Pos)
            ?? false) && ItemUseCasesOnMobile;

        private bool ShowNumOfCasesColumn() => 
            (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Pos)
            ?? false) && ItemUseCasesOnMobile;
        
        /// <summary>
        /// Same role check as the Item Cost column.
        /// </summary>
        private bool ShowItemCostColumn() =>
            _securityManager.CurrentUser.Roles.Contains(UserRoles.SalePriceLessThanCost);
        /// <summary>
        /// Waits 50 ms and then refreshes the view on the captured synchronization context, so the
        /// refresh happens on the thread that called it.
        /// </summary>
        private async Task RefreshView()
        {
            await Task.Delay(50).ContinueWith(
                e =>
                {
                    OrderItemsView.Refresh();
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Decides which rows the grid shows. With no query and no invalid-only flag, everything is
        /// shown, and blank rows are always shown. Otherwise a row passes when the query is found,
        /// ignoring case, in its item name, description or SKU. With the invalid-only flag set, it
        /// must also be invalid. Query "bolt" matches name "Hex Bolt".
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (string.IsNullOrEmpty(SearchItemsQuery) && !ShowOnlyNotValidItems)
            {
                return true;
            }

            bool itemNameCondition = true;
            bool descriptionCondition = true;
            bool skuCondition = true;
            bool valid = true;

            if (obj is InventoryAdjustmentItemViewModel inventoryAdjustment)
            {
                // Blank rows stay visible, so new items can still be entered while filtering.
                if (inventoryAdjustment.IsEmptyItem)
                {
                    return true;
                }

                // Each field counts as a miss when it is empty; a row with no name, description or
                // SKU never matches a query.
                if (!string.IsNullOrEmpty(SearchItemsQuery))
                {
                    if (string.IsNullOrEmpty(inventoryAdjustment.SelectedItem?.Name) || !inventoryAdjustment.SelectedItem.Name.ToUpperInvariant().Contains(SearchItemsQuery.ToUpperInvariant()))
                    {
                        itemNameCondition = false;
                    }
                    if (string.IsNullOrEmpty(inventoryAdjustment.Description) || !inventoryAdjustment.Description.ToUpperInvariant().Contains(SearchItemsQuery.ToUpperInvariant()))
                    {
                        descriptionCondition = false;
                    }
                    // SKU
                    if (string.IsNullOrEmpty(inventoryAdjustment.SKUNumber) || !inventoryAdjustment.SKUNumber.ToUpperInvariant().Contains(SearchItemsQuery.ToUpperInvariant()))
                    {
                        skuCondition = false;
                    }
                }

                // IsValid is evaluated here for each non-blank row on every refresh.
                if (ShowOnlyNotValidItems)
                {
                    valid = inventoryAdjustment.IsValid() != true;
                }
            }

            // Objects that are not rows keep all conditions true and are shown.
            return (itemNameCondition || descriptionCondition || skuCondition) && valid;
        }

        /// <summary>
        /// Loads all stored rows of one adjustment (id 0 when null) and shows them in view mode.
        /// The first row is used as the header for date, account, warehouse and number. The busy
        /// indicator is handled here only when showLoading is true.
        /// </summary>
        private async Task<bool> InitViewOrder(long? id, bool showLoading)
        {
            if (showLoading)
            {
                this.Wait();
            }

            // Every returned row belongs to the adjustment; the first one supplies the header
            // values.
            var models = await _inventoryAdjustmentService.Get(id ?? 0);
            _selectedSearchInventoryAdjustmentItem = models.FirstOrDefault();

            // The draft is snapshotted only when coming from edit mode, so switching between
            // stored adjustments keeps the original draft.
            if (!_isView)
            {
                StoreCurrentEditableState();
            }

            _isView = true;
            _inventoryAdjustments.Clear();
            // Rows are shown in BatchIndex order, and the last mapped row becomes the current row.
            foreach (var model in models.OrderBy(x => x.BatchIndex))
            {
                _selectedInventoryAdjustmentItem = Map(model);
                _inventoryAdjustments.Add(_selectedInventoryAdjustmentItem);
            }
            if (_selectedSearchInventoryAdjustmentItem != null)
            {
                _adjustmentDate = _selectedSearchInventoryAdjustmentItem.Date;
                // The account is replaced only when the stored adjustment has one; otherwise the
                // previous account stays.
                if (_selectedSearchInventoryAdjustmentItem.AccountId.HasValue)
                    _selectedAccount = new ChartOfAccountShortInfoDto()
                    {
                        Id = _selectedSearchInventoryAdjustmentItem.AccountId.Value,
                        Name = _selectedSearchInventoryAdjustmentItem.AccountName
                    };
                _warehouse = _selectedSearchInventoryAdjustmentItem.Warehouse;
                Number = _selectedSearchInventoryAdjustmentItem.Number;
                if (InventoryAdjustmentSource != null)
                {
                    InventoryAdjustmentSource.SelectedSearchInventoryAdjustmentItem = _selectedSearchInventoryAdjustmentItem;
                    InventoryAdjustmentSource.LoadSourceName().Forget();
                }
            }

            // Location info loads in the background, after the rows are in place.
            SearchLocations().Forget();
            RaisePropertiesChanged();

            // Not reached if loading throws, so with showLoading the indicator then stays on.
            if (showLoading)
            {
                this.Wait(false);
            }

            return true;
        }
    }
}
