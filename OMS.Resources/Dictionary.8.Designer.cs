namespace OMS.Resources
{
    /// <summary>
    ///    Provides access to localized dictionary entries.
    /// </summary>
    public partial class Dictionary
    {
        /// <summary>
        ///   Searches the dictionary for a localized string similar to Past Due After Processing.
        /// </summary>
        public static string l_customerPastDueAfterProcessing
        {
            get
            {
                return ResourceManager.GetString("l_customerPastDueAfterProcessing", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Details.
        /// </summary>
        public static string l_details
        {
            get
            {
                return ResourceManager.GetString("l_details", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Hide Details.
        /// </summary>
        public static string l_hideDetails
        {
            get
            {
                return ResourceManager.GetString("l_hideDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Over Credit Limit.
        /// </summary>
        public static string l_overCreditLimit
        {
            get
            {
                return ResourceManager.GetString("l_overCreditLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to overridden.
        /// </summary>
        public static string l_overridden
        {
            get
            {
                return ResourceManager.GetString("l_overridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock Order.
        /// </summary>
        public static string l_lockOrder
        {
            get
            {
                return ResourceManager.GetString("l_lockOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock Shipping.
        /// </summary>
        public static string l_lockShipping
        {
            get
            {
                return ResourceManager.GetString("l_lockShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock Shipping for all related accounts.
        /// </summary>
        public static string l_lockShippingAllRelated
        {
            get
            {
                return ResourceManager.GetString("l_lockShippingAllRelated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Account Lock.
        /// </summary>
        public static string l_accountLock
        {
            get
            {
                return ResourceManager.GetString("l_accountLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to {0}: {1} Locked: {2}.
        /// </summary>
        public static string l_orderLockReasonFormat
        {
            get
            {
                return ResourceManager.GetString("l_orderLockReasonFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Over Credit Limit.
        /// </summary>
        public static string l_creditHoldOverCreditLimit
        {
            get
            {
                return ResourceManager.GetString("l_creditHoldOverCreditLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Both order entry and shipping will be locked..
        /// </summary>
        public static string l_bothOrderEntryAndShippingWillBeLocked
        {
            get
            {
                return ResourceManager.GetString("l_bothOrderEntryAndShippingWillBeLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sale orders for this customer can still be entered and processed..
        /// </summary>
        public static string l_shippingOnlySaleOrdersCanStillBeEnteredAndProcessed
        {
            get
            {
                return ResourceManager.GetString("l_shippingOnlySaleOrdersCanStillBeEnteredAndProcessed", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Only this account.
        /// </summary>
        public static string l_accountLockScopeCustomerOnly
        {
            get
            {
                return ResourceManager.GetString("l_accountLockScopeCustomerOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account and the selected related accounts.
        /// </summary>
        public static string l_accountLockScopeSelectedRelated
        {
            get
            {
                return ResourceManager.GetString("l_accountLockScopeSelectedRelated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account and all related accounts.
        /// </summary>
        public static string l_accountLockScopeAllRelated
        {
            get
            {
                return ResourceManager.GetString("l_accountLockScopeAllRelated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Order Entry.
        /// </summary>
        public static string l_orderEntry
        {
            get
            {
                return ResourceManager.GetString("l_orderEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Shipping.
        /// </summary>
        public static string l_shipping
        {
            get
            {
                return ResourceManager.GetString("l_shipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Couldn&apos;t apply the lock..
        /// </summary>
        public static string m_couldNotApplyTheLock
        {
            get
            {
                return ResourceManager.GetString("m_couldNotApplyTheLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Unable to override the ship order...
        /// </summary>
        public static string m_unableToOverrideShipOrderForShipping
        {
            get
            {
                return ResourceManager.GetString("m_unableToOverrideShipOrderForShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Unable to record the shipping override..
        /// </summary>
        public static string m_unableToRecordTheShippingOverride
        {
            get
            {
                return ResourceManager.GetString("m_unableToRecordTheShippingOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Select a ship order to lock..
        /// </summary>
        public static string m_selectAShipOrderToLock
        {
            get
            {
                return ResourceManager.GetString("m_selectAShipOrderToLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock shipping applies only to Sale Order shipments..
        /// </summary>
        public static string m_lockShippingAppliesOnlyToSaleOrderShipments
        {
            get
            {
                return ResourceManager.GetString("m_lockShippingAppliesOnlyToSaleOrderShipments", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This ship order is not currently blocked from shipping..
        /// </summary>
        public static string m_shipOrderNotCurrentlyBlockedFromShipping
        {
            get
            {
                return ResourceManager.GetString("m_shipOrderNotCurrentlyBlockedFromShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The account is locked for shipping and requires administrative override..
        /// </summary>
        public static string m_accountLockedForShippingRequiresOverride
        {
            get
            {
                return ResourceManager.GetString("m_accountLockedForShippingRequiresOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The order is locked due to credit limit and requires administrative override..
        /// </summary>
        public static string m_accountLockedRequiresOverride
        {
            get
            {
                return ResourceManager.GetString("m_accountLockedRequiresOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Unfortunately, you can&apos;t do this because the order is locked due to credit limit. Administrative override is required..
        /// </summary>
        public static string m_orderLockedRequiresOverride
        {
            get
            {
                return ResourceManager.GetString("m_orderLockedRequiresOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You don&apos;t have the required permission to perform the override..
        /// </summary>
        public static string m_adminOverrideNoPermission
        {
            get
            {
                return ResourceManager.GetString("m_adminOverrideNoPermission", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Select at least one lock type: Order Entry or Shipping..
        /// </summary>
        public static string v_selectAtLeastOneLockTypeOrderEntryOrShipping
        {
            get
            {
                return ResourceManager.GetString("v_selectAtLeastOneLockTypeOrderEntryOrShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason required to lock an account..
        /// </summary>
        public static string v_reasonRequiredToLockAccount
        {
            get
            {
                return ResourceManager.GetString("v_reasonRequiredToLockAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Select what to remove..
        /// </summary>
        public static string v_selectWhatToRemove
        {
            get
            {
                return ResourceManager.GetString("v_selectWhatToRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason required to remove the lock..
        /// </summary>
        public static string v_reasonRequiredToRemoveTheLock
        {
            get
            {
                return ResourceManager.GetString("v_reasonRequiredToRemoveTheLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Apply Account Lock.
        /// </summary>
        public static string t_applyAccountLock
        {
            get
            {
                return ResourceManager.GetString("t_applyAccountLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locking from.
        /// </summary>
        public static string l_lockingFrom
        {
            get
            {
                return ResourceManager.GetString("l_lockingFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Hierarchy.
        /// </summary>
        public static string l_hierarchyLabel
        {
            get
            {
                return ResourceManager.GetString("l_hierarchyLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock type.
        /// </summary>
        public static string l_lockTypeLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockTypeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Order Entry lock.
        /// </summary>
        public static string l_orderEntryLock
        {
            get
            {
                return ResourceManager.GetString("l_orderEntryLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Stops new customer orders (Normal sales and RMAs) — existing pending orders are not affected.
        /// </summary>
        public static string m_orderEntryLockHint
        {
            get
            {
                return ResourceManager.GetString("m_orderEntryLockHint", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Shipping lock.
        /// </summary>
        public static string l_shippingLock
        {
            get
            {
                return ResourceManager.GetString("l_shippingLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Stops existing sale orders from being released or shipped — new orders are not affected.
        /// </summary>
        public static string m_shippingLockHint
        {
            get
            {
                return ResourceManager.GetString("m_shippingLockHint", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Applies to.
        /// </summary>
        public static string l_appliesToLabel
        {
            get
            {
                return ResourceManager.GetString("l_appliesToLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account + selected related accounts.
        /// </summary>
        public static string l_scopeCustomerAndSelectedRelated
        {
            get
            {
                return ResourceManager.GetString("l_scopeCustomerAndSelectedRelated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account + all related accounts.
        /// </summary>
        public static string l_scopeCustomerAndAllRelated
        {
            get
            {
                return ResourceManager.GetString("l_scopeCustomerAndAllRelated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Related accounts checked below will all be locked together..
        /// </summary>
        public static string l_relatedAccountsCheckedWillBeLocked
        {
            get
            {
                return ResourceManager.GetString("l_relatedAccountsCheckedWillBeLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Origin.
        /// </summary>
        public static string l_originBadge
        {
            get
            {
                return ResourceManager.GetString("l_originBadge", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason.
        /// </summary>
        public static string l_reasonLabel
        {
            get
            {
                return ResourceManager.GetString("l_reasonLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Enter reason for putting a Account Lock.
        /// </summary>
        public static string l_enterReasonForAccountLock
        {
            get
            {
                return ResourceManager.GetString("l_enterReasonForAccountLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason required - recorded on the account&apos;s audit history..
        /// </summary>
        public static string m_reasonRequiredRecordedOnAuditHistory
        {
            get
            {
                return ResourceManager.GetString("m_reasonRequiredRecordedOnAuditHistory", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Recorded automatically (by the lock engine).
        /// </summary>
        public static string l_recordedAutomatically
        {
            get
            {
                return ResourceManager.GetString("l_recordedAutomatically", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to{0} applies when a lock is placed from a Sale Order or Ship Order directly. System accounts created with these steps are not locked in response to the automation trigger itself..
        /// </summary>
        public static string m_recordedAutomaticallyHint
        {
            get
            {
                return ResourceManager.GetString("m_recordedAutomaticallyHint", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Origin.
        /// </summary>
        public static string l_originLabel
        {
            get
            {
                return ResourceManager.GetString("l_originLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Apply Lock.
        /// </summary>
        public static string l_applyLock
        {
            get
            {
                return ResourceManager.GetString("l_applyLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account is locked.
        /// </summary>
        public static string l_thisAccountIsLocked
        {
            get
            {
                return ResourceManager.GetString("l_thisAccountIsLocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked customer.
        /// </summary>
        public static string l_lockedCustomer
        {
            get
            {
                return ResourceManager.GetString("l_lockedCustomer", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked because the parent account {0} has been locked.
        /// </summary>
        public static string l_lockedThroughParentLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockedThroughParentLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to What this locks.
        /// </summary>
        public static string l_whatThisLocks
        {
            get
            {
                return ResourceManager.GetString("l_whatThisLocks", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sale Orders.
        /// </summary>
        public static string l_saleOrdersAbbrev
        {
            get
            {
                return ResourceManager.GetString("l_saleOrdersAbbrev", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Ship Orders.
        /// </summary>
        public static string l_shipOrdersAbbrev
        {
            get
            {
                return ResourceManager.GetString("l_shipOrdersAbbrev", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sale orders are not directly affected - shipping is blocked at the shipment level..
        /// </summary>
        public static string m_saleOrdersNotAffected
        {
            get
            {
                return ResourceManager.GetString("m_saleOrdersNotAffected", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to A ship order is not a block or shipping does not depend on it. Draft ship orders only warn..
        /// </summary>
        public static string m_warningNotABlockDraftOnly
        {
            get
            {
                return ResourceManager.GetString("m_warningNotABlockDraftOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason for lock.
        /// </summary>
        public static string l_reasonForLock
        {
            get
            {
                return ResourceManager.GetString("l_reasonForLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked by.
        /// </summary>
        public static string l_lockedByPrefix
        {
            get
            {
                return ResourceManager.GetString("l_lockedByPrefix", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Continue.
        /// </summary>
        public static string l_continue
        {
            get
            {
                return ResourceManager.GetString("l_continue", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Account Lock Override will remove all blocks in this account..
        /// </summary>
        public static string m_orderOnHoldOverrideClearsAll
        {
            get
            {
                return ResourceManager.GetString("m_orderOnHoldOverrideClearsAll", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Being overridden.
        /// </summary>
        public static string l_beingOverridden
        {
            get
            {
                return ResourceManager.GetString("l_beingOverridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to What should be overridden?.
        /// </summary>
        public static string l_whatShouldBeOverridden
        {
            get
            {
                return ResourceManager.GetString("l_whatShouldBeOverridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Only the sale order.
        /// </summary>
        public static string l_overrideOnlySaleOrder
        {
            get
            {
                return ResourceManager.GetString("l_overrideOnlySaleOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The sale order and the ship order.
        /// </summary>
        public static string l_overrideSaleOrderAndShipping
        {
            get
            {
                return ResourceManager.GetString("l_overrideSaleOrderAndShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Select an override option to continue..
        /// </summary>
        public static string v_selectAnOverrideOptionToContinue
        {
            get
            {
                return ResourceManager.GetString("v_selectAnOverrideOptionToContinue", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Authorizing user.
        /// </summary>
        public static string l_authorizingUserLabel
        {
            get
            {
                return ResourceManager.GetString("l_authorizingUserLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Change user.
        /// </summary>
        public static string l_changeUser
        {
            get
            {
                return ResourceManager.GetString("l_changeUser", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Password.
        /// </summary>
        public static string l_overridePasswordLabel
        {
            get
            {
                return ResourceManager.GetString("l_overridePasswordLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason.
        /// </summary>
        public static string l_overrideReasonLabel
        {
            get
            {
                return ResourceManager.GetString("l_overrideReasonLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Optional.
        /// </summary>
        public static string l_optionalSuffix
        {
            get
            {
                return ResourceManager.GetString("l_optionalSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override.
        /// </summary>
        public static string l_override
        {
            get
            {
                return ResourceManager.GetString("l_override", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override order.
        /// </summary>
        public static string l_overrideOrder
        {
            get
            {
                return ResourceManager.GetString("l_overrideOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The account lock for shipping was overridden — this ship order will be logged..
        /// </summary>
        public static string m_lockedForShippingOverrideLoggedSuffix
        {
            get
            {
                return ResourceManager.GetString("m_lockedForShippingOverrideLoggedSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock type.
        /// </summary>
        public static string l_lockTypeColumnLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockTypeColumnLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked from.
        /// </summary>
        public static string l_lockedFromLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockedFromLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to (inherited from parent account).
        /// </summary>
        public static string l_inheritedFromParentAccountSuffix
        {
            get
            {
                return ResourceManager.GetString("l_inheritedFromParentAccountSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Lock Reason.
        /// </summary>
        public static string l_lockReasonLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockReasonLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked by.
        /// </summary>
        public static string l_lockedByLabel
        {
            get
            {
                return ResourceManager.GetString("l_lockedByLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Applies only to this ship order..
        /// </summary>
        public static string m_appliesOnlyToThisShipOrder
        {
            get
            {
                return ResourceManager.GetString("m_appliesOnlyToThisShipOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override &amp; Save.
        /// </summary>
        public static string l_overrideAndSave
        {
            get
            {
                return ResourceManager.GetString("l_overrideAndSave", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override &amp; Ship.
        /// </summary>
        public static string l_overrideAndShip
        {
            get
            {
                return ResourceManager.GetString("l_overrideAndShip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Remove Account Lock.
        /// </summary>
        public static string t_removeAccountLock
        {
            get
            {
                return ResourceManager.GetString("t_removeAccountLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract locked selected orders to different Order Types.
        /// </summary>
        public static string t_contractLockedOrder
        {
            get
            {
                return ResourceManager.GetString("t_contractLockedOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract locked selected Ships to different Ship Types.
        /// </summary>
        public static string t_contractLockedInvoice
        {
            get
            {
                return ResourceManager.GetString("t_contractLockedInvoice", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract locked order but Ship totals are out of balance.
        /// </summary>
        public static string t_contractOutOfBalance
        {
            get
            {
                return ResourceManager.GetString("t_contractOutOfBalance", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Enable Contract Locking for this account.
        /// </summary>
        public static string t_enableContractLockChip
        {
            get
            {
                return ResourceManager.GetString("t_enableContractLockChip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Enable Contract Locking for this account.
        /// </summary>
        public static string t_enableContractLock
        {
            get
            {
                return ResourceManager.GetString("t_enableContractLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Remove Contract Lock.
        /// </summary>
        public static string t_removeContractLock
        {
            get
            {
                return ResourceManager.GetString("t_removeContractLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract Total.
        /// </summary>
        public static string l_contractTotal
        {
            get
            {
                return ResourceManager.GetString("l_contractTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Current Total.
        /// </summary>
        public static string l_currentTotal
        {
            get
            {
                return ResourceManager.GetString("l_currentTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked Amount.
        /// </summary>
        public static string l_contractCurrentTotal
        {
            get
            {
                return ResourceManager.GetString("l_contractCurrentTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Status.
        /// </summary>
        public static string l_contractLockStatus
        {
            get
            {
                return ResourceManager.GetString("l_contractLockStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Difference.
        /// </summary>
        public static string l_contractDifference
        {
            get
            {
                return ResourceManager.GetString("l_contractDifference", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to from order.
        /// </summary>
        public static string l_contractFromOrder
        {
            get
            {
                return ResourceManager.GetString("l_contractFromOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Frozen when this invoice was issued.
        /// </summary>
        public static string l_contractFrozenWhenIssued
        {
            get
            {
                return ResourceManager.GetString("l_contractFrozenWhenIssued", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock permissions.
        /// </summary>
        public static string l_contractLockPermissions
        {
            get
            {
                return ResourceManager.GetString("l_contractLockPermissions", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Choose who can view, change, or remove the &quot;{0}&quot;..
        /// </summary>
        public static string m_contractLockPermissionsExplanation
        {
            get
            {
                return ResourceManager.GetString("m_contractLockPermissionsExplanation", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Save permissions for the &quot;{0}&quot; rule.
        /// </summary>
        public static string l_contractLockSavePermissions
        {
            get
            {
                return ResourceManager.GetString("l_contractLockSavePermissions", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Can view this rule.
        /// </summary>
        public static string l_contractLockCanView
        {
            get
            {
                return ResourceManager.GetString("l_contractLockCanView", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Can change this rule.
        /// </summary>
        public static string l_contractLockCanEdit
        {
            get
            {
                return ResourceManager.GetString("l_contractLockCanEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Can remove this rule.
        /// </summary>
        public static string l_contractLockCanRemove
        {
            get
            {
                return ResourceManager.GetString("l_contractLockCanRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Choose at least one role to give access through roles..
        /// </summary>
        public static string l_contractLockSelectRoles
        {
            get
            {
                return ResourceManager.GetString("l_contractLockSelectRoles", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Choose at least one user to give access to specific users..
        /// </summary>
        public static string l_contractLockSelectUsers
        {
            get
            {
                return ResourceManager.GetString("l_contractLockSelectUsers", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock permissions.
        /// </summary>
        public static string t_contractLockPermissions
        {
            get
            {
                return ResourceManager.GetString("t_contractLockPermissions", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock permissions.
        /// </summary>
        public static string v_contractLockNoPermissionsRight
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoPermissionsRight", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock &quot;{1}&quot;: you is not allowed to view &quot;{1}&quot;.
        /// </summary>
        public static string m_contractLockNoViewPermission
        {
            get
            {
                return ResourceManager.GetString("m_contractLockNoViewPermission", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Review the lines that changed , edit if needed, then contract lock again to save the Order lines..
        /// </summary>
        public static string m_contractLockReviewChangedLines
        {
            get
            {
                return ResourceManager.GetString("m_contractLockReviewChangedLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to lines that changed.
        /// </summary>
        public static string l_contractLockChangedLines
        {
            get
            {
                return ResourceManager.GetString("l_contractLockChangedLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to These changes are informational only and will not change the &quot;{0}&quot;..
        /// </summary>
        public static string m_contractLockChangesInformational
        {
            get
            {
                return ResourceManager.GetString("m_contractLockChangesInformational", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked by.
        /// </summary>
        public static string l_contractLockedBy
        {
            get
            {
                return ResourceManager.GetString("l_contractLockedBy", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked on.
        /// </summary>
        public static string l_contractLockedOn
        {
            get
            {
                return ResourceManager.GetString("l_contractLockedOn", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Balanced.
        /// </summary>
        public static string l_contractLockStatusBalanced
        {
            get
            {
                return ResourceManager.GetString("l_contractLockStatusBalanced", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Needs Adjustment.
        /// </summary>
        public static string l_contractLockStatusNeedsAdjustment
        {
            get
            {
                return ResourceManager.GetString("l_contractLockStatusNeedsAdjustment", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock reason.
        /// </summary>
        public static string l_contractLockReason
        {
            get
            {
                return ResourceManager.GetString("l_contractLockReason", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Use this contract on invoices.
        /// </summary>
        public static string l_contractLockInheritOnInvoices
        {
            get
            {
                return ResourceManager.GetString("l_contractLockInheritOnInvoices", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Who can view.
        /// </summary>
        public static string l_contractLockWhoCanView
        {
            get
            {
                return ResourceManager.GetString("l_contractLockWhoCanView", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Who can change.
        /// </summary>
        public static string l_contractLockWhoCanEdit
        {
            get
            {
                return ResourceManager.GetString("l_contractLockWhoCanEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Who can remove.
        /// </summary>
        public static string l_contractLockWhoCanRemove
        {
            get
            {
                return ResourceManager.GetString("l_contractLockWhoCanRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Removing a contract frees the accumulated amount and stops the warning..
        /// </summary>
        public static string m_contractLockRemoveExplanation
        {
            get
            {
                return ResourceManager.GetString("m_contractLockRemoveExplanation", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Applying a contract locks this order... If you need to change lines or amount you can unlock. Unlocking a contract restores the amount accumulated on this contract order..
        /// </summary>
        public static string m_contractLockApplyExplanation
        {
            get
            {
                return ResourceManager.GetString("m_contractLockApplyExplanation", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract Locked order and created an out of balance invoice..
        /// </summary>
        public static string v_contractLockInvoiceOutOfBalance
        {
            get
            {
                return ResourceManager.GetString("v_contractLockInvoiceOutOfBalance", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The contract locked amount is {0} and selected rows total is {1}. Field {2} must return to {0} to be saved..
        /// </summary>
        public static string v_contractLockInvoiceMustReturnToLockedAmount
        {
            get
            {
                return ResourceManager.GetString("v_contractLockInvoiceMustReturnToLockedAmount", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You has no permissions to edit order lines..
        /// </summary>
        public static string v_contractLockNoEditPermissionOrder
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoEditPermissionOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You has no permissions to edit invoice lines..
        /// </summary>
        public static string v_contractLockNoEditPermissionInvoice
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoEditPermissionInvoice", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You has no permissions to edit order lines: you is not added to roles {1}, users {2}..
        /// </summary>
        public static string v_contractLockNoRightsEditOrder
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoRightsEditOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You has no permissions to edit invoice lines: you is not added to roles {1}, users {2}..
        /// </summary>
        public static string v_contractLockNoRightsEditInvoice
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoRightsEditInvoice", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This contract locked order cannot be saved with these lines until corrected: {0}.
        /// </summary>
        public static string v_contractLockBlockedWithoutDetails
        {
            get
            {
                return ResourceManager.GetString("v_contractLockBlockedWithoutDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to cannot be saved as it does not match the selected orders total, please check the below lines...
        /// </summary>
        public static string v_contractLockOutOfBalance
        {
            get
            {
                return ResourceManager.GetString("v_contractLockOutOfBalance", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Contract lock could not be removed: you is not allowed to remove &quot;{1}&quot;. Ask the contract lock creator or an administrator..
        /// </summary>
        public static string v_contractLockNoRemovePermission
        {
            get
            {
                return ResourceManager.GetString("v_contractLockNoRemovePermission", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to A reason is required to remove a contract lock..
        /// </summary>
        public static string v_contractLockRemoveReasonRequired
        {
            get
            {
                return ResourceManager.GetString("v_contractLockRemoveReasonRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to All open orders on the account will be released for shipping.
        /// </summary>
        public static string m_allOpenOrdersWillBeReleased
        {
            get
            {
                return ResourceManager.GetString("m_allOpenOrdersWillBeReleased", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Scope.
        /// </summary>
        public static string l_scopeLabel
        {
            get
            {
                return ResourceManager.GetString("l_scopeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This account is locked through a related account. Choose what to remove..
        /// </summary>
        public static string m_lockedThroughRelatedAccountChooseWhatToRemove
        {
            get
            {
                return ResourceManager.GetString("m_lockedThroughRelatedAccountChooseWhatToRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Remove from all affected accounts.
        /// </summary>
        public static string l_removeFromAllAffectedAccounts
        {
            get
            {
                return ResourceManager.GetString("l_removeFromAllAffectedAccounts", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Remove only this account.
        /// </summary>
        public static string l_removeOnlyThisAccount
        {
            get
            {
                return ResourceManager.GetString("l_removeOnlyThisAccount", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason for removal.
        /// </summary>
        public static string l_reasonForRemovalLabel
        {
            get
            {
                return ResourceManager.GetString("l_reasonForRemovalLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Enter reason for removing Account Lock.
        /// </summary>
        public static string l_enterReasonForRemovingAccountLock
        {
            get
            {
                return ResourceManager.GetString("l_enterReasonForRemovingAccountLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Press Enter to continue. Reason is required to remove a lock..
        /// </summary>
        public static string m_pressEnterToRemoveReasonRequired
        {
            get
            {
                return ResourceManager.GetString("m_pressEnterToRemoveReasonRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Remove Lock.
        /// </summary>
        public static string l_removeLock
        {
            get
            {
                return ResourceManager.GetString("l_removeLock", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Add to Route.
        /// </summary>
        public static string l_addToRoute
        {
            get
            {
                return ResourceManager.GetString("l_addToRoute", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to {0} ready to add.
        /// </summary>
        public static string l_readyToAddCountFormat
        {
            get
            {
                return ResourceManager.GetString("l_readyToAddCountFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to {0} blocked.
        /// </summary>
        public static string l_blockedCountFormat
        {
            get
            {
                return ResourceManager.GetString("l_blockedCountFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Some orders cannot be added to route..
        /// </summary>
        public static string m_someOrdersCannotBeAddedToRoute
        {
            get
            {
                return ResourceManager.GetString("m_someOrdersCannotBeAddedToRoute", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Blocked.
        /// </summary>
        public static string l_blockedChip
        {
            get
            {
                return ResourceManager.GetString("l_blockedChip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to {0} sale orders ready to add.
        /// </summary>
        public static string l_saleOrdersReadyToAddFormat
        {
            get
            {
                return ResourceManager.GetString("l_saleOrdersReadyToAddFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to {0} blocked from shipping. Release the holds to add all of them or add the {1} now..
        /// </summary>
        public static string m_releaseHoldsToAddAllOrAddRestFormat
        {
            get
            {
                return ResourceManager.GetString("m_releaseHoldsToAddAllOrAddRestFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to View Lock History.
        /// </summary>
        public static string l_viewHistory
        {
            get
            {
                return ResourceManager.GetString("l_viewHistory", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked.
        /// </summary>
        public static string l_lockedChip
        {
            get
            {
                return ResourceManager.GetString("l_lockedChip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Audit Log.
        /// </summary>
        public static string l_auditLog
        {
            get
            {
                return ResourceManager.GetString("l_auditLog", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Don&apos;t track orders locked because of account locked status.
        /// </summary>
        public static string l_dontTrackAccountLockedOrders
        {
            get
            {
                return ResourceManager.GetString("l_dontTrackAccountLockedOrders", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Don&apos;t track orders locked because of past due status.
        /// </summary>
        public static string l_dontTrackPastDueOrders
        {
            get
            {
                return ResourceManager.GetString("l_dontTrackPastDueOrders", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Display customer past due status in location summary.
        /// </summary>
        public static string l_displayCustomerPastDueStatus
        {
            get
            {
                return ResourceManager.GetString("l_displayCustomerPastDueStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Display Customer Past Due Status.
        /// </summary>
        public static string t_displayCustomerPastDueStatus
        {
            get
            {
                return ResourceManager.GetString("t_displayCustomerPastDueStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Don&apos;t track orders locked because of over credit limit status.
        /// </summary>
        public static string l_dontTrackOverCreditLimitOrders
        {
            get
            {
                return ResourceManager.GetString("l_dontTrackOverCreditLimitOrders", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Account Lock Overridden.
        /// </summary>
        public static string t_accountLockOverridden
        {
            get
            {
                return ResourceManager.GetString("t_accountLockOverridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Applies to.
        /// </summary>
        public static string l_appliesTo
        {
            get
            {
                return ResourceManager.GetString("l_appliesTo", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Date &amp; Time.
        /// </summary>
        public static string l_dateAndTime
        {
            get
            {
                return ResourceManager.GetString("l_dateAndTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Inherited from.
        /// </summary>
        public static string l_inheritedFrom
        {
            get
            {
                return ResourceManager.GetString("l_inheritedFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Locked.
        /// </summary>
        public static string l_locked
        {
            get
            {
                return ResourceManager.GetString("l_locked", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Order Lock Overridden.
        /// </summary>
        public static string t_orderLockOverridden
        {
            get
            {
                return ResourceManager.GetString("t_orderLockOverridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Original lock scope.
        /// </summary>
        public static string l_originalLockScope
        {
            get
            {
                return ResourceManager.GetString("l_originalLockScope", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Original reason.
        /// </summary>
        public static string l_originalReason
        {
            get
            {
                return ResourceManager.GetString("l_originalReason", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Originated at.
        /// </summary>
        public static string l_originatedAt
        {
            get
            {
                return ResourceManager.GetString("l_originatedAt", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Overridden by.
        /// </summary>
        public static string l_overriddenBy
        {
            get
            {
                return ResourceManager.GetString("l_overriddenBy", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Overridden Shipping.
        /// </summary>
        public static string l_overrideShipping
        {
            get
            {
                return ResourceManager.GetString("l_overrideShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override date.
        /// </summary>
        public static string l_overrideDate
        {
            get
            {
                return ResourceManager.GetString("l_overrideDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Override reason.
        /// </summary>
        public static string l_overrideReason
        {
            get
            {
                return ResourceManager.GetString("l_overrideReason", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason.
        /// </summary>
        public static string l_reason
        {
            get
            {
                return ResourceManager.GetString("l_reason", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Reason:.
        /// </summary>
        public static string l_reasonWithColon
        {
            get
            {
                return ResourceManager.GetString("l_reasonWithColon", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sale order (Order Entry).
        /// </summary>
        public static string l_saleOrderOrderEntry
        {
            get
            {
                return ResourceManager.GetString("l_saleOrderOrderEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Ship order (Shipping).
        /// </summary>
        public static string l_shipOrderShipping
        {
            get
            {
                return ResourceManager.GetString("l_shipOrderShipping", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Shipping Lock Overridden.
        /// </summary>
        public static string t_shippingLockOverridden
        {
            get
            {
                return ResourceManager.GetString("t_shippingLockOverridden", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to This order only.
        /// </summary>
        public static string l_thisOrderOnly
        {
            get
            {
                return ResourceManager.GetString("l_thisOrderOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Export Item Barcodes.
        /// </summary>
        public static string l_exportItemBarcodes
        {
            get
            {
                return ResourceManager.GetString("l_exportItemBarcodes", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Exclude printing of the main sales rep for carrier groups with primary sales rep.
        /// </summary>
        public static string l_excludeMainRepWithAltRep
        {
            get
            {
                return ResourceManager.GetString("l_excludeMainRepWithAltRep", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to You can&apos;t edit the settings of a default carrier group..
        /// </summary>
        public static string m_unableToSaveCarrierGroup
        {
            get
            {
                return ResourceManager.GetString("m_unableToSaveCarrierGroup", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Exclude printing of the main sales rep when secondary sales rep exist.
        /// </summary>
        public static string l_excludeMainRepWhenAltRep
        {
            get
            {
                return ResourceManager.GetString("l_excludeMainRepWhenAltRep", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to When this setting is enabled it will exclude printing of the primary, main sales rep, on picklists, packing slips, and/or invoice reports when the order contains one OR MORE secondary sales reps. For example, if there is one main sales rep and one secondary sales rep, it would hide the main rep but show the secondary one. However, you may have a scenario where it is possible an order doesn&apos;t have a secondary sales rep, and in that case it would hide the main sales rep, which may not be optimal..
        /// </summary>
        public static string t_excludeMainRepWithAltRepTooltip
        {
            get
            {
                return ResourceManager.GetString("t_excludeMainRepWithAltRepTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sorry, the pallet you are looking for does not exist..
        /// </summary>
        public static string m_PalletOverview_PalletDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("m_PalletOverview_PalletDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Items on pallet.
        /// </summary>
        public static string l_PalletOverview_ItemsCount
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_ItemsCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Where is it right now?.
        /// </summary>
        public static string l_PalletOverview_WhereIsItRightNow
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhereIsItRightNow", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Received into Inventory.
        /// </summary>
        public static string l_PalletOverview_ReceivedIntoInventory
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_ReceivedIntoInventory", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Not yet received into inventory.
        /// </summary>
        public static string l_PalletOverview_NotReceivedIntoInventory
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_NotReceivedIntoInventory", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Who is it for?.
        /// </summary>
        public static string l_PalletOverview_WhoIsItFor
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhoIsItFor", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Promised to customer.
        /// </summary>
        public static string l_PalletOverview_PromisedToCustomer
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_PromisedToCustomer", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Where did it come from?.
        /// </summary>
        public static string l_PalletOverview_WhereDidItComeFrom
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhereDidItComeFrom", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Where is it going?.
        /// </summary>
        public static string l_PalletOverview_WhereIsItGoing
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhereIsItGoing", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to When does it ship?.
        /// </summary>
        public static string l_PalletOverview_WhenDoesItShip
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhenDoesItShip", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to What is left free?.
        /// </summary>
        public static string l_PalletOverview_WhatIsLeftFree
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhatIsLeftFree", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Nothing else is allocated on it. Use the pallet if needed..
        /// </summary>
        public static string l_PalletOverview_NothingElseAllocated
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_NothingElseAllocated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Qty allocated.
        /// </summary>
        public static string l_PalletOverview_QtyAllocated
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_QtyAllocated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Who it is promised to.
        /// </summary>
        public static string l_PalletOverview_WhoItIsPromisedTo
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhoItIsPromisedTo", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to The whole pallet is allocated. Do not use it for new work..
        /// </summary>
        public static string l_PalletOverview_FullPalletAllocated
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_FullPalletAllocated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Part of the pallet is free. Another sale order can reuse what is unallocated..
        /// </summary>
        public static string l_PalletOverview_PartOfPalletIsFree
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_PartOfPalletIsFree", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Unallocated.
        /// </summary>
        public static string l_PalletOverview_Unallocated
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_Unallocated", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Available.
        /// </summary>
        public static string l_PalletOverview_Available
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_Available", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Sale order number.
        /// </summary>
        public static string l_PalletOverview_SaleOrderNumber
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_SaleOrderNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Ship order number.
        /// </summary>
        public static string l_PalletOverview_ShipOrderNumber
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_ShipOrderNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Transfer number.
        /// </summary>
        public static string l_PalletOverview_TransferNumber
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_TransferNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to Not allocated to a transfer..
        /// </summary>
        public static string l_PalletOverview_NotAllocatedToTransfer
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_NotAllocatedToTransfer", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to What is on this pallet?.
        /// </summary>
        public static string l_PalletOverview_WhatIsOnThisPallet
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_WhatIsOnThisPallet", resourceCulture);
            }
        }

        /// <summary>
        ///   Searches the dictionary for a localized string similar to items.
        /// </summary>
        public static string l_PalletOverview_ItemsCountLower
        {
            get
            {
                return ResourceManager.GetString("l_PalletOverview_ItemsCountLower", resourceCulture);
            }
        }
    }
}
