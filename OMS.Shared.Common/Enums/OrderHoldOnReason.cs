/*
 * Holds combinable reasons an order is on hold as power-of-two bit flags, with Description text on
 * most members.
 */
using System;
using System.ComponentModel;


namespace OMS.Shared.Common.Enums
{
    [Flags]
    public enum OrderHoldOnReason
    {
        /// <summary>
        /// None = 0 means no reason is set. An order on hold for both PastDue and ManualHold has
        /// value 3.
        /// </summary>
        None =0,

        [Description("Past Due")]
        PastDue = 1,

        [Description("Manual Hold")]
        ManualHold = 2,

        [Description("Over Credit limit")]
        OverCreditLimit = 4,

        [Description("Credit Approved")]
        CreditApproved = 8,

        [Description("Request Min Cash On FOB")]
        RequestMinCashOnFob = 16,

        [Description("Request Full Payment")]
        RequestFullPayment = 32,
        [Description("BCA")]
        BCA = 64,
        [Description("Credit Hold")]
        CreditHold = 128,
        [Description("Credit Limit")]
        CreditLimit = 256,
        [Description("Credit Hold Account Check")]
        CREDIT_HOLD_ACCOUNT_CHECK = 512,
        [Description("Credit Hold Credit Card Transaction")]
        CREDIT_HOLD_CREDIT_CARD_TRANSACTION = 1024,
        [Description("Credit Hold Convey Pay Credit Check")]
        CREDIT_HOLD_CONVEY_PAY_CREDIT_CHECK = 2048,
        [Description("Customer Po Number")]
        CustomerPoNumber = 4096,
        [Description("Duplicate Customer Number")]
        DuplicateCustomerNumber = 8192,
        [Description("Shipping")]
        Shipping = 16384,
        /// <summary>
        /// Other = 65536 is bit 16; no member uses bit 15 (32768).
        /// </summary>
        [Description("Other")]
        Other = 65536,
        [Description("Staging")]
        Staging = 131072,
        /// <summary>
        /// OnCreditRequest = 262144 is bit 18 and has no Description attribute.
        /// </summary>
        OnCreditRequest = 262144,
    }
}
