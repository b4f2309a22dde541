/*
 * Builds the choices a user is offered before acting on a sale order or one of its items. Each
 * choice is an integer code paired with the display name that AttributeHelper reads from the enum
 * value. The two public entry points switch on the action type and hand off to one private builder
 * per action, and any action type they do not match yields null. The builders decide from the
 * order or item status, the connected objects (purchase orders, quote requests, ship orders,
 * invoices and their drop-ship flags) and company settings fetched fresh on each call. Results can
 * be null, an empty list or one or more options, so callers must handle all three.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.ActionsManagers.SaleOrder.Enums;
using OMS.Core.ActionsManagers.SaleOrderItem.Enums;
using OMS.Core.Helpers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain.Models.ActionsManager.Enums.SaleOrders;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Modules;

namespace OMS.Core.Managers.ActionManagerInitializers;

/// <summary>
/// Holds no state beyond its two injected dependencies, so each call is independent and the result
/// depends only on its arguments and the current settings.
/// </summary>
public class SaleOrderActionManagerInitializer : ISaleOrderActionManagerInitializer
{
    /// <summary>
    /// Read only by the decrease-quantity builder, to ask whether the Purchasing module may be
    /// used.
    /// </summary>
    private readonly ModulesSettingsStorage _modulesSettingsStorage;
    /// <summary>
    /// Fetched at the start of every async builder. Its purchase-order flags decide whether options
    /// that change linked purchase orders appear.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;

    public SaleOrderActionManagerInitializer(ModulesSettingsStorage modulesSettingsStorage,
        CompanySettingsProvider companySettingsProvider)
    {
        _modulesSettingsStorage = modulesSettingsStorage;
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// Neither orderItemId nor orderStatus is read. Only the action type, the connected objects and
    /// the item status shape the result. IncreaseQty and UnreserveItem always return one fixed
    /// option whatever the other inputs are.
    /// </summary>
    public async Task<List<KeyValuePair<int, string>>> InitializeOrderItems(long orderItemId, ActionType actionType,
        IEnumerable<ConnectedObjectDto> connectedObjects, SaleOrderStatus orderStatus, SaleOrderItemStatus itemStatus)
    {
        switch (actionType)
        {
            case ActionType.IncreaseQty:
                return InitIncreaseQtyOrderItem();
            case ActionType.DecreaseQty:
                return await InitDecreaseQtyOrderItem(connectedObjects, itemStatus);
            case ActionType.DeleteOrderItem:
                return await InitDeleteOrderItem(connectedObjects, itemStatus);
            case ActionType.VoidOrderItem:
                return await InitVoidOrderItem(connectedObjects, itemStatus);
            case ActionType.UnreserveItem:
                return InitUnReserveOrderItem();
            default:
                return null;
        }
    }

    /// <summary>
    /// orderId is not read. Void and VoidOrder share one builder, and Close is the only branch that
    /// runs synchronously. Any other action type returns null rather than an empty list.
    /// </summary>
    public async Task<List<KeyValuePair<int, string>>> InitializeOrder(long orderId, ActionType actionType,
        IEnumerable<ConnectedObjectDto> connectedObjects, SaleOrderStatus orderStatus)
    {
        switch (actionType)
        {
            case ActionType.DeleteOrder:
                return await InitDeleteOrder(connectedObjects, orderStatus);
            case ActionType.Void:
            case ActionType.VoidOrder:
                return await InitVoidOrder(connectedObjects, orderStatus);
            case ActionType.Close:
                return InitCloseOrder(connectedObjects, orderStatus);
            case ActionType.ConvertToDraft:
                return await InitConvertToDraft(connectedObjects, orderStatus);
            default:
                return null;
        }
    }

    /// <summary>
    /// Settings are fetched before the status test, even on the not-processed path that never uses
    /// them. A not-processed order gets a single option whose key is the literal 0. Otherwise the
    /// choice depends only on whether any purchase order is linked.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDeleteOrder(IEnumerable<ConnectedObjectDto> connectedObjects,
        SaleOrderStatus orderStatus)
    {
        var companySettings = await _companySettingsProvider.Get();
        if (orderStatus.IsNotProcessed())
            return new List<KeyValuePair<int, string>> { new(0, AttributeHelper.GetDisplayName(DeleteSOActions.Delete)) };

        // With a linked purchase order, the options come from VoidSOActions, not DeleteSOActions.
        // Each option is independently gated, so the list can be empty. For example, with
        // AllowDecreasePurchaseOrderFromSaleOrder off and one drop-ship object, neither option is
        // added.
        if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
        {
            var result = new List<KeyValuePair<int, string>>();

            if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
            {
                result.Add(new KeyValuePair<int, string>((int)VoidSOActions.RemoveQtyFromPo,
                    AttributeHelper.GetDisplayName(VoidSOActions.RemoveQtyFromPo)));
            }

            // The drop-ship test covers every connected object, not only the purchase orders. A
            // single drop-ship entry of any type withholds the keep-quantity option.
            if (connectedObjects.All(x => !x.IsDropShip))
            {
                result.Add(new KeyValuePair<int, string>((int)VoidSOActions.KeepQtyinPOy,
                    AttributeHelper.GetDisplayName(VoidSOActions.KeepQtyinPOy)));
            }

            return result;
        }

        // Reached only when the order is processed and has no linked purchase order.
        return new List<KeyValuePair<int, string>>
        {
            new((int)DeleteSOActions.DeleteAndUnallocateItems,
                AttributeHelper.GetDisplayName(DeleteSOActions.DeleteAndUnallocateItems))
        };
    }

    /// <summary>
    /// Offers options only for a Booked or PartiallyBooked order with a linked purchase order.
    /// Every other case returns an empty list, not null.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitConvertToDraft(IEnumerable<ConnectedObjectDto> connectedObjects,
        SaleOrderStatus orderStatus)
    {
        var companySettings = await _companySettingsProvider.Get();
        // The inner if is the sole body of this outer if. When the order has a purchase order but
        // a different status, control falls through to the empty list below.
        if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
            if (orderStatus is SaleOrderStatus.Booked or SaleOrderStatus.PartiallyBooked)
            {
                var result = new List<KeyValuePair<int, string>>();

                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
                {
                    result.Add(new KeyValuePair<int, string>(
                        (int)SaleOrderConvertToDraftActionType.ConvertToDraftAndRemoveQty,
                        AttributeHelper.GetDisplayName(SaleOrderConvertToDraftActionType.ConvertToDraftAndRemoveQty)));
                }

                // As in the other builders, any drop-ship connected object withholds the plain
                // convert option. The list stays empty if the remove-quantity setting is also off.
                if (connectedObjects.All(x => !x.IsDropShip))
                {
                    result.Add(new KeyValuePair<int, string>(
                        (int)SaleOrderConvertToDraftActionType.ConvertToDraft,
                        AttributeHelper.GetDisplayName(SaleOrderConvertToDraftActionType.ConvertToDraft)));
                }

                return result;
            }

        return new List<KeyValuePair<int, string>>();
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. First comes a booked status with a
    /// purchase order and no quote request, then a quote request without a purchase order, then
    /// both, and finally the unallocate fallback.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitVoidOrder(IEnumerable<ConnectedObjectDto> connectedObjects,
        SaleOrderStatus orderStatus)
    {
        var companySettings = await _companySettingsProvider.Get();
        var isRelatedPoFound = connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0;
        var isRelatedQuoteFound = connectedObjects.Count(x => x.Type == BusinessObjectType.RequestOrder) > 0;
        // The pattern combinator 'or' binds inside the 'is' test, so the status must be Booked or
        // PartiallyBooked and both other conditions must also hold. For example, a Booked order
        // with a purchase order and a quote request fails here and is caught by the both-linked
        // branch instead.
        if (orderStatus is SaleOrderStatus.Booked or SaleOrderStatus.PartiallyBooked &&
            isRelatedPoFound && !isRelatedQuoteFound)
        {
            var items = new List<KeyValuePair<int, string>>();
            if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
            {
                items.Add(new KeyValuePair<int, string>((int)VoidSOActions.RemoveQtyFromPo,
                    AttributeHelper.GetDisplayName(VoidSOActions.RemoveQtyFromPo)));
            }

            if (connectedObjects.All(x => !x.IsDropShip))
            {
                items.Add(new KeyValuePair<int, string>((int)VoidSOActions.KeepQtyinPOy,
                    AttributeHelper.GetDisplayName(VoidSOActions.KeepQtyinPOy)));
            }

            return items;
        }

        // This branch and the next ignore the order status. A quote request alone yields two
        // options regardless of status.
        if (!isRelatedPoFound && isRelatedQuoteFound)
        {
            return new List<KeyValuePair<int, string>>
            {
                new((int)VoidSOActions.VoidSaleOrderAndCloseQuoteRequest,
                    AttributeHelper.GetDisplayName(VoidSOActions.VoidSaleOrderAndCloseQuoteRequest)),
                new((int)VoidSOActions.VoidSaleOrderAndLeaveQuoteRequestOpen,
                    AttributeHelper.GetDisplayName(VoidSOActions.VoidSaleOrderAndLeaveQuoteRequestOpen)),
            };
        }

        // A purchase order plus a quote request always yields the two combined options. The
        // company setting and drop-ship flags that gate the first branch are not consulted here.
        if (isRelatedPoFound && isRelatedQuoteFound)
        {
            return new List<KeyValuePair<int, string>>
            {
                new((int)VoidSOActions.VoidSaleOrderWithRelatedPurchaseOrderAndCloseQuoteRequest,
                    AttributeHelper.GetDisplayName(VoidSOActions.VoidSaleOrderWithRelatedPurchaseOrderAndCloseQuoteRequest)),
                new((int)VoidSOActions.VoidSaleOrderAndLeaveOpenPoAndQuote,
                    AttributeHelper.GetDisplayName(VoidSOActions.VoidSaleOrderAndLeaveOpenPoAndQuote))
            };
        }

        // Also reached when a purchase order is linked but the status is not Booked or
        // PartiallyBooked. Such an order gets VoidAndUnallocate, not purchase-order options.
        return new List<KeyValuePair<int, string>>
        {
            new((int)VoidSOActions.VoidAndUnallocate,
                AttributeHelper.GetDisplayName(VoidSOActions.VoidAndUnallocate))
        };
    }

    /// <summary>
    /// orderStatus is not read. The result depends only on connected ship orders and invoices.
    /// </summary>
    private List<KeyValuePair<int, string>> InitCloseOrder(IEnumerable<ConnectedObjectDto> connectedObjects,
        SaleOrderStatus orderStatus)
    {
        // Only ship orders that are not Shipped, Canceled or Completed count. A ship order in one
        // of those statuses does not make the close offer choices.
        bool isShipOrderRelated = connectedObjects.Count(x => x.Type == BusinessObjectType.ShipOrder
                                                              && !(x.ObjectStatus == (int)ShipOrderStatus.Shipped ||
                                                                  x.ObjectStatus == (int)ShipOrderStatus.Canceled ||
                                                                  x.ObjectStatus == (int)ShipOrderStatus.Completed)) > 0;
        // Unlike ship orders, an invoice for a quote counts whatever its status.
        bool isInvoiceForQuoteRelated =
            connectedObjects.Count(x => x.Type == BusinessObjectType.InvoiceForQuote) > 0;
        // Null here signals that closing needs no choice at all, which callers must tell apart
        // from an empty list.
        if (!isShipOrderRelated && !isInvoiceForQuoteRelated)
        {
            return null;
        }

        // An Invoice in BillOrder sub-status takes precedence over the ship-order check. Such an
        // invoice gets the two advance-billing options instead of voiding ship orders.
        if (connectedObjects.Count(x => x.Type == BusinessObjectType.Invoice && x.ObjectSubStatus == (int)InvoiceSubStatus.BillOrder) > 0)
        {
            return new List<KeyValuePair<int, string>>
            {
                new((int)CloseSOActions.VoidNotShippedQtyOnAdvanceBillingInvoice,
                    AttributeHelper.GetDisplayName(CloseSOActions.VoidNotShippedQtyOnAdvanceBillingInvoice)),
                new((int)CloseSOActions.NotVoidNotShippedQtyOnAdvanceBillingInvoice,
                    AttributeHelper.GetDisplayName(CloseSOActions.NotVoidNotShippedQtyOnAdvanceBillingInvoice)),
            };
        }

        // Also reached when only an invoice for a quote made the guard pass. That case still
        // offers VoidRelatedShipOrders.
        return new List<KeyValuePair<int, string>>
        {
            new((int)CloseSOActions.VoidRelatedShipOrders,
                AttributeHelper.GetDisplayName(CloseSOActions.VoidRelatedShipOrders))
        };
    }

    /// <summary>
    /// Always a single fixed option, independent of status or connected objects.
    /// </summary>
    private List<KeyValuePair<int, string>> InitIncreaseQtyOrderItem()
    {
        return new List<KeyValuePair<int, string>>
        {
            new((int)IncreaseSoItemQtyActions.UpdateSaleOrder,
                AttributeHelper.GetDisplayName(IncreaseSoItemQtyActions.UpdateSaleOrder))
        };
    }

    /// <summary>
    /// Booked items with a purchase order and PartiallyBooked or Canceled items share the same
    /// option logic. The latter do not require a linked purchase order. A Booked item without a
    /// purchase order matches none of the else-if branches and falls through to return null.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDecreaseQtyOrderItem(
        IEnumerable<ConnectedObjectDto> connectedObjects, SaleOrderItemStatus status)
    {
        var companySettings = await _companySettingsProvider.Get();
        if (status == SaleOrderItemStatus.Booked)
        {
            if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
            {
                var items = new List<KeyValuePair<int, string>>();
                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
                {
                    // The without-confirmation setting takes precedence. The Purchasing module is
                    // queried only when that setting is off, and at most one of the two delete
                    // options is added.
                    if (companySettings.AllowDecreasePurchaseOrderFromSaleOrderWithoutConfirmation)
                    {
                        items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation,
                            AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation)));
                    }
                    else if (await _modulesSettingsStorage.CanUseModuleAsync(ModuleType.Purchasing))
                    {
                        items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPO,
                            AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPO)));
                    }
                }

                // When any connected object is drop-ship, unlinking is withheld and deletion
                // without confirmation is added instead, unless it is already present. Every
                // drop-ship case therefore ends with at least that option. For example, with
                // AllowDecreasePurchaseOrderFromSaleOrder off and one drop-ship object, the list
                // holds only DeleteFromPOWithoutConfirmation.
                if (connectedObjects.All(x => !x.IsDropShip))
                {
                    items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.UnlinkFromPo,
                        AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.UnlinkFromPo)));
                }
                else if(items.All(x => x.Key != (int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation))
                {
                    items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation,
                        AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation)));
                }

                return items;
            }
        }
        else if (status == SaleOrderItemStatus.PartiallyBooked || status == SaleOrderItemStatus.Canceled)
        {
            // Same construction as the Booked branch, including the drop-ship fallback, but
            // applied without first checking for a linked purchase order.
            var items = new List<KeyValuePair<int, string>>();
            if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
            {
                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrderWithoutConfirmation)
                {
                    items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation,
                        AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation)));
                }
                else if (await _modulesSettingsStorage.CanUseModuleAsync(ModuleType.Purchasing))
                {
                    items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPO,
                        AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPO)));
                }
            }

            if (connectedObjects.All(x => !x.IsDropShip))
            {
                items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.UnlinkFromPo,
                    AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.UnlinkFromPo)));
            }
            else if(items.All(x => x.Key != (int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation))
            {
                items.Add(new KeyValuePair<int, string>((int)DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation,
                    AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.DeleteFromPOWithoutConfirmation)));
            }

            return items;
        }
        else if (status is SaleOrderItemStatus.Allocated or SaleOrderItemStatus.Picked or SaleOrderItemStatus.Packed)
            return new List<KeyValuePair<int, string>>
            {
                new((int)DecreaseSoItemQtyActions.UnallocateItems,
                    AttributeHelper.GetDisplayName(DecreaseSoItemQtyActions.UnallocateItems))
            };

        // Any other status, and a Booked item without a purchase order, produce null.
        return null;
    }

    /// <summary>
    /// Booked and PartiallyBooked items are handled identically. With a purchase order, the two
    /// options are gated by the setting and the drop-ship flags, so the list may be empty. Without
    /// one, unallocation is the only option.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDeleteOrderItem(IEnumerable<ConnectedObjectDto> connectedObjects,
        SaleOrderItemStatus itemStatus)
    {
        var companySettings = await _companySettingsProvider.Get();
        if (itemStatus == SaleOrderItemStatus.Booked)
        {
            if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
            {
                var items = new List<KeyValuePair<int, string>>();

                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
                {
                    items.Add(new KeyValuePair<int, string>((int)DeleteSOItemActions.DeleteAndDeletePO,
                        AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndDeletePO)));
                }

                if (connectedObjects.All(x => !x.IsDropShip))
                {
                    items.Add(new KeyValuePair<int, string>((int)DeleteSOItemActions.DeleteAndKeepPO,
                        AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndKeepPO)));
                }

                return items;
            }

            return new List<KeyValuePair<int, string>>
            {
                new((int)DeleteSOItemActions.DeleteAndUnallocateItems,
                    AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndUnallocateItems))
            };
        }

        if (itemStatus == SaleOrderItemStatus.PartiallyBooked)
        {
            if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
            {
                var items = new List<KeyValuePair<int, string>>();

                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
                {
                    items.Add(new KeyValuePair<int, string>((int)DeleteSOItemActions.DeleteAndDeletePO,
                        AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndDeletePO)));
                }

                if (connectedObjects.All(x => !x.IsDropShip))
                {
                    items.Add(new KeyValuePair<int, string>((int)DeleteSOItemActions.DeleteAndKeepPO,
                        AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndKeepPO)));
                }

                return items;
            }

            return new List<KeyValuePair<int, string>>
            {
                new((int)DeleteSOItemActions.DeleteAndUnallocateItems,
                    AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndUnallocateItems))
            };
        }

        // Because Booked and PartiallyBooked are handled above, this test sees only the remaining
        // statuses. These three cases return an empty list, meaning no delete option.
        if (itemStatus.IsNotProcessed() || itemStatus == SaleOrderItemStatus.Canceling || itemStatus == SaleOrderItemStatus.WaitingAggregation)
        {
            return new List<KeyValuePair<int, string>>();
        }

        // Fallback for every other item status.
        return new List<KeyValuePair<int, string>>
        {
            new((int)DeleteSOItemActions.DeleteAndUnallocateItems,
                AttributeHelper.GetDisplayName(DeleteSOItemActions.DeleteAndUnallocateItems))
        };
    }

    /// <summary>
    /// Booked items branch on whether a purchase order is linked. PartiallyBooked and Canceled
    /// items always get the purchase-order options, with no purchase-order check. Unlike the
    /// decrease builder, there is no drop-ship fallback, so those lists can be empty.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitVoidOrderItem(
        IEnumerable<ConnectedObjectDto> connectedObjects, SaleOrderItemStatus itemStatus)
    {
        var companySettings = await _companySettingsProvider.Get();
        if (itemStatus == SaleOrderItemStatus.Booked)
        {
            if (connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0)
            {
                var items = new List<KeyValuePair<int, string>>();
                if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
                {
                    items.Add(new KeyValuePair<int, string>((int)VoidSOItemActions.RemoveQtyFromPo,
                        AttributeHelper.GetDisplayName(VoidSOItemActions.RemoveQtyFromPo)));
                }

                if (connectedObjects.All(x => !x.IsDropShip))
                {
                    items.Add(new KeyValuePair<int, string>((int)VoidSOItemActions.KeepQtyinPOy,
                        AttributeHelper.GetDisplayName(VoidSOItemActions.KeepQtyinPOy)));
                }

                // Empty when the remove-quantity setting is off and any connected object is
                // drop-ship.
                return items;
            }

            return new List<KeyValuePair<int, string>>
            {
                new((int)VoidSOItemActions.VoidAndUnallocateItems,
                    AttributeHelper.GetDisplayName(VoidSOItemActions.VoidAndUnallocateItems))
            };
        }

        // Same gating as the Booked branch with a purchase order, but entered without requiring
        // any linked purchase order.
        if (itemStatus == SaleOrderItemStatus.PartiallyBooked || itemStatus == SaleOrderItemStatus.Canceled)
        {
            var items = new List<KeyValuePair<int, string>>();
            if (companySettings.AllowDecreasePurchaseOrderFromSaleOrder)
            {
                items.Add(new KeyValuePair<int, string>((int)VoidSOItemActions.RemoveQtyFromPo,
                    AttributeHelper.GetDisplayName(VoidSOItemActions.RemoveQtyFromPo)));
            }

            if (connectedObjects.All(x => !x.IsDropShip))
            {
                items.Add(new KeyValuePair<int, string>((int)VoidSOItemActions.KeepQtyinPOy,
                    AttributeHelper.GetDisplayName(VoidSOItemActions.KeepQtyinPOy)));
            }

            return items;
        }

        // Items already allocated, picked or packed get only the unallocating void.
        if (itemStatus is SaleOrderItemStatus.Allocated or SaleOrderItemStatus.Picked or SaleOrderItemStatus.Packed)
            return new List<KeyValuePair<int, string>>
            {
                new((int)VoidSOItemActions.VoidAndUnallocateItems,
                    AttributeHelper.GetDisplayName(VoidSOItemActions.VoidAndUnallocateItems))
            };

        // Any status not matched above returns null, which differs from the empty list the
        // purchase-order branches can return.
        return null;
    }

    /// <summary>
    /// Always a single fixed option that leaves the item open after unreserving.
    /// </summary>
    private List<KeyValuePair<int, string>> InitUnReserveOrderItem()
    {
        return new List<KeyValuePair<int, string>>
        {
            new((int)SaleOrderItemUnReserveActionType.UnReserveAndLeaveOpen,
                AttributeHelper.GetDisplayName(SaleOrderItemUnReserveActionType.UnReserveAndLeaveOpen))
        };
    }
}
