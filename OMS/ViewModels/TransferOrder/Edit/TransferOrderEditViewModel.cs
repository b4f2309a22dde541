/*
 * Backs the screen that edits a transfer order, which moves stock from a source warehouse
 * (WarehouseFrom) to a target warehouse (WarehouseTo). The constructor stores the injected
 * services, attaches the side panels and subscribes to their Saved events. Each command property
 * is bound to a private method here, sometimes with a can-execute predicate. The rows live in
 * OrderItems, where rows flagged IsEmptyItem are placeholders rather than real lines, and most row
 * commands skip them. Lines arrive from the marker wizard, an Excel upload, copy and paste, or
 * bulk item creation, and each slow service call runs between Wait() and Wait(false) in a
 * try/finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Helpers.Report;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Common.Models.Enums;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.Managers;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.TransferOrder.Edit
{
    public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>,
        IContainsMarkerDetailedPanel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<TransferOrderModel>
    {
        /// <summary>
        /// Clipboard for the copy and paste commands. CopyLineItem fills it with a copy whose Id is
        /// null. PasteLineItem never inserts it directly; it inserts a new copy each time.
        /// </summary>
        private TransferOrderItemModel _savedItem;

        #region Services

        private readonly TransferOrderService _transferOrderService;
        private readonly TransferOrderPrintService _transferOrderPrintService;
        private readonly TransferOrder3PlPrintService _transferOrder3PlPrintService;

        private readonly WarehouseService _warehouseService;

        private readonly MessageDialog _messageDialog;

        private readonly ItemService _itemService;
        private readonly ItemReceiptService _itemReceiptService;

        private readonly NavigationExplorer _navigationExplorer;

        private readonly TransferOrderInitManager _transferOrderInitManager;

        private readonly DialogHelper _dialogHelper;

        private readonly SecurityManager _securityManager;

        private readonly ShipOrderService _shipOrderService;

        private readonly ZoneService _zoneService;

        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        private readonly ReportsPrintService _reportsPrintService;

        private readonly ISuppressViewModelManager _suppressViewModelManager;

        private readonly IExcelHelper _excelHelper;

        private readonly TransferOrderItemService _transferOrderItemService;

        private readonly DynamicDictionaryService _dynamicDictionaryService;

        private readonly CompanySettingsProvider _companySettingsProvider;

        #endregion

        private ObservableRangeCollection<WarehouseDto> _toWarehouses;

        private ObservableRangeCollection<WarehouseDto> _fromWarehouses;
        private ObservableRangeCollection<NameDto> _zones = new();

        private bool _hasUom;

        private TransferOrderItemViewModel _selectedItem;

        private ICollectionView _itemsView;

        private string _itemSearch;

        private TransactionPanelViewModel _transactionPanel;

        // ReSharper disable once CollectionNeverQueried.Local // Is used
        private readonly IList<ActionModel> _actions = new List<ActionModel>();

        private bool _selectedAll;
        private bool _canEditUnitPerCaseOnTransferOrder;
        private string _searchQuery;
        private ObservableRangeCollection<TransferOrderItemStatus> _itemStatuses;
        private TransferOrderItemStatus? _selectedItemStatus;
        private bool _canChangeWarehouse;
        private bool _hasReceivedQty;
        private bool _hasShippedQty;
        private bool _useCartons;
        private bool _usePallets;
        private bool _canSearchItems;

        #region Constructors
        /// <summary>
        /// Base services go to the base class, and the rest are kept in fields. The side panels are
        /// assigned to properties, and this view model subscribes to the Saved events of the
        /// transfer request, bulk add and actions panels.
        /// </summary>
        public TransferOrderEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            TransferOrderService transferOrderService,
            TransferOrderPrintService transferOrderPrintService,
            TransferOrder3PlPrintService transferOrder3PlPrintService,
            WarehouseService warehouseService,
            MessageDialog messageDialog,
            ItemService itemService,
            ItemReceiptService itemReceiptService,
            NavigationExplorer navigationExplorer,
            TransferOrderInitManager transferOrderInitManager,
            TransferOrderActionsManagerPanelViewModel transferOrderActionsManagerPanelViewModel,
            AttachFilesListViewModel attachFilesListViewModel,
            UserOrderActivityService userOrderActivityService,
            TransferRequestsListDetailedPanelViewModel transferRequestsListDetailedPanelViewModel,
            IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
            DialogHelper dialogHelper,
            SaleOrderMarkerWizardPanelViewModel saleOrderMarkerWizardPanelViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            ColumnSelectorViewModel columnSelector,
            SecurityManager securityManager,
            TransferBulkAddItemsDetailedPanelViewModel itemListDetailedPanelViewModel,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            ShipOrderService shipOrderService,
            ZoneService zoneService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            OrderAllocationOrderPanelViewModel orderAllocationPanelViewModel,
            ReportsPrintService reportsPrintService,
            ISuppressViewModelManager suppressViewModelManager,
            IExcelHelper excelHelper,
            TransferOrderItemService transferOrderItemService,
            DynamicDictionaryService dynamicDictionaryService,
            CompanySettingsProvider companySettingsProvider
        ) : base(validationManager,
            viewParams,
            navigationManager,
            messenger,
            userOrderActivityService,
            transactionNavigationHelper,
            updateOrderItemRowNumberHelper)
        {
            _transferOrderService = transferOrderService;
            _transferOrderPrintService = transferOrderPrintService;
            _transferOrder3PlPrintService = transferOrder3PlPrintService;
            _warehouseService = warehouseService;
            _messageDialog = messageDialog;
            _itemService = itemService;
            _itemReceiptService = itemReceiptService;
            _navigationExplorer = navigationExplorer;
            _transferOrderInitManager = transferOrderInitManager;
            _dialogHelper = dialogHelper;
            _reportsPrintService = reportsPrintService;
            _suppressViewModelManager = suppressViewModelManager;
            _excelHelper = excelHelper;
            _transferOrderItemService = transferOrderItemService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _companySettingsProvider = companySettingsProvider;
            _securityManager = securityManager;
            _zoneService = zoneService;
            _formBuilderSettingsManager = formBuilderSettingsManager;

            TransferRequestsListDetailedPanelViewModel = transferRequestsListDetailedPanelViewModel;
            // The panel calls TransferRequestsListDetailedPanelViewModel_Saved on this view model
            // whenever it saves.
            TransferRequestsListDetailedPanelViewModel.Saved.Add(TransferRequestsListDetailedPanelViewModel_Saved);

            SaleOrderMarkerWizardPanelViewModel = saleOrderMarkerWizardPanelViewModel;
            // The wizard needs this parent reference to reach this view model, which implements
            // IContainsMarkerDetailedPanel and receives results through MarkerDetailedPanelSave.
            SaleOrderMarkerWizardPanelViewModel.ParentViewModel = this;

            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;

            ItemListDetailedPanelViewModel = itemListDetailedPanelViewModel;
            _shipOrderService = shipOrderService;
            ItemListDetailedPanelViewModel.Saved.Add(ItemListDetailedPanelViewModel_Saved);

            AttachFilesList = attachFilesListViewModel;

            TransferOrderActionsManagerPanelViewModel = transferOrderActionsManagerPanelViewModel;
            TransferOrderActionsManagerPanelViewModel.Saved.Add(TransferOrderActionsManagerPanelViewModel_Saved);

            // OrderItems starts as an empty collection, so row commands and can-execute checks
            // have a list to query before any lines are loaded.
            OrderItems = new ObservableRangeCollection<TransferOrderItemViewModel>();
            _itemStatuses = new ObservableRangeCollection<TransferOrderItemStatus>();

            ColumnSelector = columnSelector;

            OrderAllocationPanelViewModel = orderAllocationPanelViewModel;
            // The allocation panel is given the same transfer order service instance that this
            // view model uses.
            OrderAllocationPanelViewModel.Service = transferOrderService;
        }

        #endregion

        /// <summary>
        /// Each command property passes an expression naming itself to GetCommand or
        /// GetAsyncCommand, together with the method to run and, where given, a predicate that
        /// enables it.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> CreateReceiptCommand => GetAsyncCommand(() => CreateReceiptCommand, LoadItemReceiptCommand, CanCreateReceipt);

        /// <summary>
        /// Quick save is enabled by the same CanSave check as a normal save, called with a null
        /// argument.
        /// </summary>
        public SimpleAsyncDelegateCommand QuickSaveCommand => GetAsyncCommand(() => QuickSaveCommand, QuickSave, () => CanSave(null));

        public AsyncDelegateCommand<SearchFilterModel> SearchFromWarehousesCommand => GetAsyncCommand(() => SearchFromWarehousesCommand, SearchFromWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchToWarehousesCommand => GetAsyncCommand(() => SearchToWarehousesCommand, SearchToWarehouses);

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

        #region Commands
        public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete);

        public AsyncDelegateCommand<BaseChildControl> CloseOrderCommand => GetAsyncCommand(() => CloseOrderCommand, (BaseChildControl window) => CloseOrder(window));

        public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteOrderItem, CanDeleteItem);

        /// <summary>
        /// CopyLineItem takes an optional line model parameter. When it is null, the selected row
        /// is copied instead.
        /// </summary>
        public DelegateCommand CopyLineItemCommand => GetCommand<DelegateCommand, TransferOrderItemModel>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem);

        public DelegateCommand PasteLineItemCommand => GetCommand(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem);

        public DelegateCommand InsertEmptyItemCommand => GetCommand(() => InsertEmptyItemCommand, InsertEmptyItem, CanInsertEmptyItem);

        public DelegateCommand ConvertToDraftCommand => GetCommand(() => ConvertToDraftCommand, ConvertToDraft);

        public DelegateCommand ShowItemMarkerWizardCommand => GetCommand(() => ShowItemMarkerWizardCommand, ShowItemMarkerWizard, CanShowItemMarkerWizard);

        public DelegateCommand ShowAllocationCommand => GetCommand(() => ShowAllocationCommand, ShowAllocation);

        /// <summary>
        /// Bulk round up is enabled only when the order uses cartons.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCartons);

        public AsyncDelegateCommand<TransferOrderItemViewModel> RoundUpItemCommand => GetAsyncCommand(() => RoundUpItemCommand, RoundUpItem);

        public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, TransferOrderItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

        public SimpleAsyncDelegateCommand BulkCreateCommand => GetAsyncCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);
        #endregion

        #region IContainsMarkerDetailedPanel interface

        /// <summary>
        /// Receives the marker wizard result. With cartons, the wizard items are sent to the
        /// service to be converted into carton lines. Without cartons, they are added as ordinary
        /// lines through AddItemsFromModelAsync. The method is async void, so callers cannot await
        /// it.
        /// </summary>
        public async void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model)
        {
            if (UseCartons)
            {
                // Only the first marker entry of each wizard item is sent. The warehouse id comes
                // from WarehouseFrom and becomes 0 if that id is null.
                var input = new MarkeredOrdersToCartonInputModel
                {
                    WarehouseId = ((BaseDto)WarehouseFrom).Id.GetValueOrDefault(),
                    Items = model.Items
                        .Select(item => new ProductionRequestItemMarkeredItemModel
                        {
                            Marker = item.Marker,
                            MarkerEntry = item.MarkerEntries.FirstOrDefault(),
                            MarkerAdjustment = item.MarkerAdjustment,
                            RollInput = item.RollInput,
                            Item = item.CurrentItem,
                            MultiSize = item.CurrentMultiSize,
                            Warehouse = item.CurrentWarehouse,
                            Color = item.SelectedColor
                        })
                        .ToList()
                };

                // The carton path replaces the existing lines only when the service returns at
                // least one carton line; otherwise the current lines are kept and only the total
                // is recomputed.
                var markeredOrdersToCartonModel = await _transferOrderService.GetCartonsFromMarkeredOrders(input);
                if (markeredOrdersToCartonModel?.TransferOrderItemWithCartonModel?.Any() == true)
                {
                    // The existing lines are removed before the carton lines are added, so this
                    // path replaces the grid instead of appending to it.
                    ClearItems();
                    foreach (var transferOrderItemWithCartonModel in markeredOrdersToCartonModel.TransferOrderItemWithCartonModel)
                    {
                        // A fixed carton pack sets Qty to pack size times carton count. For
                        // example, Fixed 12 and CartonQty 3 give Qty 36.
                        if (transferOrderItemWithCartonModel.CartonPack.Fixed.HasValue)
                        {
                            transferOrderItemWithCartonModel.Qty = transferOrderItemWithCartonModel.CartonPack.Fixed.Value * transferOrderItemWithCartonModel.CartonQty;
                        }

                        // This check runs second, so a ship case pack value overrides the fixed
                        // pack result. For example, 10 with CartonQty 3 gives Qty 30, even if
                        // Fixed was also set.
                        if (transferOrderItemWithCartonModel.ShipCasePackMarkerItem.HasValue)
                        {
                            transferOrderItemWithCartonModel.Qty = transferOrderItemWithCartonModel.ShipCasePackMarkerItem.Value * transferOrderItemWithCartonModel.CartonQty;
                        }

                        // SizeOrdered is set from NetShip before the model is initialised and
                        // turned into a row.
                        transferOrderItemWithCartonModel.SizeOrdered = transferOrderItemWithCartonModel.NetShip;

                        // The line is built from the model once its async initialisation finishes.
                        // The item is then set on the new row, and CalculateCasesByQty derives the
                        // case count from the Qty computed above.
                        var item = await transferOrderItemWithCartonModel.AsyncInitModel;
                        TransferOrderItemViewModel itemViewModel = AddNewItem(item);
                        await itemViewModel.SetItemInternal(item.Item);
                        itemViewModel.CalculateCasesByQty();
                    }
                }

                UpdateTotal();
            }
            else
            {
                // In the non-carton path, the wizard items are passed through unchanged with the
                // false flag.
                await AddItemsFromModelAsync(model.Items, false);
            }
        }

        #endregion

        #region Item list

        #region Delete command

        /// <summary>
        /// Deletes the whole order after the user confirms with Yes; any other answer returns at
        /// once. This is async void, so the caller does not wait for it to finish.
        /// </summary>
        private async void Delete()
        {
            if (DependencyLocatorBase.Resolve<AlertHelper>()
                    .Question("Delete", $"Are you sure that you want to delete 'TO# {Model.Number}'?") != MessageBoxResult.Yes)
                return;

            try
            {
                Wait();

                // The delete goes to the service by id, with 0 used if the model has no id.
                await _transferOrderService.Delete(Model.Id.GetValueOrDefault());
                // A LoadTransferOrders message carrying the order id is broadcast after the delete
                // so that listeners can reload.
                Messenger.Send(EventMessageTypes.LoadTransferOrders, Model.Id.GetValueOrDefault());

                // The owning window is closed, and the quick view and marker wizard popups are
                // closed as well.
                NavigationManager.CloseOwnerByViewModel(this);
                ItemQuickViewDetailedPanel?.OnClosePopup();
                SaleOrderMarkerWizardPanelViewModel?.OnClosePopup();
            }
            finally
            {
                // The busy indicator is cleared even if the delete call throws.
                Wait(false);
            }
        }

        #endregion

        #region DeleteItem command
        /// <summary>
        /// Placeholder rows cannot be deleted; only a selected real row enables the command.
        /// </summary>
        private bool CanDeleteItem()
        {
            return SelectedItem != null && !SelectedItem.IsEmptyItem;
        }
        #endregion

        #region Insert Empty item command

        /// <summary>
        /// Inserts a placeholder row before the selected real row. If a placeholder is selected, it
        /// goes before the last real row instead. For example, with rows A, B, C and a placeholder:
        /// selecting B inserts at index 1, and selecting the placeholder inserts at index 2, before
        /// C.
        /// </summary>
        private void InsertEmptyItem()
        {
            if (SelectedItem != null)
            {
                // CanInsertEmptyItem enables the command only for a selected real row, so the
                // last-real-row fallback is reached only when this method is called directly.
                int index = OrderItems.IndexOf(!SelectedItem.IsEmptyItem ? SelectedItem : OrderItems.LastOrDefault(x => !x.IsEmptyItem));

                var newItemModel = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
                newItemModel.Model = new TransferOrderItemModel();
                // Marking the row as empty is what makes the delete, copy and round-up commands
                // ignore it.
                newItemModel.IsEmptyItem = true;
                newItemModel.ParentViewModel = this;
                OrderItems.Insert(index, newItemModel);
                SelectedItem = newItemModel;

                // Row numbers are recalculated because every row after the insert point has moved
                // down by one.
                UpdateItemIndexes();
            }
        }

        private bool CanInsertEmptyItem()
        {
            return SelectedItem != null && !SelectedItem.IsEmptyItem;
        }

        #endregion

        #region Paste command

        public void PasteLineItem()
        {
            // Pasting uses the same position rule as inserting an empty row. SelectedItem is not
            // null-checked here; CanPasteLineItem checks that a copy exists and a row is selected.
            // With no real row, the line is inserted at the top.
            var index = OrderItems.IndexOf(!SelectedItem.IsEmptyItem ? SelectedItem : OrderItems.LastOrDefault(x => !x.IsEmptyItem));
            var item = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
            // Every paste makes a new shallow record copy of the clipboard, so pasting twice
            // yields two separate line models rather than one shared instance.
            item.Model = _savedItem with { };
            item.ParentViewModel = this;
            item.IsEmptyItem = false;
            // Math.Max turns an IndexOf result of -1 into 0.
            OrderItems.Insert(Math.Max(index, 0), item);
            UpdateItemIndexes();
        }

        private bool CanPasteLineItem()
        {
            return _savedItem != null && SelectedItem != null;
        }

        #endregion

        #region Copy command

        /// <summary>
        /// Stores a copy of the given line, or of the selected row's model when none is passed,
        /// with its Id cleared. A later paste therefore carries no identifier of the original line.
        /// </summary>
        public void CopyLineItem(TransferOrderItemModel transferOrderItem)
        {
            transferOrderItem ??= SelectedItem.Model;
            _savedItem = transferOrderItem with { Id = null};
            _savedItem.Id = null;
        }


        private bool CanCopyLineItem(TransferOrderItemModel transferOrderItem)
        {
            // When no model is passed, a selected real row is needed.
            return transferOrderItem != null || (SelectedItem != null && !SelectedItem.IsEmptyItem);
        }

        #endregion

        #endregion

        #region Marker Wizard

        public SaleOrderMarkerWizardPanelViewModel SaleOrderMarkerWizardPanelViewModel { get; set; }

        /// <summary>
        /// The wizard is given the source warehouse before it opens in request-making mode.
        /// </summary>
        private void ShowItemMarkerWizard()
        {
            SaleOrderMarkerWizardPanelViewModel.Warehouse = WarehouseFrom;
            SaleOrderMarkerWizardPanelViewModel.Show(CreateProductionMarkeredRequestDisplayMode.MakeRequestMode);
        }

        /// <summary>
        /// The wizard is available only after both the source and target warehouses are chosen.
        /// </summary>
        private bool CanShowItemMarkerWizard()
        {
            return WarehouseFrom != null && WarehouseTo != null;
        }

        #endregion


        #region Bulk Round Up

        /// <summary>
        /// True when at least one real, quantity-editable row has a case pack warning.
        /// </summary>
        private bool CanBulkRoundUp()
        {
            return OrderItems.Count(x => x.WarningsCasePack && x.CanChangeQty && !x.IsEmptyItem) > 0;
        }

        /// <summary>
        /// Rounds every real row whose quantity can change, not only rows with case pack warnings.
        /// ToList takes a snapshot, so the loop is unaffected if Roundup changes OrderItems.
        /// </summary>
        private void BulkRoundUp()
        {
            foreach (TransferOrderItemViewModel item in OrderItems.Where(x => x.CanChangeQty && !x.IsEmptyItem).ToList())
            {
               item.Roundup();
            }
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(TransferOrderItemViewModel item)
        {
            // The property pattern is false for a null item, so a null argument does nothing.
            if (item is { CanChangeQty: true, IsEmptyItem: false })
            {
                item.Roundup();
            }
        }

        /// <summary>
        /// Rounds a single row when carton use and automatic round-up are both on. Returns false
        /// without rounding if LostFocusHelper reports an incorrect text-edit lost focus; otherwise
        /// returns true.
        /// </summary>
        private async Task<bool> RoundUpItem(TransferOrderItemViewModel item)
        {
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
            {
                return false;
            }

            if (UseCartons && AutomaticallyRoundUpQty && item.CanChangeQty && !item.IsEmptyItem)
            {
                // The round-up runs one second after the command fires, not immediately.
                await Task.Delay(1000);
                item.Roundup();
            }

            return true;
        }

        #endregion

        #region Upload File

        /// <summary>
        /// Imports lines from an Excel file chosen by the user. If the dialog is cancelled or
        /// closed, ShowDialog does not return true and nothing happens.
        /// </summary>
        private async Task UploadFile()
        {
            // Create OpenFileDialog 
            Microsoft.Win32.OpenFileDialog dlg = new()
            {
                DefaultExt = ".xlsx", // Required file extension 
                Filter = "Excel documents (.xlsx)|*.xlsx|Excel documents (.xls)|*.xls" // Optional file extensions 
            };

            // Launch OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();

            // Import the selected file 
            if (result == true)
            {
                try
                {
                    Wait();

                    // The workbook is read into a DataTable. AddItemsFromTableAsync then turns its
                    // rows into lines, using carton handling when UseCartons is on.
                    DataTable dataTable = _excelHelper.ReadExcel(dlg.FileName);

                    await AddItemsFromTableAsync(dataTable, UseCartons);

                    // The save-complete handler is raised only after the rows have been added. If
                    // an exception occurs first, it is skipped and the error popup is shown
                    // instead.
                    OnSaveComplete(this, EventArgs.Empty);

                    _dialogHelper.SuccessNotification("File Uploaded Successfully");
                }
                catch (Exception ex)
                {
                    // Any exception from reading or adding rows, including one from the file
                    // itself, is shown as an error popup rather than propagated.
                    var alert = DependencyLocatorBase.Resolve<IAlertHelper>();
                    alert.Error("Error uploading file", EventDisplayType.Popup, ex);
                }
                finally
                {
                    // The busy state is cleared on success and on error alike.
                    Wait(false);
                }
            }
        }

        #endregion

        #region Bulk create

        /// <summary>
        /// Enabled when some selected real row has no resolved item id but does have a typed new
        /// item name. These are the rows that BulkCreate will turn into new items.
        /// </summary>
        private bool CanBulkCreate()
        {
            // Guards against OrderItems being null before Any is called on it.
            if(OrderItems == null)
                return false;

            return OrderItems.Any(x => x.Selected && x.Model.Item?.Id == null && !string.IsNullOrEmpty(x.NewItemName) && !x.IsEmptyItem);
        }

        /// <summary>
        /// Creates new catalogue items for the selected unresolved rows, loads them back as selling
        /// items for the source warehouse, and attaches each one to its row.
        /// </summary>
        private async Task BulkCreate()
        {
            // This filter matches CanBulkCreate, so the rows processed are exactly the ones that
            // enabled the command.
            var selectedItems = OrderItems
                .Where(x => x.Selected && x.Model.Item?.Id == null && !string.IsNullOrEmpty(x.NewItemName) && !x.IsEmptyItem)
                .ToList();

            // Description, rate and cost are taken from the row's NotFoundModel when it exists;
            // otherwise they are sent as null.
            var items = selectedItems.Select(x => new BulkCreateItemsModel()
            {
                ItemName = x.NewItemName,
                Description = x.NotFoundModel?.Description,
                Rate = x.NotFoundModel?.Rate,
                ItemCost = x.NotFoundModel?.Cost
            }).ToList();

            try
            {
                Wait();
                // The service returns the new item ids, and the items are then reloaded by those
                // ids using the transfer order unit-of-measure type.
                var itemIds = await _itemService.BulkCreate(items);
                var newItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
                {
                    Ids = itemIds,
                    UomType = UnitOfMeasureBusinessObjectType.TransferOrder,
                    WarehouseId = WarehouseFrom.Id
                });
                
                var vmItems = new List<TransferOrderItemViewModel>();

                foreach (var item in newItems)
                {
                    // Items are matched back to rows by name. When two selected rows share the
                    // same name, each returned item with that name matches the first of them.
                    TransferOrderItemViewModel vm = selectedItems.FirstOrDefault(x => x.NewItemName == item.Name);

                    if (vm != null)
                    {
                        await vm.SetItemInternal(item, false, true);
                        vmItems.Add(vm);
                    }
                }

                // The total is recalculated once, after every matched row has received its new
                // item.
                UpdateTotal();
            }
            finally
            {
                Wait(false);
            }
        }

        #endregion
    }
}
