/*
 * Ships the lines of one transfer order that the caller passes in through the view params, from a
 * point-of-sale dialog. Initialization wraps each order line in a child item view model, attaches
 * the ship orders already connected to that line, and puts a filtered collection view over the
 * lines. The user sets ship quantities by hand, by loading the remaining quantity, or by scanning
 * items, where each scan adds one unit. Save sends the selected lines to the transfer order
 * service and then stores the notes that have text. Ship and Receive does the same and also
 * receives the lines. Pack and Print starts a pack action, gathers the order's ship orders and,
 * under auto palletizing, checks that usable pallets exist.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Providers;
using OMS.Domain.Models.Note;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.Pallet.Interfaces;
using OMS.View.Core.Controls.Dialog;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.CartonLabelPrint;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.TransferOrder;
using OMS.Navigation;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Utils.Settings;
using OMS.Remote.Services.Reports;
using OMS.Utils.Helpers;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Collections;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Item;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.Enums.LabelSize;
using LabelSize = OMS.Models.Shared.Enums.LabelSize;
using OMS.Domain;
using OMS.Models.Shared.Warehouse;
using OMS.Domain.Models.TransferOrder;
using OMS.Shared.Common.Enums.Pallet;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleShipTransferOrderDialogViewModel : EditViewModel<TransferOrderModel>
{
    private readonly ItemService _itemService;
    private readonly NavigationManager _navigationManager;
    private readonly MessageDialog _messageDialog;
    private readonly TransferOrderService _transferOrderService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly WarehouseService _warehouseService;
    private readonly ShipOrderItemService _shipOrderItemService;
    private readonly PalletService _palletService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ShipOrderService _shipOrderService;
    private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ShipOrderReportService _shipOrderReportService;
    private readonly TransferOrderItemService _transferOrderItemService;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly CustomReportService _customReportService;
    private readonly ReportTypeInitializer _reportTypeInitializer;

    private ObservableCollection<PointOfSaleShipTransferOrderDialogItemViewModel> _items;
    private ObservableRangeCollection<SellingItemModel> _scanItems;
    private PointOfSaleShipTransferOrderDialogItemViewModel _selectedModel;
    /// <summary>
    /// The order passed by the caller under the key "InputModel". When the key is absent it stays
    /// null, and initialization then leaves Model unset and Items empty.
    /// </summary>
    private TransferOrderModel _param;

    /// <summary>
    /// The default view over Items, with FilterItems attached. It stays null unless initialization
    /// received an order, and RefreshView calls Refresh on it.
    /// </summary>
    private ICollectionView _orderItemsView;
    /// <summary>
    /// True when every line is selected. Only SelectionChanged recomputes it.
    /// </summary>
    private bool _selectAll;
    private string _scanItemQuery;
    /// <summary>
    /// Read by FilterItems and never assigned in this class. While it is null or empty, the name
    /// and description test is skipped.
    /// </summary>
    private string _searchQuery;
    private bool _isScanItemTextFieldFocused;
    /// <summary>
    /// Set to true during initialization, so the view first shows only lines that can still ship.
    /// </summary>
    private bool _notShipped;
    private string _noteText;

    public PointOfSaleShipTransferOrderDialogViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        MessageDialog messageDialog,
        TransferOrderService transferOrderService,
        InventoryLocationService inventoryLocationService,
        WarehouseService warehouseService,
        ShipOrderItemService shipOrderItemService,
        PalletService palletService,
        NavigationExplorer navigationExplorer,
        PrinterSettingManager printerSettingManager,
        ShipOrderService shipOrderService,
        ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
        CompanySettingsProvider companySettingsProvider,
        ShipOrderReportService shipOrderReportService,
        TransferOrderItemService transferOrderItemService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        CustomReportService customReportService,
        ReportTypeInitializer reportTypeInitializer
        ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationManager = navigationManager;
        _itemService = itemService;
        _messageDialog = messageDialog;
        _transferOrderService = transferOrderService;
        _inventoryLocationService = inventoryLocationService;
        _warehouseService = warehouseService;
        _shipOrderItemService = shipOrderItemService;
        _palletService = palletService;
        _navigationExplorer = navigationExplorer;
        _printerSettingManager = printerSettingManager;
        _shipOrderService = shipOrderService;
        _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
        _companySettingsProvider = companySettingsProvider;
        _shipOrderReportService = shipOrderReportService;
        _transferOrderItemService = transferOrderItemService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _customReportService = customReportService;
        _reportTypeInitializer = reportTypeInitializer;
    }

    #region Commands
    public DelegateCommand LoadQtyCommand => GetCommand<DelegateCommand>(() => LoadQtyCommand, LoadQty, null);
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog, null);
    /// <summary>
    /// Save and Ship and Receive share CanSave, which only requires Items to exist. Pack and Print
    /// also needs at least one selected line.
    /// </summary>
    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);
    public AsyncDelegateCommand<BaseDialogContent> ShipAndReceiveCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => ShipAndReceiveCommand, ShipAndReceive, CanSave);
    public AsyncDelegateCommand<BaseDialogContent> PackAndPrintCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => PackAndPrintCommand, PackAndPrint, CanPackAndPrint);

    #endregion

    #region Properties
    public ObservableRangeCollection<SellingItemModel> ScanItems => _scanItems;
    public string TransferOrderNumber => Model.Number;
    public DateTime? RequestDate => Model.RequestDate;
    public PointOfSaleShipTransferOrderDialogItemViewModel SelectedModel { get => _selectedModel; set { _selectedModel = value; RaisePropertyChanged(() => SelectedModel); } }
    public ObservableCollection<PointOfSaleShipTransferOrderDialogItemViewModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

    /// <summary>
    /// Read-only for the view. It changes only through SelectionChanged, which also raises its
    /// change notification.
    /// </summary>
    public bool SelectAll => _selectAll;
    public string ScanItemQuery { get => _scanItemQuery; set { _scanItemQuery = value; RaisePropertyChanged(() => ScanItemQuery); } }

    /// <summary>
    /// Looks up the text scanned in the box when Enter is pressed; blank text looks up nothing.
    /// </summary>
    public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand(() => SearchItemCommand, SearchItem);
    public string SearchQuery => _searchQuery;
    public bool NotShipped { get => _notShipped; set { _notShipped = value; RaisePropertyChanged(() => NotShipped); } }
    public bool IsScanItemTextFieldFocused { get => _isScanItemTextFieldFocused; set { _isScanItemTextFieldFocused = value; RaisePropertyChanged(() => IsScanItemTextFieldFocused); } }

    public ICollectionView OrderItemsView { get => _orderItemsView; set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); } }
    public WarehouseDto WarehouseFrom => Model.WarehouseFrom;
    public WarehouseDto WarehouseTo => Model.WarehouseTo;
    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
    public string NoteText { get => _noteText; set { _noteText = value; RaisePropertyChanged(() => NoteText); } }
    public string RefNumber => Model.RefNumber;
    public DateTime? ReceiveDate => Model.ReceiveDate;

    #endregion

    #region Init
    /// <summary>
    /// InitializeInternal builds the dialog from _param, so the order reaches Model only if it was
    /// stored here first.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<TransferOrderModel>("InputModel"))
        {
            _param = ViewParams.Get<TransferOrderModel>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Puts focus in the scan box, so scanned text goes there straight away.
        IsScanItemTextFieldFocused = true;
        if (_param != null)
        {
            Model = _param;

            List<PointOfSaleShipTransferOrderDialogItemViewModel> items = new();
            if (Model.Items?.Count > 0)
            {
                foreach (var shipOrderItem in Model.Items)
                {
                    // Each order line gets its own child resolved from the container. Parent and
                    // Model are set before Initialize is awaited, so both are in place when the
                    // child initializes.
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleShipTransferOrderDialogItemViewModel>();
                    viewModel.ParentViewModel = this;
                    viewModel.Model = shipOrderItem;
                    await viewModel.Initialize();

                    items.Add(viewModel);
                }
            }
            // Items is assigned once, after every child has initialized, so it raises a single
            // change notification instead of one per line.
            Items = new ObservableCollection<PointOfSaleShipTransferOrderDialogItemViewModel>(items!);

            // Only saved lines, those with an Id, take part in the lookup. If the order has no
            // item list, the ids are null and passed on as null.
            var transferOfferItemIds = Model.Items?
                    .Where(x => x.Id.HasValue)
                    .Select(x => x.Id!.Value)
                    .ToList();

            // A single call fetches the objects linked to all lines for the Ship action. The loop
            // below then splits them up by line.
            var connectedObjects = await _transferOrderItemService.LoadConnectedObjects(transferOfferItemIds, Shared.Common.Enums.ActionsManager.ActionType.Ship);

            foreach (var item in Items)
            {
                // Each line keeps only the entries for its own transfer order item whose type is
                // ShipOrder. For example, a line linked to one ship order and one pallet build
                // line ends up with just the ship order as a NameDto.
                item.ConnectedObjects = connectedObjects
                    .Where(x => x.TransferOrderItemId == item.TransferOrderItemId && x.Type == BusinessObjectType.ShipOrder)
                    .Select(x => new NameDto
                    {
                        Id = x.Id,
                        Name = x.Name,
                        BusinessObjectType = x.Type
                    })
                    .ToList();
            }

            // Set before the filter is attached, so the first filtering pass already hides lines
            // that cannot ship.
            NotShipped = true;

            // GetDefaultView returns the view WPF shares for this collection. The filter therefore
            // applies to every binding that uses that default view of Items.
            OrderItemsView = CollectionViewSource.GetDefaultView(Items);
            OrderItemsView.Filter = FilterItems;

            // The editable note text starts as the first note with text, or null when there is
            // none.
            NoteText = Notes?.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text))?.Text;
        }
        else
        {
            // With no order, an empty collection keeps Items non-null. OrderItemsView stays null.
            Items = new ObservableCollection<PointOfSaleShipTransferOrderDialogItemViewModel>();
        }

        return true;
    }
    #endregion Init

    #region Private Methods

    /// <summary>
    /// When some lines are selected, only they are filled in. When none are, every line that can
    /// ship is selected and filled in. A shippable line gets its remaining quantity: Qty 10 with
    /// ShippedQty 4 gives ShipQty 6. A selected line that cannot ship stays selected, and its
    /// quantity is left alone.
    /// </summary>
    private void LoadQty()
    {
        List<PointOfSaleShipTransferOrderDialogItemViewModel> selected = Items.Where(x => x.Selected).ToList();
        if (!selected.Any())
        {
            selected = Items.Where(x => x.CanShip).ToList();
        }

        foreach (var item in selected)
        {
            item.Selected = true;
            if (item.CanShip)
            {
                item.ShipQty = item.Qty - item.ShippedQty;
            }
        }
    }

    private bool CanSave(BaseDialogContent dialog)
    {
        return Items != null;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // Closes the dialog with a null result and sends nothing.
        dialog?.DialogContainer.SetResult(null);
    }

    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        // An order without an Id cannot be shipped. The method returns false and shows no message.
        if (Model.Id == null) return false;

        // Also rejects the case where every line is unselected, including an empty list.
        if (Items == null || Items.All(x => !x.Selected))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.PleaseSelectAtLeastOneItemToShipOrderMessage);
            return false;
        }

        // Errors count only on selected lines. The SkipQtyValidation flag picks the message:
        // without it the user is asked to enter a ship quantity, with it the quantity exceeds what
        // is available.
        if (Items.Where(x => x.Selected).Any(x => x.HasErrors && !x.SkipQtyValidation))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.PleaseEnterShipQtyForTheCheckedMessage);
            return false;
        }

        if (Items.Where(x => x.Selected).Any(x => x.HasErrors && x.SkipQtyValidation))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.ShipQtyCanNotMoreShipAvailableQty);
            return false;
        }

        // The checks above protect the Model.Id dereference inside Ship. The shipping response is
        // not inspected here, and the dialog closes either way.
        await Ship();

        dialog?.DialogContainer.SetResult(null);
        return true;
    }

    private async Task<bool> ShipAndReceive(BaseDialogContent dialog)
    {
        var shipIds = await Ship();

        // Receiving is attempted only when shipping returned a response. The shipped lines are
        // received into the destination store's default location.
        if (shipIds != null)
        {
            // The receive request covers only selected lines with a positive ShipQty. A selected
            // line with ShipQty 0 and ShippedQty 3 is sent to Ship with Qty 0 but is left out of
            // the receive.
            var receiveInput = new ReceiveTransferOrderDto
            {
                OrderId = Model.Id!.Value,
                OrderItems = GetSelectedItemsWithQty()
            };

            // The dialog result is set before the receive request is awaited.
            dialog?.DialogContainer.SetResult(null);

            await _transferOrderService.ReceiveTransferOrder(receiveInput);
        }

        dialog?.DialogContainer.SetResult(null);

        return true;
    }

    private IList<ReceiveTransferOrderItemDto> GetSelectedItemsWithQty()
    {
        // A null ShipQty fails the > 0 test because lifted comparisons with null are false. Null
        // therefore excludes a line here, and GetValueOrDefault only covers values that already
        // passed.
        var chosenItemsInput = Items.Where(x => x.Selected && x.ShipQty > 0)
            .Select(item => new ReceiveTransferOrderItemDto
            {
                Id = item.Model!.Id,
                Qty = item.ShipQty.GetValueOrDefault(),
            })
            .ToList();

        return chosenItemsInput;
    }

    private async Task<IdsModel> Ship()
    {
        // A selected line is sent when it has a positive ShipQty or was already partly shipped. A
        // null ShipQty is sent as 0.
        var selectedItems = Items
            .Where(x => x.Selected && ((x.ShipQty > 0) || (x.ShippedQty > 0)))
            .Select(item => new ReceiveTransferOrderItemDto
            {
                Id = item.Model!.Id,
                Qty = item.ShipQty.GetValueOrDefault(),
            })
            .ToList();

        var shipTransferOrderInput = new ReceiveTransferOrderDto
        {
            OrderId = Model.Id!.Value,
            OrderItems = selectedItems
        };

        // The response holds ids from the service. ShipAndReceive treats null as "nothing shipped"
        // and skips the receive.
        var response = await _transferOrderService.ShipTransferOrder(shipTransferOrderInput);

        // The notes with text are saved with the order once it has shipped.
        var notes = Notes?.Where(x => !string.IsNullOrEmpty(x.Text)).ToList();
        // Notes are saved only after a non-null shipping response, and only the ones with text. If
        // every note is blank, no save call is made.
        if (response != null && notes?.Count > 0)
        {
            await _transferOrderService.SaveOrderNote(new OMS.Domain.Models.Orders.TargetNoteModel
            {
                Id = Model.Id,
                Notes = new ObservableCollection<OrderNoteModel>(notes)
            });
        }

        return response;
    }

    /// <summary>
    /// For an empty Items list, All returns true, so SelectAll becomes true. RaiseCanExecuteChanged
    /// lets commands such as Pack and Print follow the new selection.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    private async Task SearchItem(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        // Each selling item found for the scanned text either adds one unit to an existing line or
        // appends a new line.
        var itemList = await _itemService.SearchSellingItemsAsync(value, null);

        // Earlier scan results are cleared only when the search found something, so a miss leaves
        // them in place.
        if (itemList?.Any() == true) _scanItems?.Clear();

        foreach (var item in itemList)
        {
            // Lines are matched by the selling item's id. Scanning an item whose line has ShipQty
            // 2 raises it to 3.
            if (Items.Any(x => x.Model.Item.Id == item.Id))
            {
                PointOfSaleShipTransferOrderDialogItemViewModel? itemViewModel = Items.FirstOrDefault(x => x.Model.Item.Id == item.Id);
                decimal currentShipQty = itemViewModel!.ShipQty!.Value;
                itemViewModel.ShipQty = currentShipQty + 1;
            }
            else
            {
                // A scanned item not on the order becomes a new line with a fresh
                // TransferOrderItemModel. It has no Id and gets no connected objects, because
                // those were loaded only during initialization.
                PointOfSaleShipTransferOrderDialogItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleShipTransferOrderDialogItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = new TransferOrderItemModel() { Item = item };
                await viewModel.Initialize();
                Items?.Add(viewModel);
            }
        }

        // Revalidates the currently selected line so its error state matches the changed
        // quantities.
        SelectedModel?.Validate();

        // Clears the box, ready for the next scan.
        ScanItemQuery = string.Empty;

        // Re-runs the filter so that new lines and changed quantities are shown or hidden
        // correctly.
        await RefreshView();
    }

    private async Task<bool> PackAndPrint(BaseDialogContent dialog)
    {
        // The pack action is started first, and its ActionLogId is carried into the pack input as
        // StartPackLogId.
        var startPackAction = await _transferOrderService.TransferOrderStartPackAction(Model.Id!.Value);

        IList<long> ids = new[] { Model.Id!.Value };

        var reports = new List<XtraReport>();

        // Loads the ship orders tied to this transfer order that are listed for carton label
        // printing.
        IList<ShipOrderModel>? shipOrders = await _shipOrderService.GetListOfShipOrdersToPrintCartonLabelsByTransferOrderIds(ids);

        if (shipOrders is { Count: > 0 })
        {
            var response = await _shipOrderItemService.LoadConnectedObjects(shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(), Shared.Common.Enums.ActionsManager.ActionType.Pack);
            foreach (var item in shipOrders[0].ShipOrderItems)
            {
                // Only PalletBuildLine entries are kept, and the NameDto Id comes from
                // PalletBuildLineId rather than from the entry's own Id.
                item.ConnectedObjects = response
                        .Where(x => x.ShipOrderItemId == item.Id && x.Type == BusinessObjectType.PalletBuildLine)
                        .Select(x => new NameDto
                        {
                            Id = x.PalletBuildLineId,
                            Name = x.Name,
                            BusinessObjectType = x.Type
                        })
                        .ToList();
            }
            // Ship orders without an Id are dropped, since the input mapping below dereferences
            // Id.
            shipOrders = shipOrders.Where(x => x.Id.HasValue).ToList();
        }

        IList<PalletListModel>? pallets = null;
        if (ViewParams.Get<bool>("IsAutoPalletizing"))
        {
            // Collects the distinct item ids across all ship orders, so each item's pallets are
            // requested once.
            var itemIds = shipOrders?.SelectMany(x => x.ShipOrderItems).Select(y => y.ItemId).Distinct().ToList();
            var palletListResponse =
                (await _palletService.GetAssignedPalletListByItemId(itemIds, ReceivingTypeEnum.None, true));

            pallets = new List<PalletListModel>();
            foreach (var pallet in palletListResponse ?? new List<PalletListModel>())
            {
                // A pallet is usable when it is not deleted, was received today or earlier, has
                // status New or Partial, and is in the source warehouse (name compared ignoring
                // case) or is open. A pallet received tomorrow is skipped, while an open pallet in
                // another warehouse is kept.
                if (pallet.Deleted != true && pallet.ReceivedDate != null
                    && pallet.ReceivedDate!.Value.Date <= DateTime.Today.Date
                    && (pallet.Status == PalletStatus.New || pallet.Status == PalletStatus.Partial)
                    && (string.Equals(pallet.WarehouseName, WarehouseFrom.Name, StringComparison.CurrentCultureIgnoreCase)
                    || pallet.IsOpenPallet)) pallets.Add(pallet);
            }

            // With auto palletizing on and no usable pallet, the user is told why and the method
            // returns false.
            if (!pallets.Any())
            {
                ShowCantPackErrorMessage();
                return false;
            }
        }

        if (ViewParams.Get<bool>("IsAutoPalletizing") && (pallets == null || !pallets.Any()))
        {
            ShowCantPackErrorMessage();
            return false;
        }

        // RelatedSalesOrderId is set only when the order has both a partner branch id and a
        // company sales order id. Ship orders with no items are left out of the input.
        var input = new PackTransferOrderInput
        {
            Id = Model.Id!.Value,
            ShipSortingId = Model.ShipSortingId,
            StartPackLogId = startPackAction.ActionLogId,
            RelatedSalesOrderId = Model.CompanyPartnerBranch?.Id != null && Model.CompanySalesOrderId != null ? Model.CompanySalesOrderId : null,

            ShipOrders = shipOrders?.Where(x => x.ShipOrderItems?.Count > 0)
                .Select(x => new OMS.Models.Shared.ShipOrder.ShipOrderDto
                {
                    Id = x.Id!.Value,
                    ShipOrderItems = x.ShipOrderItems?.Select(y => new OMS.Models.Shared.ShipOrder.ShipOrderItemDto
                    {
                        Id = y.Id!.Value,
                        Qty = y.Qty,
                        ConnectedObjects = y.ConnectedObjects?.Select(z => new NameDto()
                        {
                            Id = z.Id,
                            Name = z.Name,
                            BusinessObjectType = z.BusinessObjectType,
                        }).ToList()
                    }).ToList(),
                }).ToList(),
        };

        var printerSettingModel = _printerSettingManager.GetPrinterSettings(PrintDeviceType.Label);

        // With no label printer settings, or no configured quantity, one copy is assumed.
        int copyCount = printerSettingModel?.TransferOrderCartonLabelPrintQty ?? 1;
        string printer = printerSettingModel?.PrinterName;
        string paperTray = printerSettingModel?.TrayName;

        var companySettingsResponse = await _companySettingsProvider.GetCompanySettings();

        return true;
    }

    /// <summary>
    /// Tells the user that the order cannot be packed: no pallet of the source warehouse holds
    /// its items.
    /// </summary>
    private void ShowCantPackErrorMessage()
    {
        _messageDialog.Show(OMS.Resources.Dictionary.NoItemsAvailableForShipAssignedToPallet);
    }

    /// <summary>
    /// Returns false while Items is null, otherwise requires at least one selected line.
    /// </summary>
    private bool CanPackAndPrint(BaseDialogContent dialog)
    {
        if (Items == null) return false;
        return Items.Any(x => x.Selected);
    } 
    #endregion

    #region Filter

    private async Task RefreshView()
    {
        // After a 50 ms delay the refresh runs on the captured synchronization context. That is
        // the context current when RefreshView is called, normally the UI thread that owns the
        // view.
        await Task.Delay(50).ContinueWith((e) =>
        {
            OrderItemsView.Refresh();
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Objects that are not item view models always pass. An item passes when NotShipped is off or
    /// it can ship, and, if a search query is set, when its name or description contains the query
    /// ignoring case. Query "bolt" matches the name "Hex Bolt" even when the description is empty.
    /// </summary>
    private bool FilterItems(object obj)
    {
        bool res1 = true, res2 = true, res3 = true;

        if (obj is PointOfSaleShipTransferOrderDialogItemViewModel item)
        {
            if (NotShipped) res1 = item.CanShip;
            if (!string.IsNullOrEmpty(SearchQuery))
            {
                if (string.IsNullOrEmpty(item.Name) || !item.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    res2 = false;

                if (string.IsNullOrEmpty(item.Description) || !item.Description.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    res3 = false;
            }
        }

        return res1 && (res2 || res3);
    }

    #endregion
}
