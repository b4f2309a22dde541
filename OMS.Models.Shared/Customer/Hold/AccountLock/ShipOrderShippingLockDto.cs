using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Customer.Hold.AccountLock
{
    // Result of checking the shipping lock for a customer before sending a Ship Order to that customer.
    public class ShipOrderShippingLockDto
    {
        // True when a shipping block is in effect.
        public bool IsBlocked { get; set; }

        // The flags carried by the controlling lock.
        public AccountLockFlags LockType { get; set; }

        /// <summary>
        /// Fields from here to OverrideReason describe the general lock slice.
        /// </summary>
        public string LockTypeLabel { get; set; }

        public string Reason { get; set; }

        public string AppliedByUserName { get; set; }

        /// <summary>
        /// Nullable, so the check can come back with no controlling lock.
        /// </summary>
        public DateTime? AppliedAt { get; set; }

        public string OriginCustomerName { get; set; }

        // True when the shipping lock is inherited from a related account rather than
        // being applied directly to the customer.
        public bool OriginIsInherited { get; set; }

        // True when the shipping lock was overridden in the context of the current Ship Order.
        public bool IsOverridden { get; set; }

        // True when the saved shipping override was admin-approved.
        public bool IsOverrideAdminApproved { get; set; }

        public string OverriddenByUserName { get; set; }

        public DateTime? OverriddenAt { get; set; }

        /// <summary>
        /// Fields starting with OrderLock cover a separate order-lock slice, with its own block,
        /// override and approval state.
        /// </summary>
        public string OverrideReason { get; set; }

        // Order lock slice of the shipping gate.
        public bool OrderLockIsBlocked { get; set; }

        /// <summary>
        /// The order lock can be overridden apart from the general shipping lock.
        /// </summary>
        public bool OrderLockIsOverridden { get; set; }

        public string OrderLockReason { get; set; }

        public string OrderLockAppliedByUserName { get; set; }

        public DateTime? OrderLockAppliedAt { get; set; }

        public bool OrderLockIsOverrideAdminApproved { get; set; }

        public string OrderLockOverriddenByUserName { get; set; }

        public DateTime? OrderLockOverriddenAt { get; set; }

        public string OrderLockOverrideReason { get; set; }

        // Payment slice of the shipping gate.
        public bool PaymentIsBlocked { get; set; }

        /// <summary>
        /// Paid and overridden separately from the lock slices.
        /// </summary>
        public bool PaymentIsOverridden { get; set; }

        // Required payment amounts.
        public decimal DepositDue { get; set; }

        /// <summary>
        /// Amount required before shipping, next to DepositDue.
        /// </summary>
        public decimal ShippingDue { get; set; }

        /// <summary>
        /// Text shown to the user while the payment gate blocks.
        /// </summary>
        public string PaymentBlockMessage { get; set; }

        public string PaymentOverriddenByUserName { get; set; }

        public DateTime? PaymentOverriddenAt { get; set; }

        public string PaymentOverrideReason { get; set; }

        // True when the past due value was recomputed and should be reloaded by the caller.
        public bool RefreshedPastDue { get; set; }

        /// <summary>
        /// Explains the recomputed past-due value to the user.
        /// </summary>
        public string RefreshedPastDueMessage { get; set; }

        // The text the banner shows, whether it is an error, and the override the server offers.
        public string BannerText { get; set; }

        public bool IsError { get; set; }

        public bool ShowOverrideButton { get; set; }

        public string OverrideEndpoint { get; set; }

        public bool OverrideNeedsReason { get; set; }
    }
}
