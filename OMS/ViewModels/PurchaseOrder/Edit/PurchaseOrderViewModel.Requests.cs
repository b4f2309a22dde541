/*
 * Applies a set of selected purchase order requests to the order being edited. With merging on,
 * the user first picks a link method in a radio-button dialog. The selling items for the requests'
 * item ids are then loaded, and the requests are grouped by item, with one service call per group
 * to build purchase order items. A group whose item is already a line on the order updates that
 * line. Otherwise new item view models are inserted after the last line that has an item. With
 * merging off, the work goes to the other `ApplyRequests` overload.
 */
using NLog;
using OMS.Core.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dialogs.Models;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using OMS.Models.Shared;
using OMS.Measurements;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using Flurl.Http;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.UserControls.Dialogs;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.ViewModels.PurchaseOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
{
    public async Task ApplyRequests(PurchaseOrderRequestListItemShortViewModel[] requests, bool mergeItems)
    {
        if (mergeItems)
        {
            // The dialog's choices, default and button text are put into ViewParams before the
            // dialog is created below.
            ViewParams["InputParameter"] = new RadioButtonDialogInitEnumModel()
            {
                EnumValues = new List<Enum>() { LinkPORequestToPOMethod.OnlyLinkRequests, LinkPORequestToPOMethod.LinkRequestsAndUpdateQuantity },
                DefaultValue = LinkPORequestToPOMethod.OnlyLinkRequests,
                Message = Dictionary.m_applyPORequestsMethodQuestion,
                ApplyButtonName = "Link"
            };

            var linkPoRequestToPoMethodResult = await new DialogControl<Enum>(typeof(RadioButtonDialog)).ShowDialog();

            // A null dialog result ends the method with no order lines changed.
            if (linkPoRequestToPoMethodResult == null)
                return;
            
            var method = (LinkPORequestToPOMethod)linkPoRequestToPoMethodResult;

            // Requests without an item id are left out, and duplicates are removed, so ids 5, 5,
            // null, 7 load items [5, 7].
            var selectedRequestItemIds = requests.Where(x => x.ItemId.HasValue).Select(c => c.ItemId.GetValueOrDefault()).Distinct().ToList();
            var selectedItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = selectedRequestItemIds,
                UomType = UnitOfMeasureBusinessObjectType.BuyingUom,
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id
            });
            
            foreach (var request in requests.GroupBy(x => x.ItemId))
            {
                // Only a real, non-empty line that is not a group sub-item can take the merge for
                // this item.
                var item = OrderItems.FirstOrDefault(x => x is { IsEmptyItem: false, SelectedItem: not null } && x is not PurchaseOrderGroupSubItemViewModel && x.SelectedItem.Id == request.Key);
                    
                // The existing line's model, or null when there is none, is passed so the service
                // can build items against it. `Model.Id` and each request `Id` must be set, or the
                // `!.Value` access throws.
                var poItems = await _purchaseOrderService.CreatePurchaseOrderItemsFromRequestAsync(Model.Id!.Value, request.Select(x => x.Id!.Value).ToArray(), item?.Model, method);

                if (item != null)
                {
                    // Only the first returned item is used to update the existing line.
                    var newPoItem = poItems.First();
                    await item.Map(newPoItem, item.SelectedItem, false);

                    item.NewPoRequestsQty = newPoItem.Qty;

                    item.CalculateCasesByQty();
                    // Once the order has left the New status, the merged line can no longer be
                    // edited.
                    if (PurchaseOrderStatus is not PurchaseOrderStatus.New)
                    {
                        item.CanChangeQty = false;
                        item.CanChange = false;
                    }
                }
                else
                {
                    // New lines go just after the last line with an item, or at the top when there
                    // is none. For lines [A, B, empty], B is at index 1, so inserting starts at 2,
                    // ahead of the trailing empty line.
                    var indexToInsert = 0;
                    var lastItem = OrderItems.LastOrDefault(c => c.SelectedItem != null);

                    if (lastItem != null)
                    {
                        var index = OrderItems.IndexOf(lastItem);
                        indexToInsert = index + 1;
                    }
                    foreach (var purchaseOrderItemShortModel in poItems)
                    {
                        var vm = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
                        vm.ParentViewModel = this;
                        // The parent is set before `Initialize` runs on each resolved view model.
                        await vm.Initialize();

                        // `First` throws if the loaded selling items lack this item id.
                        await vm.Map(purchaseOrderItemShortModel, selectedItems.First(x => x.Id == purchaseOrderItemShortModel.ItemId), false);

                        vm.CanChangeQty = CanUpdate;
                        vm.CanChange = CanUpdate;
                        vm.ValidateGreaterThanReceivedQty = false;
                        
                        OrderItems.Insert(indexToInsert, vm);
                        // Moving the index forward keeps several new items in the order the
                        // service returned them.
                        indexToInsert++;
                    }
                }
            }

            // Marks the order dirty and refreshes totals. This path does not touch MergeBeforeSave,
            // unlike the plain path.
            IsChanged = true;
            UpdateTotal();
        }
        else
        {
            await ApplyRequests(requests);
        }
    }
}
