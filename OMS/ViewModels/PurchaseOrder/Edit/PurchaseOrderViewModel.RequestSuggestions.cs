/*
 * Turns purchase order request suggestions into lines of the order being edited. The public method
 * opens the short request list panel. It first requires a selected warehouse and, when started
 * from an item row, requests for that item. Requests already linked to the order's saved lines are
 * excluded from the panel. The private method maps suggested transfer items to request DTOs and
 * loads the matching selling items. It builds one new line per loaded item, inserts the lines at
 * the first empty line, then updates totals, draft-saves and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Warehouse;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    public async Task FindPoRequestAndLinkItemsFromSuggestionsAsync(IList<WarehouseTransferItemDto> suggestItems, bool fromItem = false)
    {
        // The warehouse id is needed by the request lookups below, so without a selected warehouse
        // the panel is not opened.
        if (SelectedWarehouse?.Id is null)
        {
            return;
        }

        // From an item row, the panel opens only if that item has requests for this warehouse and
        // drop-ship mode; a row with no selected item skips the check.
        if (fromItem && SelectedOrderItem?.SelectedItem?.Id is not null
            && !await _purchaseOrderRequestService.HasRequestsByItemId(SelectedOrderItem.SelectedItem.Id.Value, SelectedWarehouse.Id.Value, IsDropShip))
        {
            return;
        }

        // Only saved, non-placeholder lines have ids to match requests against.
        var items = OrderItems
            .Where(x => !x.IsEmptyItem && x.Model.Id.HasValue)
            .Select(x => x.Model.Id.Value)
            .ToList();

        // Requests already tied to these lines are passed as exclusions so the panel cannot offer
        // them a second time.
        var excludedIds = await _purchaseOrderRequestService.LoadRequestsByPoItemIds(items);

        // The panel is reset and configured before RefreshData so the reload uses the new
        // exclusions and mode.
        PurchaseOrderRequestListShortViewModel.ClearFilterExternal();
        PurchaseOrderRequestListShortViewModel.IsVisible = true;
        PurchaseOrderRequestListShortViewModel.FromItem = fromItem;
        PurchaseOrderRequestListShortViewModel.ExceptPoRequestIds = excludedIds;
        PurchaseOrderRequestListShortViewModel.CanSkip = false;

        await PurchaseOrderRequestListShortViewModel.RefreshData();
    }
    
    private async Task FillDataVia102SuggestAsync(IList<WarehouseTransferItemDto> suggestItems)
    {
        // A null or empty list returns, and so does the whole batch if any item lacks a positive
        // ItemMasterId or VendorId.
        if (suggestItems is not { Count: > 0 } || !suggestItems.All(HasLineIteminfo))
        {
            return;
        }

        // The projection below dereferences LineItem and AdditionalInfo, so items missing either
        // are dropped.
        suggestItems = suggestItems.Where(x=>x.LineItem != null && x.AdditionalInfo != null).ToList();
        if (suggestItems.Count == 0)
        {
            return;
        }
        
        var createRequestDtos = suggestItems.Select(x =>
            new CreatePurchaseOrderRequestDto
            {
                PurchaseOrderRequestId = x.LineItem.Id,
                ContractCode = x.LineItem.ContractCode,
                RequestQty = x.LineItem.OrderQty,
                FulfilledQty = x.LineItem.FomulaFulfilledQty,
                ItemId = x.Item.ItemMasterId,
                VendorId = x.Vendor.Id,
                CheckedQty = x.RequestedQty.GetValueOrDefault(),
                QtyOnHand = x.AvailableQty,
                QtyAvailableWithUoMBinOnly = x.AvailableQtyWithUomAndBin(),
                BinQuota = x.QtyForShipping,
                DestinationStorageBinId = x.DestinationStorageBin?.Id,
                EffectiveDate = x.LineItem.EffectiveDate,
                ExpiredDate = x.LineItem.ExpiredDate,
                UnitOfMeasureId = x.UomId,
                Notes = x.AdditionalInfo.Note,
                MfgCode = x.Manufacturer?.Code,
                PartNumber = x.Item.PartNumber.Description,
                ConditionCodeId = x.Item.ItemMaster.Condition?.Id,
                DateCodeTypeId = x.Item.DateCodeTypeId,
                ExpirationInDay = x.ExpirationInDays,
                IsTrace = x.AdditionalInfo.IsTrace.GetValueOrDefault(),
                WarehouseDefaultUomId = x.LineItem.WarehouseDefaultUOMId,
                WarehouseDefaultUomConvertValue = x.LineItem.WarehouseDefaultUomConvertValue,
                PackagingCode = x.AdditionalInfo.PackagingCode,
                ExpiredDateInfo = x.LineItem.ExpDateInfo,
                ExpiredDateInfoId = x.LineItem.ExpDateInfoId,
                LotCode = x.LotCode,
                BinNumber = x.Bin != null && !string.IsNullOrEmpty(x.Bin.Description) ? x.Bin.Description : string.Empty
            }).ToList();

        Wait(true);

        // Each item id is loaded once, even when several requests share it.
        var suggestItemIds = createRequestDtos.Where(x => x.ItemId is > 0 && x.VendorId is > 0).Select(x => x.ItemId.Value).Distinct().ToList();
        var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = suggestItemIds,
            WarehouseId = SelectedWarehouse?.Id,
            VendorId = SelectedVendor?.Id,
            UomType = UnitOfMeasureBusinessObjectType.Warehouse
        });

        // New lines go at the index of the first empty placeholder line.
        var lastEmptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
        var lastEmptyItemIndex = OrderItems.IndexOf(lastEmptyItem);
        var fakedSelectedItems = new List<PurchaseOrderItemViewModel>();
        
        foreach (var item in items)
        {
            var filterCreateRequestDtos = createRequestDtos.Where(x => x.ItemId.Value == item.Id).ToList();

            // The line joins fakedSelectedItems before SetItemAsync, so the list it receives holds
            // every line built so far in this batch.
            var newOrderItem = AddNewEmptyOrderItem();
            fakedSelectedItems.Add(newOrderItem);
            newOrderItem = await newOrderItem.SetItemAsync(item, orderItems: fakedSelectedItems);

            newOrderItem.Model.CartonCBMRule = null;
            newOrderItem.Model.CartonCBMRuleId = null;
            // The unit of measure from the first suggestion for this item replaces the one
            // SetItemAsync chose whenever the two differ.
            var fixUom = suggestItems.FirstOrDefault(x => x.Item?.ItemMasterId == item.Id)?.UnitOfMeasure;
            
            if (fixUom?.Id is not null && fixUom.Id != newOrderItem.SelectedUnitOfMeasure?.Id)
            {
                await newOrderItem.SetUnitOfMeasure(fixUom);
            }

            // Quantity is the outstanding amount summed over this item's requests: for example, 10
            // ordered with 4 fulfilled plus 5 with 0 fulfilled gives 11.
            newOrderItem.Qty = filterCreateRequestDtos.Sum(x => x.RequestQty - x.FulfilledQty);
            newOrderItem.Model.WarehouseInfos = new List<PurchaseOrderItemWarehousesInfo>();

            // The carton rule cleared above is set to the item's default purchase rule only when
            // cartons are in use.
            if (UseCartons)
            {
                newOrderItem.SelectedCartonCBMRule = item.AdditionalInfo.DefaultPurchaseCartonCBMRule;
            }
        }
        
        // Totals are recomputed before the draft save so that the saved draft includes the new
        // lines.
        OrderItems.InsertRange(fakedSelectedItems, lastEmptyItemIndex);
        UpdateTotal();
        await DraftSaveAsync();
        
        await RefreshInternal();
        
        Wait(false);
    }

    private bool HasLineIteminfo(WarehouseTransferItemDto x)
    {
        return x is { ItemMasterId: > 0, VendorId: > 0 };
    }
}
