using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.ViewModels.Customer.AccountLock
{
    /// <summary>
    /// Decides whether an authorizer's roles allow overriding a customer hold on a document. The
    /// per-reason roles of sale orders and held orders are the ones the admin verification dialog
    /// checks; quotes need OverrideHoldOrder (finance and sales scope) or OverrideHoldQuote (sales
    /// scope); a shipping-payment override needs OverrideRequiredPaymentBeforeShipping.
    /// </summary>
    public class HoldOverridePermissionHelper
    {
        public bool CanAuthorizeHold(IList<UserRoles> roles, IList<CustomerHoldOnReason> reasons, BusinessObjectType orderType,
            HoldedOrderAdminOverrideType overrideType, bool isOrderLockOverride, bool isShippingPaymentOverride)
        {
            roles ??= new List<UserRoles>();
            reasons ??= new List<CustomerHoldOnReason>();

            if (isShippingPaymentOverride && !roles.Contains(UserRoles.OverrideRequiredPaymentBeforeShipping))
            {
                return false;
            }

            switch (orderType)
            {
                case BusinessObjectType.Quote:
                case BusinessObjectType.MixedOrderDto:
                    return overrideType switch
                    {
                        HoldedOrderAdminOverrideType.FinanceAndSales => roles.Contains(UserRoles.OverrideHoldOrder),
                        HoldedOrderAdminOverrideType.Sales or HoldedOrderAdminOverrideType.Quote =>
                            roles.Contains(UserRoles.OverrideHoldOrder) || roles.Contains(UserRoles.OverrideHoldQuote),
                        _ => false
                    };

                case BusinessObjectType.SaleOrder:
                    return (!reasons.Contains(CustomerHoldOnReason.CreditLimitReached) || roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit2))
                           && (!reasons.Contains(CustomerHoldOnReason.CreditLimitCrossed) || roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit3))
                           && (!reasons.Contains(CustomerHoldOnReason.PaymentsOverdue) || roles.Contains(UserRoles.HoldedSaleOrderAdminOverrideCreditLimit4));

                case BusinessObjectType.HoldedOrder:
                    return HeldOrderReasonAllowed(roles, reasons, overrideType, CustomerHoldOnReason.CreditLimitReached, UserRoles.HoldedOrderAdminOverrideCreditLimit2, UserRoles.HoldedOrderAdminOverrideCreditLimit5)
                           && HeldOrderReasonAllowed(roles, reasons, overrideType, CustomerHoldOnReason.CreditLimitCrossed, UserRoles.HoldedOrderAdminOverrideCreditLimit3, UserRoles.HoldedOrderAdminOverrideCreditLimit6)
                           && HeldOrderReasonAllowed(roles, reasons, overrideType, CustomerHoldOnReason.PaymentsOverdue, UserRoles.HoldedOrderAdminOverrideCreditLimit4, UserRoles.HoldedOrderAdminOverrideCreditLimit7);

                default:
                    // Any other document (an order lock included) needs the general hold override.
                    return roles.Contains(UserRoles.OverrideHoldOrder) || roles.Contains(UserRoles.HoldedOrderAdminOverride);
            }
        }

        /// <summary>
        /// A held order's reason is covered by the cashier role with the Cashier scope and by the
        /// payment role with the Payment scope; with any other scope the reason does not block.
        /// </summary>
        private static bool HeldOrderReasonAllowed(IList<UserRoles> roles, IList<CustomerHoldOnReason> reasons,
            HoldedOrderAdminOverrideType overrideType, CustomerHoldOnReason reason, UserRoles cashierRole, UserRoles paymentRole)
        {
            if (!reasons.Contains(reason))
            {
                return true;
            }

            return overrideType switch
            {
                HoldedOrderAdminOverrideType.Cashier => roles.Contains(cashierRole),
                HoldedOrderAdminOverrideType.Payment => roles.Contains(paymentRole),
                _ => true
            };
        }
    }
}
