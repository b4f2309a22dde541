/*
 * Loads landed cost details for items and groups them for display. The rows come from
 * InvoiceService when given invoice item ids, or from ItemService when given order item ids with
 * an inventory item type. Each load replaces Items with a new grouped collection and stores the
 * report filter, using a new one if none is given. A failed load is logged and returns false,
 * leaving Items and the filter as they were. Commands open the bill or source order through the
 * transaction navigation helper, or open the inventory cost management report with the stored
 * filter passed in ViewParams.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.LandedCost;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Navigation;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using NLog;

namespace OMS.ViewModels.LandedCost.LandedCostItemInfo;

public class LandedCostItemInfoPanelViewModel : BaseViewModel
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private readonly InvoiceService _invoiceService;
    private readonly ItemService _itemService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private ObservableRangeCollection<CostGroupedInfoModel> _items;
    private bool _canViewCost;
    /// <summary>
    /// Set only by a successful LoadData and cleared by ClearData; ViewCost writes to it, so call
    /// it only after a successful load.
    /// </summary>
    private InventoryCostManagementReportInitModel _filter;

    public LandedCostItemInfoPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, InvoiceService invoiceService, ItemService itemService, ITransactionNavigationHelper transactionNavigationHelper, NavigationExplorer navigationExplorer) :
        base(navigationManager, messenger, viewParams)
    {
        _invoiceService = invoiceService;
        _itemService = itemService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _navigationExplorer = navigationExplorer;
    }

    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, CostGroupedItemInfoModel>(() => OpenOrderCommand, OpenBill);
    public DelegateCommand OpenSourceOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenSourceOrderCommand, OpenSourceOrder);
    public DelegateCommand ViewCostCommand => GetCommand<DelegateCommand, CostGroupedItemInfoModel>(() => ViewCostCommand, ViewCost);

    /// <summary>
    /// Set by the screen that holds the panel; while false, ViewCost does nothing.
    /// </summary>
    public bool CanViewCost { get => _canViewCost; set => _canViewCost = value; }

    public ObservableRangeCollection<CostGroupedInfoModel> Items
    {
        get => _items;
        // Replaces the whole collection and raises the change notice, so bindings switch to the
        // new instance instead of tracking edits.
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public async Task<bool> LoadData(IList<long> invoiceItemIds, InventoryCostManagementReportInitModel filter = null)
    {
        try
        {
            var inputModel = invoiceItemIds.ToArray();
            var result = await _invoiceService.LoadItemLandedCostInfo(inputModel);
            Items = new ObservableRangeCollection<CostGroupedInfoModel>(Map(result));
            // Set only after the service call and mapping succeed; if either throws, the previous
            // filter stays.
            _filter = filter ?? new InventoryCostManagementReportInitModel();
            return true;
        }
        catch (Exception e)
        {
            Log.Error(e, "Could not get landed cost for item");
            return false;
        }
    }

    public async Task<bool> LoadData(IList<long> orderItemIds, InventoryItemType inventoryItemType, InventoryCostManagementReportInitModel filter = null)
    {
        try
        {
            // Every id gets the same inventory type; for example, ids 5 and 7 with one type become
            // two request models.
            var inputModel = orderItemIds.Select(x => new IdInventoryTypeModel() { Id = x, InventoryItemType = inventoryItemType }).ToList();
            var result = await _itemService.LoadItemLandedCostInfo(inputModel);
            Items = new ObservableRangeCollection<CostGroupedInfoModel>(Map(result));
            _filter = filter ?? new InventoryCostManagementReportInitModel();
            return true;
        }
        catch (Exception e)
        {
            Log.Error(e, "Could not get landed cost for item");
            return false;
        }
    }
    
    public void ClearData()
    {
        Items = new ObservableRangeCollection<CostGroupedInfoModel>();
        _filter = null;
    }

    private IList<CostGroupedInfoModel> Map(IList<Models.Shared.LandedCost.LandedCostItemInfoDto> list)
    {
        // The key holds the id, name and description, so rows sharing an id but differing in name
        // or description form separate groups. Three rows for one item give one group holding
        // three detail rows. GroupBy keeps groups in the order their keys first appear.
        return list.GroupBy(x => new { x.ItemId, x.ItemName, x.ItemDescription })
            .Select(x => new CostGroupedInfoModel()
            {
                ItemId = x.Key.ItemId,
                ItemName = x.Key.ItemName,
                ItemDescription = x.Key.ItemDescription,
                Items = MapItemDetail(x.ToList())
            }).ToList();
    }

    /// <summary>
    /// Copies each DTO field for field into one detail row, keeping the input order; SourceOrders
    /// is assigned directly.
    /// </summary>
    private IList<CostGroupedItemInfoModel> MapItemDetail(IList<Models.Shared.LandedCost.LandedCostItemInfoDto> list)
    {
        return list.Select(x => new CostGroupedItemInfoModel()
                {
                    OrderId = x.OrderId,
                    OrderNumber = x.OrderNumber,
                    OrderType = x.OrderType,
                    COGS = x.COGS,
                    OrderItemId = x.OrderItemId,
                    Cost = x.Cost,
                    LandedCostPerQty = x.LandedCostPerQty,
                    Qty = x.Qty,
                    UnitOfMeasureId = x.UnitOfMeasureId,
                    UnitOfMeasure = x.UnitOfMeasure,
                    UsedByNumber = x.UsedByNumber,
                    SourceOrders = x.SourceOrders
                })
                .ToList()
            ;
    }

    private void OpenBill(CostGroupedItemInfoModel model)
    {
        // Does nothing when the row has no order type (None) or no order id.
        if (model.OrderType == BusinessObjectType.None || !model.OrderId.HasValue) return;
        _transactionNavigationHelper.OpenTransaction(model.OrderType, model.OrderId);
    }

    private void OpenSourceOrder(NameDto nameDto)
    {
        // A null parameter or one with no id is ignored.
        if (nameDto == null || !nameDto.Id.HasValue) return;
        _transactionNavigationHelper.OpenTransaction(nameDto.BusinessObjectType, nameDto.Id);
    }

    private void ViewCost(CostGroupedItemInfoModel model)
    {
        if (!CanViewCost) return;
        // Writes to the stored filter instance, which may be the caller's own object, so each call
        // overwrites UsedBySourceNumber left by the previous one.
        _filter.UsedBySourceNumber = model.UsedByNumber;
        ViewParams["InputModel"] = _filter;
        _navigationExplorer.ShowInventoryCostManagementReport();
    }
}
