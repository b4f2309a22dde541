/*
 * Saves the sale order being edited and keeps the item side panels in step with the current row.
 * Both save paths go through Save, which first runs the ship-order print check and then hands the
 * window and the next action to the shared save manager. When the selected row changes, each
 * visible panel is refreshed or shown with ids taken from the selected item, customer, unit and
 * warehouse.
 */
using DevExpress.Mvvm;
using OMS.Domain.Enums;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Extensions;
using OMS.Domain.Models;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Warehouse;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;
using OMS.ViewModels.Project;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using Microsoft.VisualStudio.Threading;
using System.Text.Json;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers;
using System.Windows;
using OMS.Domain.Models.Item;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item.Warehouses;
using OMS.Measurements;
using OMS.Remote.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.Domain.Models.PurchaseOrders;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.Item;
namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : 
    BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
    ISaleOrderViewModel
{
    protected async Task<bool> SaveAndRefresh(BaseChildControl window)
    {
        // Passes Refresh as the next action, so the caller gets the save manager's result
        // unchanged.
        return await Save(window, SaveSaleOrderNextAction.Refresh);
    }

    protected async Task<bool> Save(BaseChildControl window, SaveSaleOrderNextAction nextAction)
    {
        // A true result stops the save, and false is returned without calling the save manager.
        if (CheckOnAllShipOrderPrinted(false))
        {
            return false;
        }

        return await _saleOrderSaveManager.Save(window, nextAction, true);
    }

    protected override void SelectedItemChanged()
    {
        // Base handling runs first, then each panel below reads the current selection.
        base.SelectedItemChanged();

        // Hidden panels are skipped; a missing item, customer or unit leaves its id null.
        if (PriceHistoryDetailedPanelViewModel.IsVisiblePanel)
        {
            var param = new VendorPriceHistoryPanelInputParams
            {
                ItemId = SelectedOrderItem?.SelectedItemShortModel?.Id,
                CustomerId = SelectedCustomer?.Id,
                UnitOfMeasureId = SelectedOrderItem?.SelectedUnitOfMeasure?.Id,
                IsCustomerFlow = true
            };

            PriceHistoryDetailedPanelViewModel.Refresh(param);
        }

        // The pattern both checks for a null item id and captures it, so this panel is never shown
        // without an item.
        if (ItemWarehouseInfoDetailedViewModel.IsVisiblePanel && SelectedOrderItem?.Model.Item?.Id is { } itemId)
        {
            var parameter = new ItemWarehouseInfoInputModel
            {
                ItemId = itemId,
                WarehouseId = Warehouse?.Id,
            };

            ItemWarehouseInfoDetailedViewModel.Show(parameter);
        }

        if (ItemAdditionInfo is { IsVisiblePanel: true } && OrderItems is not null && OrderItems.Any(x => x.Selected && x.SelectedItemShortModel is not null))
        {
            // Forget starts the load without awaiting it, so this method returns before the panel
            // finishes loading.
            ShowItemDetailPanel().Forget();
        }
    }
}
