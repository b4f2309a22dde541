/*
 * Reloads the ship order's shipping-lock state from the account lock service. It clears every lock
 * flag, message and both banners, then fills them from the service result for the current customer
 * and order. An order-level block or override fills the order banner. An account-level block
 * records its details and fills the account banner with an override button; an override-only
 * result shows that banner without one.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.ShipOrders;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Customer.AccountLock.Helpers;

namespace OMS.ViewModels.ShipOrders.Edit;

public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IHandleEscOrder,
    IAskAndQuickSaveViewModel<ShipOrderModel>
{
    private async Task UpdateAccountLocksForCustomer()
    {
        // Clearing first means an early return still leaves the flags, messages and banners empty
        // rather than holding a previous result.
        IsShippingLocked = false;
        IsOrderShippingLocked = false;
        IsRefreshedPastDue = false;
        RefreshedPastDueMessage = null;
        IsShippingPaymentRequired = false;
        ShippingPaymentMessage = null;
        AccountLockBanner.Reset();
        OrderLockBanner.Reset();

        // An unsaved order or one with no customer has nothing to look up.
        if (Model?.Id == null || !Model.CustomerId.HasValue)
            return;

        var result = await _accountLockService.GetShippingLockForShipOrder(Model.CustomerId.Value, Model.Id.Value);
        if (result == null)
            return;

        IsRefreshedPastDue = result.RefreshedPastDue;
        RefreshedPastDueMessage = result.RefreshedPastDueMessage;
        IsShippingPaymentRequired = result.PaymentIsBlocked;
        ShippingPaymentMessage = result.PaymentBlockMessage;

        if (result.OrderLockIsBlocked || result.OrderLockIsOverridden)
        {
            // An override alone leaves this false but still populates the order banner.
            IsOrderShippingLocked = result.OrderLockIsBlocked;
            AccountLockBannerBuilder.PopulateOrderLockShippingLevel(
                OrderLockBanner, result, result.OrderLockIsBlocked, OverrideShippingCommand);
        }

        // The order-level state set above is kept when there is no account-level block or
        // override.
        if (!result.IsBlocked && !result.IsOverridden)
            return;

        if (result.IsBlocked)
        {
            ShippingLockTypeLabel = result.LockTypeLabel;
            ShippingLockReason = result.Reason;
            ShippingLockedBy = result.AppliedByUserName;
            ShippingLockedAt = result.AppliedAt;
            ShippingLockOrigin = result.OriginCustomerName;
            ShippingLockInherited = result.OriginIsInherited;
            IsShippingLocked = true;
            AccountLockBannerBuilder.PopulateShippingLevel(AccountLockBanner, result,
                showOverrideButton: true, OverrideShippingCommand);
        }
        else if (!IsShippingOverridden)
        {
            // Only an overridden, unblocked lock reaches here, and the banner stays empty once
            // this view has set IsShippingOverridden.
            AccountLockBannerBuilder.PopulateShippingLevel(AccountLockBanner, result,
                showOverrideButton: false, overrideCommand: null);
        }
    }
}
