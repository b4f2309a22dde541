/*
 * Refreshes stock figures on point-of-sale order lines and reapplies store and customer settings
 * to the order. UpdateAvailableQuantities collects a deduplicated set of item, unit and warehouse
 * keys from the lines, makes one call to the item service, then writes stock and damaged state
 * back to each line and revalidates it. The store and customer handlers set the tax item,
 * allocation store and action defaults, call UpdateAvailableQuantities, and finish by revalidating
 * and refreshing the mirror screen name.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using DevExpress.Xpf.Printing;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using OMS.Client.Data;
using OMS.Domain.Enums;
using OMS.Domain.Models.SaleOrders;
using OMS.Extensions;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.UnitOfMeasure;
using OMS.Shared.Common;
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using System.Windows;
using DevExpress.Xpf.Core;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISaleOrderViewModel
{
    /// <summary>
    /// Passes raiseActionType through to each line's UpdateAvailableQty; with no lines it returns
    /// before reading company settings.
    /// </summary>
    public async Task UpdateAvailableQuantities(bool raiseActionType = true)
    {
        if (OrderItems is null || OrderItems.Count == 0)
        {
            return;
        }

        // The company setting decides whether storage locations are left out of the available
        // quantities.
        var companySettings = await _companySettingsProvider.Get();

        var request = new LoadItemAvailableQtyStoreParam
        {
            ExcludeStorageLocations = companySettings.DontAutomaticallyAllocateFromStorageLocation
        };

        foreach (var orderItemViewModel in OrderItems)
        {
            // Lines with no item id are skipped here and again in the second loop, so their stock
            // fields are never changed.
            if (orderItemViewModel.ShortModel?.Id is null)
            {
                continue;
            }

            var itemId = orderItemViewModel.ShortModel.Id!.Value;
            var unitOfMeasureId = orderItemViewModel.SelectedUnitOfMeasure?.Id;
            // The warehouse falls back from the line's own store to the allocation store, then to
            // the order's store; the second loop repeats this chain so its lookup keys match the
            // request keys.
            var warehouseId = orderItemViewModel.SelectedWarehouse?.Id ?? AllocationWarehouse?.Id ?? Warehouse?.Id;

            // Avoids duplicate keys, e.g. three lines of the same item, unit and warehouse give
            // one request entry.
            if (request.Items.Count(x => x.ItemId == itemId
            && x.UnitOfMeasureId == unitOfMeasureId
            && x.WarehouseId == warehouseId) <= 0)
            {
                request.Items.Add(new LoadItemAvailableQtyStoreParamItem
                {
                    ItemId = itemId,
                    UnitOfMeasureId = unitOfMeasureId,
                    WarehouseId = warehouseId
                });
            }
        }

        // Skips the service call when every line lacked an item id.
        if (request.Items.Count == 0)
        {
            return;
        }

        var availableData = await _itemService.LoadItemsAvailableQtyByStores(request);

        foreach (var orderItemViewModel in OrderItems)
        {
            if (orderItemViewModel.ShortModel?.Id is null)
            {
                continue;
            }

            var itemId = orderItemViewModel.ShortModel.Id!.Value;
            var unitOfMeasureId = orderItemViewModel.SelectedUnitOfMeasure?.Id;
            var warehouseId = orderItemViewModel.SelectedWarehouse?.Id ?? AllocationWarehouse?.Id ?? Warehouse?.Id;

            // Matches on the same three keys; a null unit or warehouse only matches a null in the
            // returned data.
            var availitem = availableData?.FirstOrDefault(x => x.ItemId == itemId
            && x.UnitOfMeasureId == unitOfMeasureId
            && x.WarehouseId == warehouseId);

            // A line with no matching result, or a null response, gets zero stock.
            orderItemViewModel.Model.RealAvailableQty = availitem?.AvailInStockQty ?? 0;
            orderItemViewModel.ShortModel.InStock = availitem?.AvailInStockQty ?? 0;
            // The damaged flag is set only when the result reports a damaged quantity above zero.
            orderItemViewModel.ShortModel.AdditionalInfo.Damaged = availitem is not null && availitem.DamagedQty > 0;

            // The stock and damaged values are written first, then the line refreshes its own
            // quantity and damaged message and is validated.
            orderItemViewModel.UpdateAvailableQty(raiseActionType);
            // Update damaged messages.
            orderItemViewModel.UpdateDamaged();
            orderItemViewModel.Validate();
        }
    }

    /// <summary>
    /// A null customer leaves all line prices unchanged.
    /// </summary>
    protected async Task OnCustomerShortChanged(CustomerShortDto customer)
    {
        if (customer is null)
        {
            return;
        }

        // Empty lines and lines marked not to override their rate on a customer change keep their
        // current rate.
        var items = OrderItems.Where(x => !x.IsEmptyItem && x.DontOverrideRateOnCustomerChange == false).ToList();

        foreach (var item in items)
        {
            if (item.Model?.Item == null)
                continue;

            // The price level is refreshed first; the unit conversion below then reads the line's
            // Rate after that refresh.
            await item.UpdatePriceLevelInfo(true);

            // When the selected unit differs from the item's base unit, the rate is converted from
            // the base unit to the selected one.
            if (item.Model.Item.AdditionalInfo?.UnitOfMeasure?.Id != item.SelectedUnitOfMeasure?.Id)
            {
                var itemToUpdate = item;
                var response = await _unitOfMeasureManager.RecalculateItemRate(item.Rate, item.Model.Item.AdditionalInfo?.UnitOfMeasure, item.SelectedUnitOfMeasure);
                itemToUpdate.Rate = response.Rate;
            }
        }
    }

    /// <summary>
    /// Applies the settings of the chosen store to the order: its tax item, its allocation store
    /// (validated again), the stock of the lines and the mirror screen name.
    /// </summary>
    private async Task UpdateWarehouseInfo()
    {
        RaisePropertyChanged(() => IgnoreCustomItemTaxCodes);

        // The store's tax item is used only when tax is supported; otherwise the tax item is
        // cleared only if the store-only setting is on, and is kept as is otherwise.
        if (Warehouse?.TaxItem != null && SupportTax)
            TaxItem = Warehouse.TaxItem;
        else if (ShowTaxItemOnlyFromStoreOnPos)
            TaxItem = null;

        AllocationWarehouse = Warehouse?.AllocationWarehouse;
        Validate(() => AllocationWarehouse);
        ValidateInfoPanel();

        // Stock is reloaded here because the allocation store just set may be the warehouse the
        // lines fall back to.
        await UpdateAvailableQuantities();
        await UpdateMirrorScreenName();
    }

    protected async Task OnCustomerShortChangedConfirmed(SaleOrderModel? order)
    {
        // Clears the delivery location and reloads stock before any mode or action defaults are
        // applied.
        TrySetDeliveryLocation(null);
        await UpdateAvailableQuantities();
        RaisePropertyChanged(() => IgnoreCustomItemTaxCodes);

        // A forced drop-ship mode on the store overrides IsDropShip; a delivery request is forced
        // only when drop-ship ends up on.
        if (Warehouse?.ForceDropShipMode != null)
        {
            IsDropShip = Warehouse.ForceDropShipMode.Value;

            if (IsDropShip && Warehouse.ForceRequestDelivery)
                RequestDelivery = true;
        }

        if (Warehouse?.TaxItem != null && SupportTax)
            TaxItem = Warehouse.TaxItem;
        else if (ShowTaxItemOnlyFromStoreOnPos)
            TaxItem = null;

        if (!IsDropShip)
        {
            var companySettings = await _companySettingsProvider.Get();
            // The store's action settings win only when its default action is not None; otherwise
            // the company settings apply.
            var opSettingsForWarehouse = Warehouse != null
                && Warehouse.DefaultActionTypeOnPointOfSale != PointOfSaleProcessingActionType.None;

            PointOfSaleSkipDefaultAction = opSettingsForWarehouse
                ? Warehouse!.PointOfSaleSkipDefaultAction
                : companySettings.PointOfSaleSkipDefaultAction;

            DefaultActionTypeOnPointOfSale = opSettingsForWarehouse
                ? Warehouse!.DefaultActionTypeOnPointOfSale
                : companySettings.DefaultActionTypeOnPointOfSale;

            // All three fulfilment modes are cleared before CheckActionAsync, so none of the
            // previous choices carries over.
            IsPickup = false;
            IsDelivery = false;
            IsWalkIn = false;
            await CheckActionAsync();
        }

        // The allocation store is set after the drop-ship and action steps, then validated along
        // with the info panel.
        AllocationWarehouse = Warehouse?.AllocationWarehouse;

        Validate(() => AllocationWarehouse);
        ValidateInfoPanel();
        await UpdateMirrorScreenName();
    }
}
