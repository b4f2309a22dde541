/*
 * Resolves a display name for whatever created a selected inventory adjustment, and lets the user
 * open that source transaction. A caller sets SelectedSearchInventoryAdjustmentItem, then awaits
 * LoadSourceName. That method picks a service by the item's AddedByType, fetches the short record
 * for AddedById, stores its name and announces the SourceName change. OpenOrderCommand hands the
 * same type and id to the transaction navigation helper. SourceName changes only when
 * LoadSourceName runs, so the selection and the name stay in step only if the caller reloads after
 * each new selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Orders.CustomerCredit;

namespace OMS.ViewModels.InventoryAdjustment;

public class InventoryAdjustmentSourceViewModel : BaseViewModel
{
    /// <summary>
    /// Backing field for the read-only SourceName and written only inside LoadSourceName, which is
    /// why that method raises the change notification itself.
    /// </summary>
    private string _sourceName;
    private InventoryAdjustmentShortModel _selectedSearchInventoryAdjustmentItem;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly PickOrderService _pickOrderService;
    private readonly ShipOrderService _shipOrderService;
    private readonly AssemblyOrderService _assemblyOrderService;
    private readonly InventoryCountService _inventoryCountService;
    private readonly TransferOrderService _transferOrderService;
    private readonly SaleOrderService _saleOrderService;
    private readonly CustomerCreditService _customerCreditService;

    public InventoryAdjustmentSourceViewModel(NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        Messenger messenger,
        ViewParams viewParams,
        SaleOrderService saleOrderService,
        PickOrderService pickOrderService,
        ShipOrderService shipOrderService,
        AssemblyOrderService assemblyOrderService,
        InventoryCountService inventoryCountService,
        TransferOrderService transferOrderService,
        CustomerCreditService customerCreditService)
        : base(navigationManager, messenger, viewParams)
    {
        _saleOrderService = saleOrderService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _pickOrderService = pickOrderService;
        _shipOrderService = shipOrderService;
        _assemblyOrderService = assemblyOrderService;
        _inventoryCountService = inventoryCountService;
        _transferOrderService = transferOrderService;
        _customerCreditService = customerCreditService;
    }

    /// <summary>
    /// Bound to OpenOrder, which quietly does nothing when there is no selection or the selection
    /// has no source id.
    /// </summary>
    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);
    
    public string SourceName => _sourceName;
    public InventoryAdjustmentShortModel SelectedSearchInventoryAdjustmentItem { get => _selectedSearchInventoryAdjustmentItem; set => SetProperty(() => SelectedSearchInventoryAdjustmentItem, ref _selectedSearchInventoryAdjustmentItem, value); }

    public async Task LoadSourceName()
    {
        // A null selection makes the switch value null, which matches no case and lands in
        // default, giving an empty name.
        switch (_selectedSearchInventoryAdjustmentItem?.AddedByType)
        {
            case BusinessObjectType.SaleOrder:
                // Record-backed cases need AddedById to be set; if it is null, the .Value call
                // throws InvalidOperationException before any service call is made.
                var saleOrder = await _saleOrderService.GetShortSaleOrderById(_selectedSearchInventoryAdjustmentItem.AddedById!.Value);
                _sourceName = saleOrder?.Name;
                break;
            case BusinessObjectType.PickOrder:
                // The list-based loaders are given a single id and only the first returned name is
                // used, so an empty or null result leaves the name null.
                var pickOrders = await _pickOrderService.LoadShortPickOrderOrders(new List<long> { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });                
                _sourceName = pickOrders?.FirstOrDefault()?.Name;
                break;
            case BusinessObjectType.InventoryCountOrder:
                var orders = await _inventoryCountService.LoadShortInventoryCountOrders(new List<long> { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });
                _sourceName = orders?.FirstOrDefault()?.Name;
                break;
            // These types have no backing record, so they get a fixed label and no service is
            // called.
            case BusinessObjectType.ItemList:
                _sourceName = "Item List";
                break;
            case BusinessObjectType.AddUOM:
                _sourceName = "Add UOM";
                break;
            case BusinessObjectType.MappedItem:
                _sourceName = "Mapped Item";
                break;
            case BusinessObjectType.Qbstock:
                _sourceName = "QB stock";
                break;
            case BusinessObjectType.MobileApp:
                _sourceName = "Mobile App";
                break;
            case BusinessObjectType.ShipOrder:
                // The ship order loader takes an array of ids rather than a list, but the
                // first-result rule is the same.
                var shipOrders = await _shipOrderService.LoadShortShipOrdersByIds(new[] { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });
                _sourceName = shipOrders.FirstOrDefault()?.Name;
                break;
            case BusinessObjectType.TransferOrder:
                var transferOrders = await _transferOrderService.LoadShortTransferOrders(new List<long> { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });
                _sourceName = transferOrders.FirstOrDefault()?.Name;
                break;
            case BusinessObjectType.AssemblyOrder:
                var assemblyOrders = await _assemblyOrderService.LoadShortAssemblyOrders(new List<long> { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });
                _sourceName = assemblyOrders.FirstOrDefault()?.Name;
                break;
            case BusinessObjectType.CustomerCredit:
                var customerCredits = await _customerCreditService.LoadShortOrders(new List<long> { _selectedSearchInventoryAdjustmentItem.AddedById!.Value });
                _sourceName = customerCredits.FirstOrDefault()?.Name;
                break;
            // Any other type clears the name, so a label left over from an earlier selection is
            // not shown for the new one.
            default:
                _sourceName = string.Empty;
                break;
        }
        
        // Raised once after the switch, on every path including default, so the view always
        // rereads the value just stored.
        RaisePropertyChanged(nameof(SourceName));
    }

    private void OpenOrder()
    {
        // Stops here when there is nothing to open, for example when no item is selected or the
        // source has no id.
        if (_selectedSearchInventoryAdjustmentItem?.AddedById == null)
            return;

        // The type is passed through unchecked, and the helper decides how each business object
        // type is opened.
        _transactionNavigationHelper.OpenTransaction(
            _selectedSearchInventoryAdjustmentItem.AddedByType,
            _selectedSearchInventoryAdjustmentItem.AddedById.Value);
    }
}
