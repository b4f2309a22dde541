/*
 * Handles sale order discounts in the edit view model: a discount on the selected lines, an
 * order-wide discount spread over every undiscounted line, and turning an existing order-level
 * discount into line discounts. Each entry point first checks the user's role, falling back to an
 * admin verification dialog when overrides are allowed. It then passes parameters to the discount
 * price dialog through ViewParams and applies the returned DiscountPriceResult. Order-wide
 * discounts go through SetDiscountOnOrder, which clears the order-level amount and rate, sets each
 * line and puts any rounding remainder on one line. Totals and payment term amounts are
 * recalculated afterwards.
 */
using MoreLinq;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Interfaces;
using OMS.Navigation;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers;
using OMS.View.Core.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Managers;
using OMS.ViewModels.SaleOrder.Base;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.Design;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>
    , ICustomerPaymentBasedViewModel
    , IDiscountableOrderModel
    , ISaleOrderViewModel
    , ICustomerHoldOrder
    , IContainsMarkerDetailedPanel
    , ISyncEntityViewModel
    , ICalculateOrderTotal
    , IInvoiceDetailedPanelParent
    , IAddFreightParentViewModel
    , IHandleEscOrder
    , IAskAndQuickSaveViewModel<SaleOrderModel>
{
    /// <summary>
    /// Converts the order-level DiscountAmount into line discounts after the user confirms. The
    /// amount becomes a percentage of the undiscounted lines' total and is spread by
    /// SetDiscountOnOrder; for example 50 off lines totalling 400 gives a rate of 12.5.
    /// </summary>
    public void ReOrganizeDiscount()
    {
        var result = _messageDialog.Show("This order has a discount at the order level, would you like to upgrade it?", MessageType.Question, MessageBoxButton.YesNo);
        if (result != MessageBoxResult.Yes)
            return;

        // With a zero line total (counting the lines RemoveDiscount clears) there is nothing to
        // share the amount over, so the order-level discount is kept as it is.
        var anySelected = OrderItems.Any(x => x.Selected);
        if ((OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader && x.SelectedItemShortModel != null && !x.SelectedItemShortModel.IgnoreDiscount
                && ((x.DiscountRate ?? 0) == 0 || x.IsDiscountApplied && (!anySelected || x.Selected))).Sum(x => x.Amount) ?? 0) == 0)
            return;

        // The amount and taxable flag are read before RemoveDiscount runs, so what gets
        // redistributed is the discount the order carried when this method started.
        decimal discountAmount = DiscountAmount ?? 0;
        bool discountTaxable = DiscountTaxable;
        RemoveDiscount();

        // Lines are chosen after RemoveDiscount, so lines whose discount it cleared now have a
        // zero rate and share in the new discount. The check above counted these same lines in
        // advance.
        var itemsWithoutDiscount = OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader && x.SelectedItemShortModel != null && !x.SelectedItemShortModel.IgnoreDiscount && (x.DiscountRate ?? 0) == 0).ToList();
        decimal? totalAmount = itemsWithoutDiscount.Sum(x => x.Amount);
        // The rate is derived from the amount and rounded with RoundTotal away from zero, e.g. 50
        // / 400 * 100 = 12.5.
        decimal rate = discountAmount / (totalAmount ?? 0) * 100;
        SetDiscountOnOrder(itemsWithoutDiscount, new DiscountPriceResult { DiscountAmount = discountAmount, DiscountRate = RoundHelper.RoundTotal(rate, MidpointRounding.AwayFromZero), DiscountTaxable = discountTaxable });
        CalculateTotalAmount();
    }

    private void AddDiscount()
    {
        // Without the DiscountSaleOrder role the user can still proceed, but only when admin
        // override is allowed and an admin verifies for that permission.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.DiscountSaleOrder))
        {
            if (!AllowAddDiscountWithAdminOverride)
                return;

            ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
            ViewParams["Permissions"] = new[] { UserRoles.DiscountSaleOrder };
            // Result blocks until the verification dialog finishes; anything other than an
            // explicit true, including null, cancels.
            bool? verified = _navigationExplorer.ShowAdminVerificationDialog().Result;

            if (verified != true)
                return;
        }

        // Only selected lines are discounted. With no selection the focused SelectedOrderItem is
        // used instead, under the same empty, header and IgnoreDiscount rules.
        var itemsWithoutDiscount = OrderItems.Where(x => x.Selected && !x.IsEmptyItem && !x.IsHeader && !x.IgnoreDiscount).ToList();

        if (itemsWithoutDiscount.Count == 0 && SelectedOrderItem is { IsEmptyItem: false, IsHeader: false, IgnoreDiscount: false })
            itemsWithoutDiscount.Add(SelectedOrderItem);

        // SaleOrderGroupSubItemViewModel lines in NestingOrderItems mode are dropped. headerItems
        // is a lazy query, evaluated once by Except against the list it was built from.
        var headerItems = itemsWithoutDiscount.Where(x => x is SaleOrderGroupSubItemViewModel
        {
            OrderItemGroupMode: OrderItemGroupMode.NestingOrderItems
        });

        itemsWithoutDiscount = itemsWithoutDiscount.Except(headerItems).ToList();

        if (itemsWithoutDiscount.Count == 0)
            return;

        // The dialog starts from the lines' summed amount. Taxable starts true when every line is
        // discount-taxable or none has a tax code.
        var priceInitParam = new DiscountPriceInitParam
        {
            CanDelete = false,
            Amount = itemsWithoutDiscount.Sum(x => x.Amount),
            DiscountTaxable = itemsWithoutDiscount.All(x => x.DiscountTaxable) || itemsWithoutDiscount.All(x => x.SelectedTaxCode is null),
            BusinessObjectType = BusinessObjectType.SaleOrder
        };
        ViewParams["DiscountPriceInitParam"] = priceInitParam;
        DialogResult dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrder);

        // Nothing changes unless the dialog is confirmed and returns a DiscountPriceResult.
        if (dialogResult.Result is not true || !dialogResult.HasOutputResult<DiscountPriceResult>())
            return;

        var outputResult = dialogResult.GetOutputResult<DiscountPriceResult>();

        // When every child of a group line is selected, the children leave the set, so only the
        // group line receives the discount and the children don't receive it a second time. A
        // partly selected group keeps its selected children.
        foreach (var kv in itemsWithoutDiscount.Where(x => x is SaleOrderGroupItemViewModel).Cast<SaleOrderGroupItemViewModel>().ToList())
        {
            var selectedItems = kv.GroupItems.Where(x => x.Selected).ToList();

            if (kv.GroupItems.Count != selectedItems.Count)
                continue;

            foreach (var item in selectedItems)
                itemsWithoutDiscount.Remove(item);
        }

        // discountAmount is passed by ref through each ApplyDiscount call, so each line can read
        // and update what remains of the requested amount. The order of the list therefore
        // matters.
        decimal? discountAmount = outputResult.DiscountAmount;

        foreach (var item in itemsWithoutDiscount)
            item.ApplyDiscount(outputResult.DiscountRate!.Value, ref discountAmount, outputResult.DiscountTaxable);

        ChangePaymentTermAmounts(false, itemsWithoutDiscount.ToArray());

        decimal? discountsAmount = 0.0m;
        // Sums the discount actually applied. Non-nesting group lines report their children's
        // total and refresh their header and footer amounts; other lines report their own
        // DiscountAmount.
        foreach (var item in itemsWithoutDiscount)
        {
            if (item is SaleOrderGroupItemViewModel header && header.OrderItemGroupMode != OrderItemGroupMode.NestingOrderItems)
            {
                discountsAmount += header.CalculateChildDiscountAmount();
                header.UpdateFooterAndHeaderAmount();
            }
            else
                discountsAmount += item.DiscountAmount;
        }

        // If the applied total differs from the requested amount, the last line gets ApplyDiscount
        // again with the discountAmount left by the first loop. DiscountRate is dereferenced with
        // ! here and above, so the dialog result must carry a rate.
        if (outputResult.DiscountAmount != null && discountsAmount.Equals(outputResult.DiscountAmount) == false)
        {
            SaleOrderItemViewModel lastItem = itemsWithoutDiscount.Last();
            lastItem.ApplyDiscount(outputResult.DiscountRate!.Value, ref discountAmount, outputResult.DiscountTaxable);
        }
    }

    /// <summary>
    /// Uses the same selection as AddDiscount but without the IgnoreDiscount filter. A selection of
    /// only ignored lines therefore passes here, and AddDiscount then returns without opening the
    /// dialog.
    /// </summary>
    private bool CanAddDiscount()
    {
        // No discounts in the cancelled, cross-dock shipping or ready-to-ship buckets.
        if (Model is { Bucket: SaleOrderBucket.Cancelled or SaleOrderBucket.ShippingCrossDock or SaleOrderBucket.ReadyToShipComplete or SaleOrderBucket.ReadyToShipPartial })
            return false;

        if (OrderItems == null)
            return false;

        var itemsWithoutDiscount = OrderItems.Where(x => x.Selected && !x.IsEmptyItem && !x.IsHeader).ToList();

        if (itemsWithoutDiscount.Count == 0 && SelectedOrderItem is { IsEmptyItem: false, IsHeader: false })
            itemsWithoutDiscount.Add(SelectedOrderItem);

        var headerItems = itemsWithoutDiscount.Where(x => x is SaleOrderGroupSubItemViewModel
        {
            OrderItemGroupMode: OrderItemGroupMode.NestingOrderItems
        });

        itemsWithoutDiscount = itemsWithoutDiscount.Except(headerItems).ToList();

        if (!itemsWithoutDiscount.Any())
            return false;

        // One line that is already discounted, fails IsValid, or is picked up or being picked up
        // blocks the whole selection.
        if (itemsWithoutDiscount.Any(x => x.IsDiscountApplied || !x.IsValid()))
            return false;

        if (itemsWithoutDiscount.Any(x => x.Status is SaleOrderItemStatus.PickedUp or SaleOrderItemStatus.PickingUp))
            return false;

        // A non-nesting group line qualifies only if none of its children has a discount and all
        // of them are selected.
        var groupDiscounts = itemsWithoutDiscount.Where(x => x is SaleOrderGroupItemViewModel && x.OrderItemGroupMode != OrderItemGroupMode.NestingOrderItems).ToList();

        if (groupDiscounts.Any())
        {
            foreach (var item in groupDiscounts.Cast<SaleOrderGroupItemViewModel>().ToList())
            {
                if (item.GroupItems.Any(x => x.IsDiscountApplied))
                    return false;

                var selectedItems = item.GroupItems.Where(x => x.Selected).ToList();

                if (item.GroupItems.Count != selectedItems.Count)
                    return false;
            }
        }

        // A non-nesting sub item is blocked when its header line already carries a discount.
        var headerGroupDiscounts = itemsWithoutDiscount.Where(x => x is SaleOrderGroupSubItemViewModel && x.OrderItemGroupMode != OrderItemGroupMode.NestingOrderItems).ToList();

        if (!headerGroupDiscounts.Any())
            return true;

        foreach (var item in headerGroupDiscounts.Cast<SaleOrderGroupSubItemViewModel>().ToList())
        {
            if (item.HeaderItem.IsDiscountApplied)
                return false;
        }

        return true;
    }

    private async Task ApplyDiscountToOrder()
    {
        // Same role fallback as AddDiscount, but checked against DiscountOrderSaleOrder.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.DiscountOrderSaleOrder))
        {
            if (!AllowAddDiscountWithAdminOverride)
                return;

            ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
            ViewParams["Permissions"] = new[] { UserRoles.DiscountOrderSaleOrder };
            bool? verified = _navigationExplorer.ShowAdminVerificationDialog().Result;

            if (verified != true)
                return;
        }

        // The extended property pattern matches only when SelectedItemShortModel is non-null, and
        // a DiscountRate of null or 0 leaves discounted lines out. Selection is ignored, so every
        // eligible line in the order takes part.
        var itemsWithoutDiscount = OrderItems.Where(x => x is { IsEmptyItem: false, IsHeader: false, SelectedItemShortModel.IgnoreDiscount: false, DiscountRate: null or 0 }).ToList();
        var priceInitParam = new DiscountPriceInitParam { Amount = itemsWithoutDiscount.Sum(x => x.Amount), CanDelete = false, BusinessObjectType = BusinessObjectType.SaleOrder };
        ViewParams["DiscountPriceInitParam"] = priceInitParam;
        DialogResult dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrder);

        if (dialogResult.Result is not true || !dialogResult.HasOutputResult<DiscountPriceResult>())
            return;

        var outputResult = dialogResult.GetOutputResult<DiscountPriceResult>()!;

        SetDiscountOnOrder(itemsWithoutDiscount, outputResult);
        CalculateTotalAmount();
        // Totals are recalculated first, then payment term amounts for the changed lines, then the
        // payments tab.
        ChangePaymentTermAmounts(false, itemsWithoutDiscount.ToArray());
        RecalculatePaymentsOnPaymentTab();
    }

    private void SetDiscountOnOrder(IList<SaleOrderItemViewModel> itemsWithoutDiscount, DiscountPriceResult outputResult)
    {
        // The order-level amount and rate are cleared because the discount now lives on the lines.
        DiscountAmount = null;
        DiscountRate = null;
        itemsWithoutDiscount.ForEach(x => x.SetDiscount(outputResult));

        // Workaround: Difference of amount of discount should be added on the last item which has larger discount amount than the difference
        var itemsDiscountAmount = itemsWithoutDiscount.Sum(x => x.DiscountAmount);

        if (itemsDiscountAmount.Equals(outputResult.DiscountAmount) == true)
            return;

        var difference = outputResult.DiscountAmount - itemsWithoutDiscount.Sum(x => x.DiscountAmount);
        // Example: 100 split over three equal lines gives 33.33 each, so difference is 0.01 and
        // the last line becomes 33.34. A negative difference goes to the last line whose discount
        // exceeds it, so no line drops below zero.
        var lastItem = itemsWithoutDiscount.LastOrDefault(x => difference > 0 || x.DiscountAmount > Math.Abs(difference ?? 0));

        if (lastItem is null)
            return;

        lastItem.DiscountAmount += difference;

        if (lastItem.DiscountAmount is null || lastItem.Amount is null)
            return;

        // The rate is rebuilt from the adjusted amount, e.g. 33.34 on a 100 line gives 33.34, and
        // the line amount is recalculated.
        lastItem.DiscountRate = RoundHelper.RoundRate(lastItem.DiscountAmount.Value / lastItem.Amount.Value * 100, MidpointRounding.AwayFromZero);
        lastItem.CalculateAmount();
    }

    /// <summary>
    /// Opening the discount is disabled while _hasItemDiscount is set.
    /// </summary>
    private bool CanOpenDiscount()
    {
        return !_hasItemDiscount;
    }

    private void RecalculateDiscount()
    {
        // Only an order-level rate is recalculated; with no rate the discount manager is not
        // called.
        if (DiscountRate.HasValue)
            _discountManager.RecalculateDiscountAmount(this);
    }
}
